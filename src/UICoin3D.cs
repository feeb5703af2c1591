/*
 * Pauses the coin's rotation tween on GAME_OVER and resumes it on GAME_CONTINUE. Listeners are
 * added in Awake and removed in OnDestroy, so they live as long as the object.
 */
using UnityEngine;


public class UICoin3D : MonoBehaviour
{
	#region Fields

	public TweenRotation tweenRotation;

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
		tweenRotation.enabled = false;
	}

	private void GameContinue()
	{
		tweenRotation.enabled = true;
	}
	#endregion
}
