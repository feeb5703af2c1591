/*
 * Fruit registered with the APPLE type. When cut it plays the apple-cut sound, splits into two
 * blue pieces with blue splash and blot effects, and then updates the combo and the score.
 */
using UnityEngine;


public class Blue : Fruit
{
	#region HasMethods

	protected override void Start()
	{
		base.Start();
		fruitType = Fruit.FruitType.APPLE;
	}

	protected override void CreatePieces()
	{
		ProcessPieces(Const.FRUIT_BLUE_PIECE1, Const.FRUIT_BLUE_PIECE2);
	}

	protected override void CreateExplosion()
	{
		AudioManager.PlaySound(Const.SOUND_APPLE_CUT);
		ProcessExplosion(Const.PARTICLE_SPLASH_FLAT_BLUE, null, Const.PARTICLE_SPLASH_BLUE, Const.BLOT_BLUE);
	}

	protected override void Sequel()
	{
		ComboManager.Instance.Check(fme);
		ScoreManager.Instance.AddScore();
	}

	#endregion
}
