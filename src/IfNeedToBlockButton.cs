/*
 * Reports whether the current spin result needs extra presentation. That is the case for a
 * qualifying win class, a diamonds level-up, entering or leaving free spins, a freeze line or a
 * bonus-game line. The static Check also serves ShowSpinningAnimation, where a true result
 * suppresses the bet ad.
 */
#region

using GameLogic;

using HutongGames.PlayMaker;

#endregion

[ActionCategory("Multi slot")]
public class IfNeedToBlockButton : ConditionState
{
    public static bool Check(GameLogicWrapper gameLogic)
    {
        var spinResult = gameLogic.SpinResult;
        var diamonds = gameLogic.Diamonds;

        // The checks short-circuit from left to right. HasFreezeLine and WillMiniGame dereference
        // SpinResult, so Check needs a spin to have happened.
        return HasWin(spinResult) || NextLevel(diamonds) || FreeSpinsChange(gameLogic) || HasFreezeLine(gameLogic)
               || WillMiniGame(gameLogic);
    }

    protected override bool Condition()
    {
        return Check(GameContext.GameLogic);
    }

    private static bool FreeSpinsChange(GameLogicWrapper gameLogic)
    {
        return gameLogic.IsEnteringToFreeSpinMode || gameLogic.IsExitingFromFreeSpinMode;
    }

    private static bool HasFreezeLine(GameLogicWrapper gameLogic)
    {
        return gameLogic.SpinResult.FreezeLine != null;
    }

    private static bool HasWin(SpinResult spinResult)
    {
        // Returns on the first qualifying record. For example, TotalWin holding cwFreeSpin and
        // then cwBig returns true at the second record.
        foreach (var record in spinResult.TotalWin)
        {
            if (record.classWin == GameClassWin.cwAdvertise)
            {
                return true;
            }

            // Five of a kind qualifies only when game.gameMechanic differs from the one excluded
            // mechanic. This reads the static game field, so Initialize must have run first.
            if (game.gameMechanic != GameLogicList.glStarburst && record.classWin == GameClassWin.cw5OfKind)
            {
                return true;
            }

            if (record.classWin == GameClassWin.cwBig ||
                record.classWin == GameClassWin.cwExtraBig ||
                record.classWin == GameClassWin.cwUltraBig)
            {
                return true;
            }
        }

        return false;
    }

    private static bool NextLevel(Diamonds diamonds)
    {
        return diamonds.IsMoveToNextLevel;
    }

    private static bool WillMiniGame(GameLogicWrapper gameLogic)
    {
        return gameLogic.SpinResult.BonusGameLine != null;
    }
}
