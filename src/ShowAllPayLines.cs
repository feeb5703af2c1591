/*
 * Shows every winning line of the current spin through the win visualiser. The spin button can cut
 * it short via TerminatedAction.
 */
#region

using GameLogic;
using HutongGames.PlayMaker;

#endregion
[ActionCategory("Multi slot")]
public class ShowAllPayLines : TerminatedAction
{
    protected override ExecutingAction GetAction()
    {
        return winVisualiser.GetShowAllLinesAction(GameLogic.SpinResult);
    }
}
