/*
 * Base for actions that run one ExecutingAction and can be cut short. OnEnter chains GetAction's
 * result with a step that sets finished. Each update then finishes the state once finished is set,
 * or terminates the action on a spin press. Leaving the state terminates any action still held.
 */
using HutongGames.PlayMaker;

public abstract class TerminatedAction : GameStateFsmAction
{
    protected bool finished;

    protected ExecutingAction terminatedAction;

    protected abstract ExecutingAction GetAction();

    public override void OnEnter()
    {
        base.OnEnter();
        finished = false;

        terminatedAction = GetAction();
        if (terminatedAction != null)
        {
            var multyAction = new LinearMultyAction(terminatedAction, new FunctionalityAction(() => { finished = true; }));
            multyAction.Execute();
        }
        else
        {
            // A null action counts as already done, so the state finishes after its first update.
            finished = true;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        Terminate();
    }
    
    protected virtual void TerminationUpdate()
    {
        if (finished)
        {
            FinishState();
        }
        else if (spinButtonController.Pressed)
        {
            Terminate();
            FinishState();
        }
    }

    private void Terminate()
    {
        if (terminatedAction != null)
        {
            // Connections are broken before Terminate, so a terminated action does not go on to
            // set finished.
            terminatedAction.BreakConnections();
            ((ITerminated)terminatedAction).Terminate();
            terminatedAction = null;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        TerminationUpdate();
    }
}
