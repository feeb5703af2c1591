/*
 * Branches on how many simple pay lines the current spin result holds: none, exactly one, or more.
 * It sends the matching event and then finishes on the next update.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class EstimatePayLinesCount : GameStateFsmAction
{
    public FsmEvent noLinesEvent;
	
    public FsmEvent singleLineEvent;
	
    public FsmEvent multyLinesEvent;

    public override void OnEnter()
    {
        base.OnEnter();

        var spinResult = GameLogic.SpinResult;
        var payLinesCount = spinResult.AllSimpleLines.Count;

        // For example, a count of 0 sends noLinesEvent, 1 sends singleLineEvent and 3 sends
        // multyLinesEvent. An unassigned event is skipped.
        if (payLinesCount > 0)
        {
            if (payLinesCount > 1)
            {
                FireEvent(multyLinesEvent);
            }
            else
            {
                FireEvent(singleLineEvent);
            }
        }
        else
        {
            FireEvent(noLinesEvent);
        }

        FinishState();
    }

    private void FireEvent(FsmEvent fsmEvent)
    {
        if (fsmEvent != null)
        {
            Fsm.Event(fsmEvent);
        }
    }
}
