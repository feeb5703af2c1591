using System;
using GameLogic;

/// <summary>
/// The slot logic as the scenes use it: the GameManager with the Coins, Bet and Diamonds views over
/// it and their shared fee tracker. It outlives scenes.
/// </summary>
public class GameLogicWrapper : GameManager
{
    public GameLogicWrapper(GameLogicList logic)
        : this(logic, new UnityConfigProviderFactory().CreateProvider(), new Random())
    {
    }

    /// <summary>
    /// Takes the config and profile service and the random source (seeded ones in tests).
    /// </summary>
    public GameLogicWrapper(GameLogicList logic, IIOService io, Random random)
        : base(logic, io, random)
    {
        Fee = new GameFeeAsync(this);
        Coins = new Coins(this, Fee);
        Bet = new Bet(this);
        Diamonds = new Diamonds(this, Fee);
    }

    public Coins Coins { get; private set; }
    public Bet Bet { get; private set; }
    public Diamonds Diamonds { get; private set; }
    public GameFeeAsync Fee { get; private set; }

    public long MaxBet
    {
        get { return Bet.MaxBet; }
    }

    public int CurrentLevel
    {
        get { return Diamonds.CurrentLevel; }
    }

    public void ResetFee()
    {
        Fee.reset();
    }
}
