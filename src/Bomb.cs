/*
 * Bomb bonus that plays a throw sound each time it is enabled. It spawns no pieces and no
 * explosion effects; its hit result is handing its GameObject to BombManager to explode.
 */
using UnityEngine;


public class Bomb : Bonus
{
	#region HasMethods

	protected override void Start()
	{
		base.Start();
		fruitType = Fruit.FruitType.BOMB;
	}

	private void OnEnable()
	{
		AudioManager.PlaySound(Const.SOUND_BOMB_THROW);
	}

	protected override void CreatePieces()
	{
		//Override for Bomb
	}

	protected override void CreateExplosion()
	{
		//Override for Bomb
	}

	protected override void Sequel()
	{
		BombManager.Instance.ActivateExplosion(gameObjectCached);
	}

	#endregion
}
