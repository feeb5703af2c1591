/*
 * Branches yes if either the current or the next game mode is gsFreespin, so a pending switch into
 * free spins already counts.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfFreeSpinMode : ConditionState
{
	protected override bool Condition()
	{
        return GameContext.GameLogic.GameMode == GameState.gsFreespin || GameContext.GameLogic.NextGameMode == GameState.gsFreespin;
	}
}
