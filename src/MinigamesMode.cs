/// <summary>
/// The install's bonus-game flow: purchases (Coins) or ads (AdAndCoins).
/// </summary>
public enum MinigamesMode
{
    Coins,
    AdAndCoins
}
