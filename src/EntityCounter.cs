using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Coins on the coin pusher's table; CoinManager adds each dropped coin and ScoreCounter removes
/// the ones that fall off.
/// </summary>
public class EntityCounter : Singleton<EntityCounter>
{
	public List<Rigidbody> EntityList = new List<Rigidbody>();
}
