/*
 * Turns whole reels into expanding wilds. A freeze-line cell in row 1 whose column has no wild yet
 * gets a "StarburstWild" effect, and its column is disabled with its three visible cards hidden.
 * The first wild switches the controller into free-spin mode. After a controller animation
 * finishes with no freeze line in the spin result, every wild is hidden, free-spin mode is turned
 * off and the list is cleared. Each effect is freed after its column's own animation ends.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

public class StarburstFreezer : Freezer
{
	/// <summary>
	/// Holds at most one pair per column, as FreezeCards checks ContainColumn before adding.
	/// </summary>
	private readonly List<WildPair> wildPairs;

	public StarburstFreezer(SlotsController controller)
		: base(controller)
	{
		wildPairs = new List<WildPair>();
		controller.AnimationFinish += Controller_AnimationFinish;
	}

	public override float FreezeCards(IEnumerable<GameWinCellRecord> indexes)
	{
		Effect effect = null;

		foreach (var index in indexes)
		{
			var column = controller.columns[index.col];

			// Only cells in row 1 start a wild, so other cells of the line are ignored.
			if (!ContainColumn(column) && index.row == 1)
			{
				if (wildPairs.Count == 0)
				{
					controller.SetFreeSpinMode(true);
				}

				var card = column.GetVisibleCardByIndex(index.row);
				effect = CreatEffect(card);
				wildPairs.Add(new WildPair(column, effect));
			}
		}

		// Returns the duration of the last effect created, or 0 when no new column was added.
		if (effect != null)
		{
			return effect.Duration;
		}

		return 0;
	}

	void Controller_AnimationFinish()
	{
		// Expects the spin result to exist; a freeze line in it keeps the current wilds in place.
		if (GameContext.GameLogic.SpinResult.FreezeLine == null && wildPairs.Count > 0)
		{
			controller.SetFreeSpinMode(false);
			foreach (var wildPair in wildPairs)
			{
				wildPair.Hide();
			}

			wildPairs.Clear();
		}
	}

	private bool ContainColumn(SlotColumnView column)
	{
		foreach (var wildPair in wildPairs)
		{
			if (wildPair.Column == column)
			{
				return true;
			}
		}

		return false;
	}

	private Effect CreatEffect(Card card)
	{
		var effect = EffectsManager.Instance.ShowEffect("StarburstWild");
		var cardTransform = card.CachedTransform;
		var effectTransform = effect.transform;
		effectTransform.position = cardTransform.position;
		// The effect is parented six levels up the card's hierarchy, not to the card itself. NGUI
		// is then told its parent changed so the panel picks it up.
		effectTransform.parent = cardTransform.parent.parent.parent.parent.parent.parent;
		effectTransform.localScale = cardTransform.localScale;
		NGUITools.MarkParentAsChanged(effect.gameObject);
		return effect;
	}

	private class WildPair
	{
		public WildPair(SlotColumnView column, Effect effect)
		{
			Column = column;
			Effect = effect;

			Column.IsEnabled = false;
			// Hides the three visible cards at indices 0 to 2 so only the effect shows on the
			// reel.
			for (var i = 0; i < 3; ++i)
			{
				var card = column.GetVisibleCardByIndex(i);
				card.gameObject.SetActive(false);
			}
		}

		public SlotColumnView Column { get; private set; }
		private Effect Effect { get; set; }

		/// <summary>
		/// Re-enables the column and reparents the effect under the column's first child so it
		/// moves with the reel. The effect returns to the pool only when the column's next
		/// animation finishes.
		/// </summary>
		public void Hide()
		{
			Column.IsEnabled = true;
			Column.AnimationFinish += Column_AnimationFinish;
			Effect.Hide();
			Effect.transform.parent = Column.CachedTransform.GetChild(0);
			NGUITools.MarkParentAsChanged(Effect.gameObject);
		}

		private void Column_AnimationFinish(object sender, EventArgs e)
		{
			Column.AnimationFinish -= Column_AnimationFinish;
			Effect.Free();
		}
	}
}
