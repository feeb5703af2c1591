/*
 * Branches yes when the game logic reports it is entering free-spin mode.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfEnteringToFreeSpin : ConditionState
{
    protected override bool Condition()
    {
        return GameLogic.IsEnteringToFreeSpinMode;
    }
}
