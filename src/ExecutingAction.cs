/// <summary>
/// Base for chained actions. Execute does the action's own work, and InvokeNextActions then runs
/// every linked successor, so actions form a tree that runs in order. BreakConnections clears the
/// links all the way down the chain.
/// </summary>
public abstract class ExecutingAction
{
  /// <summary>
  /// Gets the empty.
  /// </summary>
  public static ExecutingAction Empty
  {
    get
    {
      // A new instance on each access; it only passes control to its next actions.
      return new EmptyExecutingAction();
    }
  }

  /// <summary>
  /// Gets or sets the next action.
  /// </summary>
  public ExecutingAction NextAction
  {
    get
    {
      if (NextActions != null && NextActions.Length > 0)
        return NextActions[0];

      return null;
    }
    // Replaces the whole array with this one action, dropping any other successors.
    set { NextActions = new[] {value}; }
  }

  /// <summary>
  /// Gets or sets the next actions.
  /// </summary>
  public virtual ExecutingAction[] NextActions { get; set; }

  /// <summary>
  /// Goes depth-first, so every action reachable from here loses its links.
  /// </summary>
  public virtual void BreakConnections()
  {
    if (NextActions != null)
    {
      foreach (var action in NextActions)
      {
        action.BreakConnections();
      }

      NextActions = null;
    }
  }

  public abstract void Execute();

  protected void InvokeNextActions()
  {
    if (NextActions != null)
    {
      // Successors run in array order, one at a time; null entries are skipped.
      foreach (var action in NextActions)
      {
        if (action != null)
          action.Execute();
      }
    }
  }

  private class EmptyExecutingAction : ExecutingAction
  {
    public override void Execute()
    {
      InvokeNextActions();
    }
  }
}
