/*
 * Calls OnNoCoin once the player has no coin limit left and no coin is on the active zone or the
 * pusher. It fires after 5 s of that state, or earlier when the check run on every 250th frame
 * finds every tracked entity sleeping. It then disables itself until GAME_CONTINUE.
 */
using UnityEngine;


public class NoCoinChecker : MonoBehaviour
{
	#region Fields

	public System.Action OnNoCoin;

	private float timer = 0.0f;
	private float delay = 5.0f;

	#endregion

	#region Methods

	private void Awake()
	{
		Messenger.AddListener(EventsCoinPusher.GAME_CONTINUE, GameContinue);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener(EventsCoinPusher.GAME_CONTINUE, GameContinue);
	}

	private void GameContinue()
	{
		this.enabled = true;
	}

	private void Update()
	{
		// Returning here leaves the timer unchanged; it resets only in DoAction.
		if (CoinManager.Instance.Limit > 0 || ActiveZone.IsExistCoin || Pusher.IsExistCoin)
		{
			return;
		}

		timer += Time.deltaTime;

		if (Time.frameCount % 250 == 0)
		{
			bool checkSleepingStack = true;
			for (int i = 0; i < EntityCounter.Instance.EntityList.Count; ++i)
			{
				if (!EntityCounter.Instance.EntityList[i].IsSleeping())
				{
					checkSleepingStack = false;
					break;
				}
			}

			if (checkSleepingStack)
			{
				DoAction();
				return;
			}
		}

		if (timer > delay)
		{
			DoAction();
		}
	}

	private void DoAction()
	{
		if (OnNoCoin != null)
		{
			OnNoCoin();
		}

		// Disabling stops Update, so OnNoCoin is not raised again before GAME_CONTINUE.
		this.enabled = false;
		timer = 0;
	}
	#endregion
}
