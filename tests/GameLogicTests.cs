/*
 * Tests GameLogicWrapper on its own, with no scene: gift coins arriving once their configured wait
 * has passed, and profile values carried over into a newly built wrapper. xUnit builds a new
 * instance for each test, so the constructor gives each test a cleared engine host, the source
 * resources and a data folder of its own. Logic fixes the random seed so draws repeat. Spin closes
 * the coin and diamond operations after each spin, as the scene's states do.
 */
using System;
using System.IO;
using System.Threading;
using GameLogic;
using UnityEngine;
using Xunit;

public class GameLogicTests
{
    public GameLogicTests()
    {
        // Drops what an earlier test left in the host before this test's resource root and data
        // path are set.
        EngineHost.Reset();
        TestGame.UseSourceResources();
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "gamelogic-" + Guid.NewGuid().ToString("N"));
    }

    static GameLogicWrapper Logic(GameLogicList mechanic, IIOService config)
    {
        // Seed 1 makes every run draw the same reel stops.
        return new GameLogicWrapper(mechanic, config, new System.Random(1));
    }

    /// <summary>A spin as the slot scene's states run it, with the views' fee operations closed.</summary>
    static SpinResult Spin(GameLogicWrapper logic)
    {
        // The spin is only run when the logic allows it, so a balance below the bet fails the test
        // here.
        Assert.True(logic.CheckSpinOpportunity());
        var result = logic.Spin();
        // The turn is processed before each Start call is handed straight to FinishOperation,
        // closing every operation with no view in between.
        logic.Coins.ProcessTurn();
        logic.Coins.FinishOperation(logic.Coins.StartCoinsWin());
        logic.Diamonds.FinishOperation(logic.Diamonds.StartExpFromSpin());
        logic.Diamonds.FinishOperation(logic.Diamonds.StartExpFromCards());
        return result;
    }

    [Fact]
    public void GiftCoinsComeAfterTheirTime()
    {
        // A plain text replace cuts the gift wait from 3600 to 2 seconds; if the shipped text
        // differs, nothing changes and the gift check below fails.
        var game = File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "config", "game.bytes")).Replace("\"giftSeconds\": 3600", "\"giftSeconds\": 2");
        var logic = Logic(GameLogicList.glMythicMaiden, new Slot.Config("game", game));
        long coins = logic.Coins.Value;
        Assert.False(logic.Coins.IsGiftCoins);
        Assert.Equal(0, logic.Coins.TakeGiftCoins());

        // Sleeps 2.1 seconds, just past the 2-second gift time.
        Thread.Sleep(2100);

        Assert.True(logic.Coins.IsGiftCoins);
        // Taking the gift yields 500, adds it to the balance and clears the flag.
        Assert.Equal(500, logic.Coins.TakeGiftCoins());
        Assert.Equal(coins + 500, logic.Coins.Value);
        Assert.False(logic.Coins.IsGiftCoins);
    }

    [Fact]
    public void TheProfileSurvivesAReload()
    {
        var logic = new GameLogicWrapper(GameLogicList.glMythicMaiden);
        logic.Bet.SetNextLevel();
        logic.Coins.Add(1000);
        Spin(logic);
        logic.MinigamesMode = MinigamesMode.AdAndCoins;
        logic.ResetFee();

        // A wrapper for a different mechanic reads the same saved profile, so these values are
        // shared across mechanics.
        var reloaded = new GameLogicWrapper(GameLogicList.glAngler);

        Assert.Equal(logic.Coins.Value, reloaded.Coins.Value);
        Assert.Equal(1, reloaded.Bet.BetLevel);
        Assert.Equal(logic.Diamonds.Value, reloaded.Diamonds.Value);
        // The single spin above left the turn count at 1.
        Assert.Equal(1, reloaded.Turn);
        Assert.Equal(MinigamesMode.AdAndCoins, reloaded.MinigamesMode);
    }
}
