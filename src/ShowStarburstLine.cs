/*
 * A state action that shows starburst wilds for the current freeze line through a shared static
 * freezer. It finishes once 80 percent of the last new effect's duration has passed. It expects
 * the spin result to have a freeze line.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Multi slot")]
public class ShowStarburstLine : GameStateFsmAction
{
	private float time;
	private float startTime;
	private static Freezer freezer;

	private static Freezer Freezer
	{
		get
		{
			if (freezer == null || freezer.Controller == null)
			{
				freezer = new StarburstFreezer(slotsController);
			}
			
			return freezer;
		}
	}

	public override void OnEnter()
	{
		var gameLogic = GameContext.GameLogic;
		var gameResult = gameLogic.SpinResult;
		var idxs = gameResult.FreezeLine.cells;
		// A duration of 2 seconds gives a wait of 1.6 seconds. When no new effect was made, the
		// wait is 0 and the state finishes on the next update.
		time = Freezer.FreezeCards(idxs) * 0.8f;
		startTime = Time.time;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (Time.time - startTime > time)
		{
			FinishState();
		}
	}
}
