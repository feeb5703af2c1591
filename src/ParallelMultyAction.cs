/// <summary>
/// Starts all its actions at once and runs its own next actions when the last of them completes.
/// </summary>
public class ParallelMultyAction : ExecutingAction
{
    private readonly ExecutingAction[] actions;

    public ParallelMultyAction(params ExecutingAction[] actions)
    {
        this.actions = actions;
    }

    public override void Execute()
    {
        var join = new CounterAction(actions.Length);
        join.NextAction = new FunctionalityAction(InvokeNextActions);
        if (actions.Length == 0)
        {
            join.Execute();
            return;
        }
        foreach (var action in actions)
        {
            action.NextAction = join;
        }
        foreach (var action in actions)
        {
            action.Execute();
        }
    }
}
