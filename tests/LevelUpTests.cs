/*
 * Drives the slot scene through level-up popups with a reel config whose spins earn only
 * experience. Each test starts a player on that config, enters the scene and spins until the state
 * machine reaches CheckNextLevel. It then steps through the popups with tap and wait commands,
 * waiting frame by frame on views or states. The tests check that the state machine stays in
 * CheckNextLevel while a popup is open and that the rewards reach the balance.
 */
using GameLogic;
using UnityEngine;
using Xunit;

public class LevelUpTests
{
    // Fifteen diamonds a spin: 16 experience at the first bet, 32 at the second.
    const string Diamonds = "{\"reels\":[[10],[10],[10],[10],[10]],\"lines\":[[1,1,1,1,1]],\"pays\":{}}";

    /// <summary>
    /// A view that can't be found counts as not showing.
    /// </summary>
    static bool Showing(string view) => SceneKit.Find(view)?.activeInHierarchy == true;

    [Fact]
    public void ALevelUpAddsItsCoinsAsThePopupStepsThroughThem()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, Diamonds);
        Slot.Enter("MythicMaiden");

        Slot.Spin(player, "CheckNextLevel");
        Slot.RunUntil(() => Showing("LevelUnlocked"));
        string show = player.Show();
        // 1990 is the starting 2000 less the 10-coin bet.
        Assert.Contains("LevelLabel: 2", show);
        Assert.Contains("CoinsLabel: 1990", show);

        player.Command("tap OkButton");
        Slot.RunUntil(() => Showing("CoinsReward"));
        show = player.Show();
        Assert.Contains("CoinsLabel: 200", show);
        // The 200 reward takes the label from 1990 to 2190.
        Assert.Contains("CoinsLabel: 2190", show);
        // The state machine waits in CheckNextLevel while the reward popup is open.
        Assert.Equal("CheckNextLevel", Slot.State);

        player.Command("wait 1");
        player.Command("tap OkButton");
        Slot.RunUntil("Idle");
        Assert.False(PopupsManager.Instance.inGamePopups.levelPopup.gameObject.activeSelf);
        // The balance matches the label, so the reward was added once.
        Assert.Equal(2190, GameContext.GameLogic.Coins.Value);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALevelThatUnlocksAGameOffersPlayNowWhichLoadsIt(bool withoutSplashData)
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, Diamonds);
        if (withoutSplashData)
        {
            // Clearing Angler's splash data makes the unlock view fall back to its default splash.
            GameContext.GameFlow.Games.Find(g => g.Scene.Name == "Angler").Splash = null;
        }
        Slot.Enter("MythicMaiden");
        // The second bet doubles the experience per spin, to 32, enough to reach level 3 in one
        // spin.
        player.Command("tap BetUpButton");

        // Level 3 at once: two coin rewards and a higher max bet, then Angler.
        Slot.Spin(player, "CheckNextLevel");
        // Each pair is a popup and the label it must show, in order; each step waits, taps OK and
        // runs until that popup shows its label.
        foreach (var (view, label) in new[] { ("CoinsReward", "CoinsLabel: 200"), ("CoinsReward", "CoinsLabel: 300"), ("MaxBetIncreased", "MaxBetLabel: 100"), ("NewGameUnlocked", "NewGameLabel: Angler") })
        {
            player.Command("wait 1.5");
            player.Command("tap OkButton");
            // Matching the label as well as the view tells apart the two CoinsReward steps, 200
            // then 300.
            Slot.RunUntil(() => Showing(view) && player.Show().Contains(label));
        }
        player.Command("wait 1");
        // The splash bundle is not on this machine (or the game names no splash), so the view shows the default splash.
        Assert.NotNull(SceneKit.Find("DefaultSplash(Clone)"));

        player.Command("tap PlayNowButton");
        // Play Now loads the Angler scene, and its state machine then reaches Idle.
        Slot.RunUntil(() => Application.loadedLevelName == "Angler" && Slot.State == "Idle");
    }

    [Fact]
    public void TheSecondLevelUpAfterTheRatePromptWaitsForItsPopup()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, Diamonds);
        // Clears the completed flag so the rate prompt can appear.
        RatePopup.MissionComplete = false;
        var logic = GameContext.GameLogic;
        // Level 5 (55 experience) comes with the scene's first spin.
        while (logic.getExp() < 55 - 16)
        {
            logic.Spin();
        }
        Slot.Enter("MythicMaiden");

        Slot.Spin(player, "CheckNextLevel");
        // Taps OK every frame until the rate prompt opens over the closed level popup.
        Slot.RunUntil(() => player.Command("tap OkButton") && PopupsManager.Instance.ratePopup.IsShowing);
        player.Command("tap ButtonNo");
        player.Command("wait 1");
        player.Command("tap WhatChangeNoButton");
        Slot.RunUntil("Idle");

        // Taps Spin every frame until the state machine enters CheckNextLevel again.
        Slot.RunUntil(() => player.Command("tap SpinButton") && Slot.State == "CheckNextLevel");
        Slot.RunUntil(() => Showing("LevelUnlocked"));
        player.Command("wait 3");
        // Three seconds later the state machine is still held in CheckNextLevel behind the level-6
        // popup.
        Assert.Equal("CheckNextLevel", Slot.State);
        Assert.Contains("LevelLabel: 6", player.Show());
    }

    [Fact]
    public void TheDiamondPriceViewOfLevelElevenStepsOnLikeTheOthers()
    {
        var player = Slot.Play(GameLogicList.glMythicMaiden, Diamonds);
        // Marks the rate and Google+ prompts as already handled so they don't come between the
        // level popups.
        PersistenceManager.SetInt("ratePopup", 1);
        PersistenceManager.SetInt("googlePlusPopup", 1);
        var logic = GameContext.GameLogic;
        while (logic.getCurrentLevel() < 9)
        {
            logic.Spin();
        }
        Slot.Enter("MythicMaiden");

        Slot.Spin(player, "CheckNextLevel");
        // Taps OK every frame until the diamond price view opens.
        Slot.RunUntil(() => player.Command("tap OkButton") && Showing("SameBetMoreDiamonds"));
        Assert.Contains("CurrentDiamondsLabel: 2", player.Show());
        player.Command("wait 1");
        player.Command("tap OkButton");
        Slot.RunUntil("Idle");
    }
}
