namespace DoubleGame
{
    /// <summary>
    /// Side of the double game's coin.
    /// </summary>
    public enum Coin
    {
        Heads,
        Tails
    }
}
