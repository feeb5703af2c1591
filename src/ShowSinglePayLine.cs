/*
 * Shows one pay line, chosen by lineIndex from the spin's simple lines; the index must lie within
 * AllSimpleLines. hideLine is passed to the visualiser and also changes how the state ends.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowSinglePayLine : TerminatedAction
{
    public FsmInt lineIndex;

    public FsmBool hideLine;

    private bool Hide
    {
        get
        {
            return hideLine != null && hideLine.Value;
        }
    }

    protected override ExecutingAction GetAction()
    {
        var spinResult = GameLogic.SpinResult;
        var winRecord = spinResult.AllSimpleLines[lineIndex.Value];

        return winVisualiser.GetShowSingleLineAction(winRecord, Hide);
    }

    protected override void TerminationUpdate()
    {
        // With hideLine set, the state finishes when the line action completes. Without it, a
        // completed line keeps the state open until the spin button is pressed.
        if (finished && Hide)
        {
            FinishState();
        }
        else if (spinButtonController.Pressed)
        {
            terminatedAction.BreakConnections();
            ((ITerminated)terminatedAction).Terminate();
            
            FinishState();
        }
    }
}
