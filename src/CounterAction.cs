/// <summary>
/// Passes control on only after it has been executed Count times. For example, with Count 3 the
/// third call fires; every later call fires again because the counter is never reset.
/// </summary>
public class CounterAction : ExecutingAction
{
  /// <summary>
  /// Gets the count.
  /// </summary>
  public int Count { get; private set; }

  private int executionTimes;

  public CounterAction(int count)
  {
    executionTimes = 0;
    Count = count;
  }

  public override void Execute()
  {
    executionTimes++;
    if (executionTimes >= Count)
    {
      InvokeNextActions();
    }
  }
}
