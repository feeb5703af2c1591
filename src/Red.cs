/*
 * Apple fruit. It splits into the red half prefabs and plays the apple cut sound with red splash,
 * particles and blot. A swipe also feeds the combo counter and adds score.
 */
using UnityEngine;
using PathologicalGames;

public class Red : Fruit
{
   protected override void Start ()
	{
		base.Start ();
	
		fruitType = FruitType.APPLE;
	}

	protected override void CreatePieces ()
	{
		ProcessPieces (Const.FRUIT_RED_PIECE1, Const.FRUIT_RED_PIECE2);
	}

	protected override void CreateExplosion ()
	{
		AudioManager.PlaySound (Const.SOUND_APPLE_CUT);

		ProcessExplosion (Const.PARTICLE_SPLASH_FLAT_RED, null, Const.PARTICLE_SPLASH_RED, Const.BLOT_RED);
	}

	#region Sequel

	protected override void Sequel ()
	{
		Singleton<ComboManager>.Instance.Check (fme);
		Singleton<ScoreManager>.Instance.AddScore ();
	}

	#endregion
}
