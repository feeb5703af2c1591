/// <summary>
/// Layer, sound keys and clip names of the coin pusher.
/// </summary>
public static class ConstCoinPusher
{
	public const int LAYER_COIN = 8;

	public const string SOUND_PURCHASED = "CoinPusherPurchased";
	public const string SOUND_SCORE = "CoinPusherScore";
	public const string SOUND_NOT_ENOUGH_COIN = "CoinPusherNotEnoughCoin";
	public const string SOUND_CLICK_BUTTON = "CoinPusherClickButton";
	public const string SOUND_BUY_COINS_POPUP = "CoinPusherBuyCoinsPopup";
	public const string SOUND_COIN_MOVE = "CoinPusherCoinMove";

	public const string ANIM_NECP_HIDE = "NotEnoughCoinsPopup-Hide";
}
