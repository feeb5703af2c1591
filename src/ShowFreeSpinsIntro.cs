/*
 * Switches the slots and bet controllers into free-spin mode. It then shows the win popup for the
 * first cwFreeSpin record of the spin, if there is one, and finishes once that chain reaches
 * FinishState. Without such a record the chain holds only FinishState.
 */
using System.Collections.Generic;
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowFreeSpinsIntro : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        slotsController.SetFreeSpinMode(true);
        betController.SetFreeSpinMode(true);

        var actions = new List<ExecutingAction>();

        var spinResult = GameLogic.SpinResult;
        var checkFreeSpin = CheckFreeSpin(spinResult);
        if (checkFreeSpin != null)
        {
            actions.Add(checkFreeSpin);
        }

        actions.Add(new FunctionalityAction(FinishState));

        var lineAction = new LinearMultyAction(actions.ToArray());
        lineAction.Execute();
    }

    private ExecutingAction CheckFreeSpin(SpinResult spinResult)
    {
        foreach (var record in spinResult.TotalWin)
        {
            if (record.classWin == GameClassWin.cwFreeSpin)
            {
                return new ShowPopupAction(winPopup, record.classWin, record.value);
            }
        }

        return null;
    }
}
