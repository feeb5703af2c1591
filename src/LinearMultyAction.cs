/// <summary>
/// Runs its actions one after another by chaining each to the next, then its own next actions;
/// breaking an inner action's connections stops the chain there.
/// </summary>
public class LinearMultyAction : ExecutingAction
{
    private readonly ExecutingAction[] actions;

    public LinearMultyAction(params ExecutingAction[] actions)
    {
        this.actions = actions;
    }

    public override void Execute()
    {
        if (actions.Length == 0)
        {
            InvokeNextActions();
            return;
        }
        for (int i = 0; i < actions.Length - 1; i++)
        {
            actions[i].NextAction = actions[i + 1];
        }
        actions[actions.Length - 1].NextAction = new FunctionalityAction(InvokeNextActions);
        actions[0].Execute();
    }
}
