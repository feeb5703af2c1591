using System;
using UnityEngine;

/// <summary>
/// Base of a mini-game's scene controller: the launcher calls one of the Start methods and gets
/// the coins won through Finish when the mini-game ends.
/// </summary>
public abstract class MinigameController : MonoBehaviour
{
	public event EventHandler<MiniGameFinishEventArgs> Finish;

	public abstract void StartMiniGameWithAds();

	public abstract void StartMiniGameWithoutAds();

	protected void OnHided(long coins)
	{
		var handler = Finish;
		if (handler != null)
		{
			handler(this, new MiniGameFinishEventArgs { Coins = coins });
		}
	}
}
