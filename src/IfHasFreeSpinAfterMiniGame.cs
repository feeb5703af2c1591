/*
 * A condition that reads the current spin result and yields false whether or not a result exists.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfHasFreeSpinAfterMiniGame : ConditionState
{
	protected override bool Condition()
	{
		var logic = GameContext.GameLogic;
		var spinResult = logic.SpinResult;
		if (spinResult == null)
		{
			return false;
		}
		return false;
	}
}
