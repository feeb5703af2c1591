/*
 * Tests of the double-or-nothing game after a slot win. Slot starts Mythic Maiden over a game
 * logic seeded with a fixed number, so its spins repeat from run to run. Win spins and returns the
 * win. Double opens the double game and puts a Fixed generator into the doubler's private random
 * field, so the coin lands as the test chooses. The test checks a won flip, a lost flip followed
 * by the coin offer, and Back, which returns the stake.
 */
using DoubleGame;
using GameLogic;
using UnityEngine;
using Xunit;

public class DoubleGameTests
{
    /// <summary>
    /// Only NextDouble is overridden. Any other Random method that the doubler uses keeps the base
    /// behaviour.
    /// </summary>
    private class Fixed : System.Random
    {
        private readonly double value;

        public Fixed(double value) { this.value = value; }

        public override double NextDouble() { return value; }
    }

    /// <summary>Mythic Maiden over a logic whose spins follow the seed.</summary>
    public static GamePlayer Slot(int seed)
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        // The logic is replaced before the slot is entered, so the seeded generator decides every
        // spin.
        GameContext.GameLogic = new GameLogicWrapper(GameLogicList.glMythicMaiden, new UnityConfigProviderFactory().CreateProvider(), new System.Random(seed));
        player.Command("tap PlayMythicMaiden");
        player.Command("wait 3");
        return player;
    }

    public static long Win(GamePlayer player)
    {
        player.Command("tap SpinButton");
        player.Command("wait 6");
        // The Double button is enabled only after a win, so this also checks that the spin won.
        Assert.True(SceneKit.Find("DoubleButton").GetComponent<UIButton>().isEnabled);
        return GameContext.GameLogic.Coins.CurrentWin;
    }

    /// <summary>Opens the double game on the win; the coin then lands as the test says (below 0.5 wins).</summary>
    public static DoubleGameController Double(GamePlayer player, double coin)
    {
        player.Command("tap DoubleButton");
        var game = DoubleGameController.Instance;
        // The doubler's random is replaced after the tap and before the flip resolves during the
        // 1.1 s wait.
        SceneKit.Set(SceneKit.Get<GameDoubler>(game, "doubler"), "random", new Fixed(coin));
        player.Command("wait 1.1");
        return game;
    }

    [Fact]
    public void AWonTurnDoublesTheWinALostOneEndsWithNothingAndAnOfferAndBackInTheNextGamePaysTheStakeBack()
    {
        // The first two spins win 45 and 20.
        var player = Slot(17);
        long stake = Win(player);
        long balance = GameContext.GameLogic.Coins.Value;

        var game = Double(player, 0.1);
        // Opening the double game takes the stake out of the balance, so with 45 won, 45 is held
        // in the game.
        Assert.Equal(balance - stake, GameContext.GameLogic.Coins.Value);
        Assert.Contains("DoubleWinLabel: " + stake + "\n", player.Show());
        player.Command("tap HeadsButton");
        player.Command("wait 1.6");
        // A win at 0.1 doubles the amount shown, 45 becoming 90. The next multiplier reads 4x, and
        // Back is hidden after a won flip.
        Assert.Contains("DoubleWinLabel: " + 2 * stake + "\n", player.Show());
        Assert.Contains("LabelMultiplier: 4x", player.Show());
        Assert.False(SceneKit.Get<UIButton>(game, "backButton").gameObject.activeSelf);

        // Values of 0.5 and above lose, so 0.9 loses the next flip.
        SceneKit.Set(SceneKit.Get<GameDoubler>(game, "doubler"), "random", new Fixed(0.9));
        player.Command("tap TailsButton");
        player.Command("wait 2");
        Assert.Contains("DoubleWinLabel: 0\n", player.Show());
        // Two offer closes are needed, and the second popup is the "More coins" offer. The balance
        // stays without the stake, so the lost amount is gone.
        player.Command("wait 3.6");
        player.Command("tap OfferClose");
        player.Command("wait 0.2");
        Assert.Contains("OfferTitle: More coins", player.Show());
        player.Command("tap OfferClose");
        player.Command("wait 0.2");
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(balance - stake, GameContext.GameLogic.Coins.Value);

        stake = Win(player);
        balance = GameContext.GameLogic.Coins.Value;
        // Back before any flip refunds the stake. The balance and its label both match the balance
        // taken right after the win, before the game opened.
        Double(player, 0.9);
        player.Command("tap BackButton");
        Assert.False(game.gameObject.activeSelf);
        Assert.Equal(balance, GameContext.GameLogic.Coins.Value);
        Assert.Contains("CoinsLabel: " + balance + "\n", player.Show());
    }
}
