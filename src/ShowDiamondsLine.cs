/*
 * Shows the spin's special lines (bonus game, diamonds, free spin, advertise) through the win
 * visualiser as one parallel action. The lines are collected only while IsCompleteSpecialAction is
 * false, and CompleteSpecialAction is then called, so a later entry for the same result shows
 * nothing. When wait is set or a bonus-game line exists, the state finishes only after the lines
 * action completes; otherwise it finishes on the next update.
 */
using System.Collections.Generic;
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowDiamondsLine : GameStateFsmAction
{
    public FsmBool wait;

    public override void OnEnter()
    {
        base.OnEnter();

        // A local copy is used, so forcing a wait for a bonus line leaves the FSM variable
        // unchanged.
        bool wait = this.wait.Value;

        var spinedResult = GameLogic.SpinResult;
        var specialActions = new List<ExecutingAction>();

        if (!spinedResult.IsCompleteSpecialAction())
        {
            if (spinedResult.BonusGameLine != null)
            {
                wait = true;
                specialActions.Add(winVisualiser.GetShowSpecialLineAction(spinedResult.BonusGameLine));
            }

            if (spinedResult.DiamondsLine != null)
            {
                specialActions.Add(winVisualiser.GetShowSpecialLineAction(spinedResult.DiamondsLine));
            }

            if (spinedResult.FreespinLine != null)
            {
                specialActions.Add(winVisualiser.GetShowSpecialLineAction(spinedResult.FreespinLine));
            }

            if (spinedResult.AdvertiseLine != null)
            {
                specialActions.Add(winVisualiser.GetShowSpecialLineAction(spinedResult.AdvertiseLine));
            }

            spinedResult.CompleteSpecialAction();
        }

        ExecutingAction showAllSpecialLines;
        if (specialActions.Count > 0)
        {
            showAllSpecialLines = new ParallelMultyAction(specialActions.ToArray());
        }
        else
        {
            showAllSpecialLines = ExecutingAction.Empty;
        }

        // For example, a bonus-game line with wait false sets wait to true. FinishState then runs
        // as the last link of the LinearMultyAction, after the parallel lines action.
        if (wait)
        {
            var lineAction = new LinearMultyAction(showAllSpecialLines, new FunctionalityAction(FinishState));
            lineAction.Execute();
        }
        else
        {
            showAllSpecialLines.Execute();
            FinishState();
        }
    }
}
