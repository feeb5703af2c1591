/*
 * A condition that holds only when a spin result exists and it carries a freeze line.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class IfHasFreezeLine : ConditionState
{
	protected override bool Condition()
	{
		var logic = GameContext.GameLogic;
		var spinResult = logic.SpinResult;

		return spinResult != null && spinResult.FreezeLine != null;
	}
}
