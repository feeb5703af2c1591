/// <summary>
/// Messenger event names of the fruit game. GAME_START, GAME_OVER and GAME_CONTINUE take no
/// argument, MODE_BONUS_ENTER takes (Fruit.FruitType, label) and MODE_BONUS_EXIT takes
/// (Fruit.FruitType).
/// </summary>
public static class Events
{
	public const string GAME_START = "FruitGameStart";
	public const string GAME_OVER = "FruitGameOver";
	public const string GAME_CONTINUE = "FruitGameContinue";
	public const string MODE_BONUS_ENTER = "FruitModeBonusEnter";
	public const string MODE_BONUS_EXIT = "FruitModeBonusExit";
}
