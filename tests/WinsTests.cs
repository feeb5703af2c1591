/*
 * Forces wins with reel configs: a big win with the rate prompt, free spins from scatters, the
 * Angler frozen wild and the Starburst wild respin. View reads the win popup's private splash
 * field by name, then that splash's view object. Popups are stepped through with taps while the
 * tests check the state machine's state, reel directions and which effect objects are in use.
 */
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

public class WinsTests
{
    // Five 0s on the one line pay 200 at the bet of 10: a big win (10 bets or more).
    const string Fives = "{\"reels\":[[0],[0],[0],[0],[0]],\"lines\":[[1,1,1,1,1]],\"pays\":{\"0\":[0,0,0,5,10,20]}}";

    static GameObject View(string splash) =>
        SceneKit.Get<GameObject>(SceneKit.Get<AnimatedWinPopup>(PopupsManager.Instance.inGamePopups.winPopup, splash), "view");

    [Fact]
    public void ABigWinShowsItsSplashAndTheTwentiethQueuesTheRatePrompt()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, Fives);
        // A saved count of 19 makes this big win the twentieth.
        PersistenceManager.SetInt("BigWinCount", 19);
        RatePopup.MissionComplete = false;
        Slot.Enter("MythicMaiden");

        Slot.Spin(player, "ShowTotalWinPopup");
        Slot.RunUntil(() => View("bigWinSplash").activeSelf);
        // The five-of-a-kind splash stays hidden even though the result holds a five-of-a-kind.
        Assert.False(View("fiveOfAKindSplash").activeSelf);
        Assert.Contains(GameContext.GameLogic.SpinResult.TotalWin, r => r.classWin == GameClassWin.cw5OfKind);
        Assert.Contains("bigWin", DarkTonic.MasterAudio.MasterAudio.PlayingSounds);
        Slot.RunUntil(() => PopupsManager.Instance.ratePopup.IsShowing);
        Assert.Equal("ShowTotalWinPopup", Slot.State);
        player.Command("wait 2");
        // The state machine stays in ShowTotalWinPopup while the rate prompt is open.
        Assert.Equal("ShowTotalWinPopup", Slot.State);

        player.Command("tap ButtonNo");
        player.Command("wait 1");
        player.Command("tap WhatChangeNoButton");
        Slot.RunUntil("Idle");
        Assert.False(View("bigWinSplash").activeSelf);
        // The big-win count goes back to 0 after the prompt.
        Assert.Equal(0, PersistenceManager.GetInt("BigWinCount"));
    }

    // Reel stops 0,0,0 land three scatters (10 free spins); at stop 1 the line holds four 2s, 50 coins.
    const string Scatters = "{\"reels\":[[9,1,2,3,4,5],[9,1,2,3,4,5],[9,1,2,3,4,5],[9,1,2,3,4,5],[9,1,4,3,4,5]],\"lines\":[[1,1,1,1,1]],\"pays\":{\"2\":[0,0,0,0,5,0]}}";

    [Fact]
    public void ScattersEnterFreeSpinsAndTheLastLeavesWithTheOutroTotal()
    {
        // The scene's first screen takes five stops; this spin stops at 0,0,0,1,1, and every later
        // spin at 1.
        var player = Slot.Play(GameLogicList.glMythicMaiden, Scatters, 0, 0, 0, 1, 1);
        Slot.Enter("MythicMaiden");
        SlotColumnView[] reels = Object.FindObjectOfType<SlotsController>().columns;

        Slot.Spin(player, "ShowFreeSpinsIntro");
        Assert.True(View("freeSpinsIntroSplash").activeSelf);
        // During the intro the first, third and fifth reels spin backward.
        Assert.Equal(new[] { true, false, true, false, true }, reels.Select(r => r.direction == SlotColumnView.Direction.Backward));
        Slot.RunUntil("ShowSpinsLeft");
        Assert.True(PopupsManager.Instance.inGamePopups.spinLeftPopup.IsShowing);

        // The eleventh spin's experience reaches level 2 (200 coins): its popup steps through on OK.
        Slot.RunUntil(() => player.Command("tap OkButton") && Slot.State == "CheckExitFromFreeSpinMode", 120);
        Assert.True(View("freeSpinsOutroSplash").activeSelf);
        player.Command("wait 1.5");
        // The outro total is ten free spins of 50 coins.
        Assert.Contains("Label: 500", player.Show());
        Slot.RunUntil("Idle");
        // 2000 − 10 + 500 + 200 = 2690: one paid bet, the free spins' wins and the level-2 reward.
        Assert.Equal(2000 - 10 + 10 * 50 + 200, GameContext.GameLogic.Coins.Value);
        Assert.All(reels, r => Assert.Equal(SlotColumnView.Direction.Forward, r.direction));
        // The outro's close handler has left the popup's event.
        Assert.Null(typeof(WinPopup).GetField("HideWinPopup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(PopupsManager.Instance.inGamePopups.winPopup));
    }

    // A wild at stop 0 of the second reel stays frozen for two more spins.
    const string Wild = "{\"reels\":[[0],[8,1,2,3,4,5],[1],[2],[3]],\"lines\":[[1,1,1,1,1]],\"pays\":{},\"stickySpins\":2}";

    [Fact]
    public void AnAnglerFreezeKeepsItsWildOverTheNextSpin()
    {
        // The second reel's stop of 0 lands its wild.
        var player = Slot.Play(GameLogicList.glAngler, Wild, 0, 0);
        Slot.Enter("Angler");

        Slot.Spin(player, "ShowAngler");
        // The spin button is disabled while ShowAngler runs.
        Assert.False(Object.FindObjectOfType<SpinButtonController>().IsButtonEnable);
        Slot.RunUntil("Idle");
        var wild = Object.FindObjectsOfType<AnimationAnglerEffect>().Single(e => !e.FreeToUse);
        Slot.Spin(player);
        Assert.True(GameContext.GameLogic.IsFreeze(1, 0));
        // The same effect object stays in use while the wild is frozen.
        Assert.Same(wild, Object.FindObjectsOfType<AnimationAnglerEffect>().Single(e => !e.FreeToUse));
        Assert.True(wild.gameObject.activeSelf);

        Slot.Spin(player);
        player.Command("wait 1");
        // After the next spin the effect is freed and hidden.
        Assert.True(wild.FreeToUse);
        Assert.False(wild.gameObject.activeSelf);
    }

    [Fact]
    public void AStarburstWildHoldsItsReelThroughAFreeRespinAtTheBetThatWonIt()
    {
        var player = Slot.Play(GameLogicList.glStarburst, Wild, 0, 0);
        Slot.Enter("Starburst");
        SlotColumnView reel = Object.FindObjectOfType<SlotsController>().columns[1];

        Slot.Spin(player, "ShowStarburstLine");
        var wild = Object.FindObjectsOfType<StarburstEffect>().Single(e => !e.FreeToUse);
        // The wild's reel is held after the winning spin.
        Assert.False(reel.IsEnabled);
        Slot.RunUntil("Idle");
        long coins = GameContext.GameLogic.Coins.Value;

        // The respin is free, at the bet that won it, and adds no wild, so the held reel is let go.
        player.Command("tap BetUpButton");
        Slot.Spin(player);
        player.Command("wait 1");
        // The respin costs nothing, plays at 10 and releases the held reel and its effect.
        Assert.Equal(coins, GameContext.GameLogic.Coins.Value);
        Assert.Equal(10, GameContext.GameLogic.Bet.Value);
        Assert.True(reel.IsEnabled);
        Assert.True(wild.FreeToUse);
    }
}
