/*
 * Tracks coins touching the pusher. It keeps TouchedList free of duplicates and sets the static
 * IsExistCoin, which NoCoinChecker reads. The pusher animation stops on GAME_OVER and plays again
 * on GAME_CONTINUE.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class Pusher : Singleton<Pusher>
{
	#region Fields

	public Animation anim;

	/// <summary>
	/// Initial capacity of 100; the list grows beyond that if needed.
	/// </summary>
	public List<GameObject> TouchedList = new List<GameObject>(100);

	public static bool IsExistCoin = false;
	#endregion


	#region Methods

	private void Awake()
	{
		Messenger.AddListener(EventsCoinPusher.GAME_OVER, GameOver);
		Messenger.AddListener(EventsCoinPusher.GAME_CONTINUE, GameContinue);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener(EventsCoinPusher.GAME_OVER, GameOver);
		Messenger.RemoveListener(EventsCoinPusher.GAME_CONTINUE, GameContinue);
	}

	private void GameOver()
	{
		anim.Stop();
	}

	private void GameContinue()
	{
		anim.Play();
	}

	private void OnCollisionStay(Collision other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			if (!TouchedList.Contains(other.gameObject))
			{
				TouchedList.Add(other.gameObject);
			}

			IsExistCoin = true;
		}
	}

	private void OnCollisionExit(Collision other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			// IsExistCoin drops to false on any coin's exit and is set back on the next
			// OnCollisionStay from a coin still in contact.
			IsExistCoin = false;

			if (TouchedList.Contains(other.gameObject))
			{
				TouchedList.Remove(other.gameObject);
			}
		}
	}
	#endregion
}
