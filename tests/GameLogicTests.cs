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
}
