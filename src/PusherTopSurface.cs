/*
 * Plays the coin-move sound while a coin is inside this trigger and stops that sound when a coin
 * leaves. IsPlaying limits it to one start per entry rather than one per frame.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class PusherTopSurface : MonoBehaviour
{
	#region Fields

	private bool IsExistCoin;
	private bool IsPlaying;

	#endregion


	#region Methods

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			IsExistCoin = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == ConstCoinPusher.LAYER_COIN)
		{
			IsExistCoin = false;
		}
	}

	private void Update()
	{
		if (IsExistCoin && !IsPlaying)
		{
			AudioManager.PlaySound(ConstCoinPusher.SOUND_COIN_MOVE);
			IsPlaying = true;
		}

		if (!IsExistCoin && IsPlaying)
		{
			MasterAudio.StopAllOfSound(ConstCoinPusher.SOUND_COIN_MOVE);
			IsPlaying = false;
		}
	}

	#endregion
}
