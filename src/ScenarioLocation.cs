/// <summary>
/// Points of the game where offers may show. The names make the tag keys ("lc_" + name) and the
/// numbers are stored in the offers database, so both must stay as they are.
/// </summary>
public enum ScenarioLocation
{
	Applauch = 0,
	EverySpin = 1,
	OutOfCoinsSpin = 2,
	BigWin = 3,
	MegaWin = 4,
	UltraWin = 5,
	LevelUnlocked = 6,
	LevelUnlockedPortal = 7,
	DoublerLost = 8,
	QuitApplication = 9,
	Unpause = 10,
	SuccessfulPurchase = 11,
	Tray = 12
}
