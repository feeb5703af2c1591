/*
 * Turns a delegate into a chain action: it runs the delegate, then the next actions.
 */
using System;

public class FunctionalityAction : ExecutingAction
{
  private readonly Action function;

  public FunctionalityAction(Action function)
  {
    this.function = function;
  }

  public override void Execute()
  {
    // With a null delegate the action only passes control on.
    if (function != null)
    {
      function();
    }
    InvokeNextActions();
  }
}
