/*
 * Shows an "AnglerWild" effect over each frozen cell and removes those effects when they are no
 * longer frozen. The effects live in a dictionary keyed by cell. FreezeCards and ShowIdle add
 * effects, and UnfreezeCards, which runs on every AnimationFinish event of the controller, hides
 * and drops them. Cells are matched by row and column through linear scans, not by the
 * dictionary's own key equality.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

public class AnglerFreezer : Freezer
{
	/// <summary>
	/// Number of effects newly created by the latest FreezeCards call; ShowIdle neither resets nor
	/// increments it.
	/// </summary>
	public int CountFreezedInCurrentSpin;
	private readonly Dictionary<GameWinCellRecord, Effect> freezed =
		new Dictionary<GameWinCellRecord, Effect>();
	/// <summary>
	/// Keys to drop are collected here first, because removing from a Dictionary while enumerating
	/// it throws InvalidOperationException.
	/// </summary>
	private readonly List<GameWinCellRecord?> removed = new List<GameWinCellRecord?>();

	public AnglerFreezer(SlotsController controller)
		: base(controller)
	{
		// Every controller animation finish triggers a cleanup pass, so effects stay only while
		// the game logic keeps the cell frozen.
		controller.AnimationFinish += UnfreezeCards;
	}

	public Card GetCardCopy(GameWinCellRecord slotIndex)
	{
		// Returns a copy of the visible card in the cell's column, taken from that column at the
		// cell's row.
		var column = controller.columns[slotIndex.col];
		return column.CopyVisibleCardByIndex(slotIndex.row);
	}

	public override float FreezeCards(IEnumerable<GameWinCellRecord> indexes)
	{
		// Counter restarts on each call, so callers see only this call's new freezes.
		CountFreezedInCurrentSpin = 0;
		Effect effect = null;
		foreach (var gameWinCell in indexes)
		{
			var card = controller.GetCard(gameWinCell);

			// Cells that already carry an effect are skipped, so repeated freeze lines do not
			// stack effects on one cell.
			if (!ContainsKey(gameWinCell))
			{
				effect = CreatEffect(card);
				effect.PlayDefault();
				CountFreezedInCurrentSpin++;
				freezed.Add(gameWinCell, effect);
			}
		}

		// The result is the duration of the last effect created, or 0 when every cell was already
		// frozen or the input was empty.
		if (effect != null)
		{
			return effect.Duration;
		}

		return 0;
	}

	/// <summary>
	/// Same as FreezeCards, but effects start in their idle animation, nothing is counted, and no
	/// duration is returned.
	/// </summary>
	public void ShowIdle(GameWinCellRecord[] gwcr)
	{
		foreach (var gameWinCell in gwcr)
		{
			var card = controller.GetCard(gameWinCell);

			if (!ContainsKey(gameWinCell))
			{
				var effect = CreatEffect(card);
				effect.Idle();
				freezed.Add(gameWinCell, effect);
			}
		}
	}

	/// <summary>
	/// Uses the row and column match of GetEffectBy, not Dictionary.ContainsKey.
	/// </summary>
	private bool ContainsKey(GameWinCellRecord gwcr)
	{
		return GetEffectBy(gwcr) != null;
	}

	/// <summary>
	/// Places the pooled effect at the card's position and scale, but parents it under the effects
	/// manager rather than the card.
	/// </summary>
	private Effect CreatEffect(Card card)
	{
		var effect = EffectsManager.Instance.ShowEffect("AnglerWild");
		var cardTransform = card.CachedTransform;
		var effectTransform = effect.transform;
		effectTransform.position = cardTransform.position;
		effectTransform.parent = EffectsManager.Instance.CachedTransform;
		effectTransform.localScale = cardTransform.localScale;
		return effect;
	}

	private Effect GetEffectBy(GameWinCellRecord gwcr)
	{
		foreach (var pair in freezed)
		{
			if (pair.Key.row == gwcr.row && pair.Key.col == gwcr.col)
			{
				return pair.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the stored key equal by row and column to the given cell, or null when none matches.
	/// </summary>
	private GameWinCellRecord? GetKey(GameWinCellRecord gwcr)
	{
		foreach (var pair in freezed)
		{
			if (pair.Key.row == gwcr.row && pair.Key.col == gwcr.col)
			{
				return pair.Key;
			}
		}

		return null;
	}

	private void RemoveAllWilds()
	{
		foreach (var pair in freezed)
		{
			pair.Value.Hide();
		}

		freezed.Clear();
	}

	private void RemoveSelectivelyWilds()
	{
		// Drops effects only for cells the logic no longer reports as frozen; the rest persist
		// into the next spin.
		var logic = GameContext.GameLogic;

		foreach (var pair in freezed)
		{
			var cell = pair.Key;

			if (!logic.IsFreeze(cell.col, cell.row))
			{
				var effect = GetEffectBy(cell);
				effect.Hide();
				removed.Add(GetKey(cell));
			}
		}

		foreach (var key in removed)
		{
			freezed.Remove(key.GetValueOrDefault());
		}

		removed.Clear();
	}

	private void UnfreezeCards()
	{
		var logic = GameContext.GameLogic;
		var gameResult = logic.SpinResult;

		// With no spin result yet, nothing is changed.
		if (gameResult == null)
		{
			return;
		}

		// A spin with no freeze line clears every effect; a spin with one keeps the cells that are
		// still frozen.
		if (gameResult.FreezeLine == null)
		{
			RemoveAllWilds();
		}
		else if (gameResult.FreezeLine != null)
		{
			RemoveSelectivelyWilds();	
		}
	}
}
