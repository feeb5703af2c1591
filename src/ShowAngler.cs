/*
 * A state action that puts angler wild effects on the cells of the current freeze line. It then
 * waits a fixed time before finishing: longer when new cells were frozen this spin. One freezer is
 * shared statically by all instances, so effects persist across spins.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Multi slot")]
public class ShowAngler : GameStateFsmAction
{
	public bool playIdleAnimationFirst;
	private static AnglerFreezer freezer;
	private float startTime;
	private float time;

	private static AnglerFreezer Freezer
	{
		get
		{
			// Rebuilt when the freezer's controller is gone, for example after the slots
			// controller is destroyed.
			if (freezer == null || freezer.Controller == null)
			{
				freezer = new AnglerFreezer(slotsController);
			}

			return freezer;
		}
	}

	public override void OnEnter()
	{
		var logic = GameContext.GameLogic;
		var gameResult = logic.SpinResult;

		if (gameResult.FreezeLine != null)
		{
			var cells = gameResult.FreezeLine.cells;
			// Idle-first mode shows idle effects without the freeze animation, unless an advertise
			// line is present.
			if (playIdleAnimationFirst)
			{
				if (gameResult.AdvertiseLine != null)
				{
					Freezer.FreezeCards(cells);
				}
				else
				{
					Freezer.ShowIdle(cells);
				}
			}
			else
			{
				Freezer.FreezeCards(cells);
			}

			// Waits 3 seconds after new freezes, otherwise 0.75 seconds. After ShowIdle the count
			// still holds the last FreezeCards value.
			time = Freezer.CountFreezedInCurrentSpin > 0 ? 3 : 0.75f;
			startTime = Time.time;
		}
		else
		{
			FinishState();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (!needFinish && Time.time - startTime > time)
		{
			FinishState();
		}
	}
}
