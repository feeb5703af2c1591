/*
 * Bonus that, when cut, splits into two rage pieces with red splash and blot effects. It then
 * starts rage mode through RageManager.
 */
using UnityEngine;


public class Rage : Bonus
{
	#region HasMethods

	protected override void Start()
	{
		base.Start();
		fruitType = Fruit.FruitType.RAGE;
	}

	protected override void CreatePieces()
	{
		ProcessPieces(Const.RAGE_PIECE1, Const.RAGE_PIECE2);
	}

	protected override void CreateExplosion()
	{
		ProcessExplosion(Const.PARTICLE_SPLASH_FLAT_RED, null, Const.PARTICLE_SPLASH_RED, Const.BLOT_RED);
	}

	protected override void Sequel()
	{
		RageManager.Instance.ActivateRageMode();
	}

	#endregion
}
