/*
 * Blinks a pointer sprite and label during play. Update accumulates time, and when it reaches
 * delay (10 s) it sets time to -durationBlink (-5 s) and calls Blink. The next blink therefore
 * comes 15 s later. GAME_OVER disables the component, hides both parts and cancels pending tweens;
 * GAME_CONTINUE re-enables counting.
 */
using UnityEngine;


public class Pointer : Singleton<Pointer>
{
	#region Fields

	public Animation anim;
	public Animation font;
	public SpriteRenderer spriteRenderer;

	private float delay = 10f;
	private float durationBlink = 5f;
	private float time = 0f;
	private bool stopBlink = false;
	private bool wasResetTimer = false;

	private GameObject gameObjectCached;

	#endregion


	#region Methods

	private void Awake()
	{
		// Both parts start hidden until the first blink.
		spriteRenderer.enabled = false;
		font.gameObject.SetActive(false);

		gameObjectCached = this.gameObject;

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
		this.enabled = false;

		spriteRenderer.enabled = false;
		font.gameObject.SetActive(false);

		LeanTween.cancel(gameObjectCached);
		anim.Stop();
		font.Stop();
	}

	private void GameContinue()
	{
		this.enabled = true;
	}
	#endregion


	#region HasMethods

	private void Update()
	{
		time += Time.deltaTime;
		if (time >= delay)
		{
			// Starting from -5 instead of 0 adds the blink duration to the gap before the next
			// blink.
			time = -durationBlink;
			Blink();
		}
	}

	#endregion


	#region Coroutines

	private void Blink()
	{
		wasResetTimer = false;

		spriteRenderer.enabled = true;
		font.gameObject.SetActive(true);

		anim.Play();
		font.Play();

		// Schedules StopBlink after durationBlink on this GameObject, so a LeanTween.cancel on it
		// drops the pending call.
		LeanTween.delayedCall(gameObjectCached, durationBlink, StopBlink);
	}

	private void StopBlink()
	{
		// Only raises the flag; hiding happens in OnStopBlink when stopBlink or wasResetTimer is
		// set.
		stopBlink = true;
	}

	private void OnStopBlink()
	{
		if (stopBlink || wasResetTimer)
		{
			anim.Stop();
			font.Stop();

			spriteRenderer.enabled = false;
			font.gameObject.SetActive(false);

			stopBlink = false;
			wasResetTimer = false;
		}
	}
	#endregion


	#region Public Methods

	public void ResetTimer()
	{
		// Restarts the 10 s count and cancels the scheduled StopBlink.
		time = 0f;
		wasResetTimer = true;
		LeanTween.cancel(gameObjectCached);
	}
	#endregion
}
