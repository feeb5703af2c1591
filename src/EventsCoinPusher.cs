/// <summary>
/// Messenger event names of the coin pusher, both without argument. They differ from the fruit
/// game's names, since all events share one table.
/// </summary>
public static class EventsCoinPusher
{
	public const string GAME_OVER = "CoinPusherGameOver";
	public const string GAME_CONTINUE = "CoinPusherGameContinue";
}
