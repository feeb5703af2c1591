using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GameLogic;
using UnityEngine;
using Xunit;

/// <summary>A slot scene reached from the start, over a slot logic whose reels stop where a test says.</summary>
public static class Slot
{
    /// <summary>The shipped configs, the one named replaced by a test's own JSON.</summary>
    public class Config : FileBasedConfigProfider
    {
        readonly string name, json;

        public Config(string name, string json) : base(Path.Combine(EngineHost.ResourcesRoot, "config") + "/")
        {
            this.name = subfolder + name;
            this.json = json;
        }

        protected override MemoryStream GetConfig(string path) =>
            path == name ? new MemoryStream(Encoding.UTF8.GetBytes(json)) : base.GetConfig(path);
    }

    /// <summary>Each reel stops at the next given position, then at 1 (the scene's first screen takes five).</summary>
    class Stops : System.Random
    {
        readonly Queue<int> stops;

        public Stops(IEnumerable<int> stops) { this.stops = new Queue<int>(stops); }

        public override int Next(int maxValue) => (stops.Count > 0 ? stops.Dequeue() : 1) % maxValue;
    }

    public static GamePlayer Play(GameLogicList mechanic, string reels, params int[] stops)
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        GameContext.GameLogic = new GameLogicWrapper(mechanic, new Config(mechanic.ToString().Substring(2).ToLowerInvariant(), reels), new Stops(new[] { 1, 1, 1, 1, 1 }.Concat(stops)));
        return player;
    }

    public static void Enter(string scene)
    {
        ScenesManager.Instance.LoadGame(GameContext.GameFlow.Games.Find(g => g.Scene.Name == scene));
        RunUntil("Idle");
        Assert.Equal(scene, Application.loadedLevelName);
    }

    public static string State => UnityEngine.Object.FindObjectOfType<PlayMakerFSM>()?.ActiveStateName;

    public static void RunUntil(string state, float seconds = 60) => RunUntil(() => State == state, seconds);

    public static void RunUntil(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; !done(); t += EngineHost.FrameDuration)
        {
            Assert.True(t < seconds, "still " + State);
            EngineHost.Frame();
        }
    }

    public static void Spin(GamePlayer player, string until = "Idle")
    {
        player.Command("tap SpinButton");
        RunUntil("ShowSpinningAnimation");
        RunUntil(until);
    }
}

public class SpinTests
{
    // Three 0s on the one line pay 5 coins a line coin: 50 at the first bet, 10.
    const string ThreeZeros = "{\"reels\":[[0],[0],[0],[1],[2]],\"lines\":[[1,1,1,1,1]],\"pays\":{\"0\":[0,0,0,5,0,0]}}";

    [Fact]
    public void ASpinTakesTheBetPaysTheWinAndReturnsToIdle()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, ThreeZeros);
        player.Command("tap PlayMythicMaiden");
        Slot.RunUntil("Idle");
        var logic = GameContext.GameLogic;

        player.Command("tap SpinButton");
        Slot.RunUntil("ShowSpinningAnimation");
        Assert.Contains("CoinsLabel: 1990", player.Show());
        Slot.RunUntil("ShowSinglePayLine");
        Slot.RunUntil("Idle");

        Assert.Equal(2000 - 10 + 50, logic.Coins.Value);
        string show = player.Show();
        Assert.Contains("CoinsLabel: 2040", show);
        Assert.Contains("WinLabel: 50", show);
        Assert.Contains("Game: coins 2040, bet 10, win 50, level 1 (10%), state Idle, sound on", show);

        // A card freed to the pool while it pulses pulses again once used and animated anew.
        Card card = UnityEngine.Object.FindObjectOfType<SlotsController>().columns[0].GetVisibleCardByIndex(1);
        card.Animated = true;
        card.Free();
        card.Use();
        card.Animated = true;
        Assert.True(card.GetComponent<TweenScale>().enabled);
    }

    [Fact]
    public void ASecondTapStopsTheReelsEarly()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, ThreeZeros);
        Slot.Enter("MythicMaiden");
        player.Command("tap SpinButton");
        Slot.RunUntil("ShowSpinningAnimation");
        player.Command("tap SpinButton");
        float time = Time.time;
        Slot.RunUntil(() => Slot.State != "ShowSpinningAnimation");
        Assert.True(Time.time - time < 1, "stopped after " + (Time.time - time));
        Slot.RunUntil("Idle");
    }

    [Fact]
    public void StoppedReelsStayQuickWhenTheSecondScatterLands()
    {
        // The first reel holds the second scatter: when it lands, the reels still turning spin on slowly (linear).
        var player = Slot.Play(GameLogicList.glMythicMaiden, "{\"reels\":[[9],[9],[1],[2],[3]],\"lines\":[[1,1,1,1,1]],\"pays\":{}}");
        Slot.Enter("MythicMaiden");
        var reels = UnityEngine.Object.FindObjectOfType<SlotsController>().columns;
        player.Command("tap SpinButton");
        // The first reel's end bounce (its wind-up eases out too).
        Slot.RunUntil(() => reels[0].GetComponent<TweenPosition>()?.method == UITweener.Method.EaseInOut);
        Slot.RunUntil(() => reels[0].GetComponent<TweenPosition>().method == UITweener.Method.EaseOut);
        player.Command("tap SpinButton");
        Slot.RunUntil(() =>
        {
            Assert.DoesNotContain(reels, r => r.GetComponent<TweenPosition>().method == UITweener.Method.Linear);
            return Slot.State != "ShowSpinningAnimation";
        });
    }

    [Fact]
    public void BetStaysWithinTheLevelAndTooFewCoinsTakeTheNoCoinsPath()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, ThreeZeros);
        var logic = GameContext.GameLogic;
        Slot.Enter("MythicMaiden");
        for (int i = 0; i < 4; i++)
        {
            player.Command("tap BetUpButton");
        }
        // Level 1 allows the first three bets.
        Assert.Contains("BetLabel: 50", player.Show());
        Assert.False(SceneKit.Find("BetUpButton").GetComponent<UIButton>().isEnabled);
        player.Command("tap BetDownButton");
        Assert.Equal(20, logic.Bet.Value);

        logic.addCoins(5 - logic.Coins.Value);
        logic.ResetFee();
        int turn = logic.Turn;
        player.Command("tap SpinButton");
        player.Command("wait 1");

        Assert.Equal("Idle", Slot.State);
        Assert.Equal(ScenarioLocation.OutOfCoinsSpin, SceneKit.Get<ScenarioLocation>(Offers.OffersManager.Instance, "currentLocation"));
        Assert.Equal(turn, logic.Turn);
        Assert.Equal(5, logic.Coins.Value);
        // CheckSpinOpportunity lowered the bet to the lowest before giving up.
        Assert.Contains("BetLabel: 10", player.Show());
    }
}
