/*
 * Lemon fruit. It cuts into the green piece prefabs and plays the lemon sound with a yellow flat
 * splash, green directional particles and a yellow blot. A swipe also counts toward combos and
 * adds score.
 */
using UnityEngine;
using PathologicalGames;

public class Yellow : Fruit
{
	protected override void Start ()
	{
		base.Start ();

		fruitType = FruitType.LEMON;
	}

	protected override void CreatePieces ()
	{
		ProcessPieces (Const.FRUIT_GREEN_PIECE1, Const.FRUIT_GREEN_PIECE2);
	}

	protected override void CreateExplosion ()
	{
		AudioManager.PlaySound (Const.SOUND_LEMON_CUT);

		ProcessExplosion (Const.PARTICLE_SPLASH_FLAT_YELLOW, null, Const.PARTICLE_SPLASH_GREEN, Const.BLOT_YELLOW);
	}

	#region Sequel

	protected override void Sequel ()
	{
		Singleton<ComboManager>.Instance.Check (fme);
		Singleton<ScoreManager>.Instance.AddScore ();
	}

	#endregion
}
