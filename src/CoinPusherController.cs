using UnityEngine;

/// <summary>
/// The coin pusher's scene controller: out of coins, the game is over (GAME_OVER) and the
/// not-enough-coins popup asks for more; the game-over dialog's close returns the score as coins.
/// </summary>
public class CoinPusherController : MinigameController
{
	[SerializeField]
	protected NoCoinChecker noCoinChecker;

	[SerializeField]
	protected NotEnoughCoinPopup notEnoughCoinPopup;

	[SerializeField]
	protected PopupWithButton gameOverPopup;

	public override void StartMiniGameWithAds()
	{
		StartMiniGameWithoutAds();
	}

	public override void StartMiniGameWithoutAds()
	{
		noCoinChecker.OnNoCoin = NoCoin;
		gameOverPopup.Hided += GameOverPopup_Hided;
	}

	private void NoCoin()
	{
		Messenger.Broadcast(EventsCoinPusher.GAME_OVER);
		notEnoughCoinPopup.gameObject.SetActive(true);
	}

	private void GameOverPopup_Hided()
	{
		gameOverPopup.Hided -= GameOverPopup_Hided;
		OnHided(ScoreCounter.Instance.Score);
	}
}
