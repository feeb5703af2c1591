using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Round countdown of the fruit game: GAME_START starts it from Preferences.DurationGame,
/// GAME_OVER stops it, and OnComplete runs when it reaches zero.
/// </summary>
public class Timer : Singleton<Timer>
{
	/// <summary>
	/// Shows the whole seconds left, if set.
	/// </summary>
	public UILabel Seconds;

	public Action OnComplete;

	private float timeLeft;
	private bool running;

	private void Start()
	{
		Messenger.AddListener(Events.GAME_START, GameStart);
		Messenger.AddListener(Events.GAME_OVER, GameOver);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener(Events.GAME_START, GameStart);
		Messenger.RemoveListener(Events.GAME_OVER, GameOver);
	}

	public float MuchTimeLeft()
	{
		return timeLeft;
	}

	private void GameStart()
	{
		timeLeft = Preferences.Instance.DurationGame;
		running = true;
		UpdateView();
	}

	private void GameOver()
	{
		running = false;
	}

	private void Update()
	{
		if (!running)
			return;

		timeLeft = Mathf.Max(timeLeft - Time.deltaTime, 0);
		UpdateView();

		if (timeLeft <= 0)
		{
			running = false;

			if (OnComplete != null)
				OnComplete();
		}
	}

	private void UpdateView()
	{
		if (Seconds != null)
			Seconds.text = ((int)Math.Ceiling(timeLeft)).ToString(CultureInfo.InvariantCulture);
	}
}
