/*
 * Bonus that, when cut, splits into two freeze pieces with blue splash and blot effects. It then
 * activates freeze through FreezeManager.
 */
using UnityEngine;


public class Freeze : Bonus
{
	#region HasMethods

	protected override void Start()
	{
		base.Start();
		fruitType = Fruit.FruitType.FREEZE;
	}

	protected override void CreatePieces()
	{
		ProcessPieces(Const.FREEZE_PIECE1, Const.FREEZE_PIECE2);
	}

	protected override void CreateExplosion()
	{
		ProcessExplosion(Const.PARTICLE_SPLASH_FLAT_BLUE, null, Const.PARTICLE_SPLASH_BLUE, Const.BLOT_BLUE);
	}

	protected override void Sequel()
	{
		FreezeManager.Instance.ActivateFreeze();
	}

	#endregion
}
