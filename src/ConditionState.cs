/*
 * Base for the yes/no branch actions. On entering the state it evaluates the subclass's Condition
 * and sends yesEvent or noEvent. An event left unassigned is skipped. The state then finishes on
 * the next update.
 */
#region

using GameLogic;
using HutongGames.PlayMaker;

#endregion

public abstract class ConditionState : GameStateFsmAction
{
    public FsmEvent yesEvent;
	
    public FsmEvent noEvent;

    public override void OnEnter()
    {
        base.OnEnter();

        if (Condition())
        {
            FireEvent(yesEvent);
        }
        else
        {
            FireEvent(noEvent);
        }

        FinishState();
    }

    protected abstract bool Condition();

    private void FireEvent(FsmEvent fsmEvent)
    {
        if (fsmEvent != null)
        {
            Fsm.Event(fsmEvent);
        }
    }
}
