/*
 * A state action that finishes immediately on entry, doing nothing else.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class CheckMiniGame : GameStateFsmAction
{
	public override void OnEnter()
	{
		base.OnEnter();

		FinishState();
	}
}
