using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using GameLogic;
using UnityEngine;
using Xunit;

public class GameLogicTests
{
    // One line over one-symbol reels: every spin lands the same screen.
    const string Fives = "{\"reels\":[[0],[0],[0],[0],[0]],\"lines\":[[1,1,1,1,1]],\"pays\":{\"0\":[0,0,0,5,10,20]}}";
    const string WildOnReel2 = "{\"reels\":[[0],[8],[1],[2],[3]],\"lines\":[[1,1,1,1,1]],\"pays\":{},\"stickySpins\":2}";
    const string AllDiamonds = "{\"reels\":[[10],[10],[10],[10],[10]],\"lines\":[[1,1,1,1,1]],\"pays\":{}}";

    /// <summary>The shipped configs, some replaced by a test's own JSON.</summary>
    class TestConfig : FileBasedConfigProfider
    {
        readonly Dictionary<string, string> replaced = new Dictionary<string, string>();

        public TestConfig(params string[] nameAndJson) : base(Path.Combine(EngineHost.ResourcesRoot, "config") + "/")
        {
            for (int i = 0; i < nameAndJson.Length; i += 2)
                replaced[subfolder + nameAndJson[i]] = nameAndJson[i + 1];
        }

        protected override MemoryStream GetConfig(string path)
        {
            string json;
            return replaced.TryGetValue(path, out json) ? new MemoryStream(Encoding.UTF8.GetBytes(json)) : base.GetConfig(path);
        }
    }

    public GameLogicTests()
    {
        EngineHost.Reset();
        EngineHost.ResourcesRoot = Root();
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "gamelogic-" + Guid.NewGuid().ToString("N"));
    }

    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "src", "Resources"));
    }

    static GameLogicWrapper Logic(GameLogicList mechanic, IIOService config)
    {
        return new GameLogicWrapper(mechanic, config, new System.Random(1));
    }

    /// <summary>A spin as the slot scene's states run it, with the views' fee operations closed.</summary>
    static SpinResult Spin(GameLogicWrapper logic)
    {
        Assert.True(logic.CheckSpinOpportunity());
        var result = logic.Spin();
        logic.Coins.ProcessTurn();
        logic.Coins.FinishOperation(logic.Coins.StartCoinsWin());
        logic.Diamonds.FinishOperation(logic.Diamonds.StartExpFromSpin());
        logic.Diamonds.FinishOperation(logic.Diamonds.StartExpFromCards());
        return result;
    }

    [Fact]
    public void SpinTakesTheBetAndPaysThePayTable()
    {
        var logic = Logic(GameLogicList.glMythicMaiden, new TestConfig("mythicmaiden", Fives));
        long coins = logic.Coins.Value;

        var result = Spin(logic);

        Assert.Equal(10, logic.Bet.Value);
        Assert.Equal(20 * 10, result.CurrentWin);
        Assert.Equal(coins - 10 + 200, logic.Coins.Value);
        Assert.Contains(result.TotalWin, r => r.classWin == GameClassWin.cw5OfKind);
        Assert.Contains(result.TotalWin, r => r.classWin == GameClassWin.cwBig && r.value == 200);
    }

    [Fact]
    public void FreeSpinsStartOnScattersAndEnd()
    {
        var logic = Logic(GameLogicList.glMythicMaiden, new TestConfig());
        SpinResult result = null;
        for (int i = 0; i < 10000 && !logic.IsEnteringToFreeSpinMode; i++)
        {
            logic.Coins.Buy(10);
            result = Spin(logic);
        }
        Assert.True(logic.IsEnteringToFreeSpinMode);
        Assert.Contains(result.TotalWin, r => r.classWin == GameClassWin.cwFreeSpin && r.value >= 10);

        long coins = logic.Coins.Value, won = 0;
        int spins = 0;
        do
        {
            Assert.Equal(GameState.gsFreespin, logic.NextGameMode);
            won += Spin(logic).CurrentWin;
            spins++;
        } while (!logic.IsExitingFromFreeSpinMode && spins < 1000);

        Assert.True(spins >= 10);
        Assert.Equal(won, logic.SubTotalWin);
        Assert.Equal(coins + won, logic.Coins.Value);
        Assert.Equal(GameState.gsNormal, logic.NextGameMode);
    }

    [Fact]
    public void FreezeLineFreezesCellsPerMechanic()
    {
        var config = new TestConfig("mythicmaiden", WildOnReel2, "angler", WildOnReel2, "starburst", WildOnReel2);
        var logic = Logic(GameLogicList.glMythicMaiden, config);
        Assert.Null(Spin(logic).FreezeLine);

        logic.SetGameLogic(GameLogicList.glAngler);
        Assert.Equal(3, Spin(logic).FreezeLine.cells.Length);
        Assert.NotNull(Spin(logic).FreezeLine);
        Assert.True(logic.IsFreeze(1, 2));
        Assert.Null(Spin(logic).FreezeLine);
        Assert.False(logic.IsFreeze(1, 2));

        logic.SetGameLogic(GameLogicList.glStarburst);
        var cells = Spin(logic).FreezeLine.cells;
        Assert.Equal(1, cells[0].col);
        Assert.Equal(1, cells[0].row);
        Assert.True(logic.IsFreeze(1, 0));
        long coins = logic.Coins.Value;
        Assert.Null(Spin(logic).FreezeLine);
        Assert.Equal(coins, logic.Coins.Value);
    }

    [Fact]
    public void ExperienceRaisesTheLevelAndItsBonusApplies()
    {
        var logic = Logic(GameLogicList.glMythicMaiden, new TestConfig("mythicmaiden", AllDiamonds));
        long coins = logic.Coins.Value;
        Assert.Equal(1, logic.Diamonds.CurrentLevel);

        var result = Spin(logic);

        Assert.Equal(15, result.DiamondsLine.value);
        Assert.Equal(16, logic.Diamonds.Value);
        Assert.True(logic.Diamonds.IsMoveToNextLevel);
        Assert.Equal(2, logic.CurrentLevel);
        var bonus = logic.Diamonds.NextLevelBonus.Find(b => b.type == GameClassBonus.cbCoins);
        Assert.Equal(200, bonus.value);
        logic.Diamonds.TakeBonus();
        Assert.Equal(coins - 10 + 200, logic.Coins.Value);
    }

    [Fact]
    public void GiftCoinsComeAfterTheirTime()
    {
        var game = File.ReadAllText(Path.Combine(Root(), "config", "game.bytes")).Replace("\"giftSeconds\": 3600", "\"giftSeconds\": 2");
        var logic = Logic(GameLogicList.glMythicMaiden, new TestConfig("game", game));
        long coins = logic.Coins.Value;
        Assert.False(logic.Coins.IsGiftCoins);
        Assert.Equal(0, logic.Coins.TakeGiftCoins());

        Thread.Sleep(2100);

        Assert.True(logic.Coins.IsGiftCoins);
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

        var reloaded = new GameLogicWrapper(GameLogicList.glAngler);

        Assert.Equal(logic.Coins.Value, reloaded.Coins.Value);
        Assert.Equal(1, reloaded.Bet.BetLevel);
        Assert.Equal(logic.Diamonds.Value, reloaded.Diamonds.Value);
        Assert.Equal(1, reloaded.Turn);
        Assert.Equal(MinigamesMode.AdAndCoins, reloaded.MinigamesMode);
    }

    [Fact]
    public void TheDoublerDoublesOrLoses()
    {
        var config = new TestConfig("mythicmaiden", Fives);
        var logic = Logic(GameLogicList.glMythicMaiden, config);
        Spin(logic);
        long coins = logic.Coins.Value;
        logic.Coins.StartDoublerGame();
        Assert.Equal(coins - 200, logic.Coins.Value);

        var doubler = new GameDoubler(config, new System.Random(1));
        bool won = false, lost = false;
        while (!won || !lost)
        {
            doubler.setCoins(200);
            doubler.turn();
            won |= doubler.getCurrentWin() > 0;
            lost |= doubler.getCurrentWin() <= 0;
            Assert.Equal(doubler.getCurrentWin() > 0 ? 400 : 0, doubler.getCoins());
        }
        logic.Coins.FinishDoublerGame(doubler.getCoins());
        Assert.Equal(coins - 200 + doubler.getCoins(), logic.Coins.Value);
    }
}
