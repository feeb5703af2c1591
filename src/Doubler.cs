/*
 * Bonus that, when cut, splits into two doubler pieces with yellow and green splash effects. It
 * then plays the doubler sound and turns on DoublerManager's mode.
 */
using UnityEngine;


public class Doubler : Bonus
{
	#region HasMethods

	protected override void Start()
	{
		base.Start();
		fruitType = Fruit.FruitType.DOUBLER;
	}

	protected override void CreatePieces()
	{
		ProcessPieces(Const.DOUBLER_PIECE1, Const.DOUBLER_PIECE2);
	}

	protected override void CreateExplosion()
	{
		ProcessExplosion(Const.PARTICLE_SPLASH_FLAT_YELLOW, null, Const.PARTICLE_SPLASH_GREEN, Const.BLOT_YELLOW);
	}

	protected override void Sequel()
	{
		AudioManager.PlaySound(Const.SOUND_DOUBLER_IN);
		DoublerManager.Instance.ActivateMode();
	}

	#endregion
}
