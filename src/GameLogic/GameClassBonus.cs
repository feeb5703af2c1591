namespace GameLogic
{
    /// <summary>
    /// Level-up bonus kinds: coins, a higher max bet, more experience per diamond.
    /// </summary>
    public enum GameClassBonus
    {
        cbCoins,
        cbBigBetlevel,
        cbExp
    }
}
