/*
 * Branches yes only when a spin result exists and carries an advertise line. Before any spin it
 * branches no.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfHasAdvertiseLine : ConditionState
{
    protected override bool Condition()
    {
        var gameLogic = GameContext.GameLogic;
        var spinResult = gameLogic.SpinResult;
        return spinResult != null && spinResult.AdvertiseLine != null;
    }
}
