/*
 * Branches yes when the game logic reports it is leaving free-spin mode.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfExitingSpinMode : ConditionState
{
    protected override bool Condition()
    {
        return GameLogic.IsExitingFromFreeSpinMode;
    }
}
