/*
 * End-to-end tests that start the game through TestGame on a fresh data folder and drive it with
 * GamePlayer commands such as tap, wait, key, pause and resume. After the commands run, the
 * assertions read shared singletons (MasterAudio, PopupsManager, Configuration, GameContext,
 * OffersManager) and the SQLite session table in the data folder. Behaviour that must survive a
 * restart is tested by calling TestGame.Start twice on the same folder. Tests that change shared
 * configuration fields put them back in finally blocks, so later tests in the same process see the
 * defaults.
 */
using System.Collections.Generic;
using System.IO;
using com.unitybridge.android;
using DarkTonic.MasterAudio;
using Offers;
using UnityEngine;
using Xunit;

public class AppTests
{
    [Fact]
    public void MusicOffSurvivesARestartAndEachSessionReachesTheDatabase()
    {
        // The path is kept so that the second Start reuses the same database and stored settings.
        string data = TestGame.NewDataFolder();
        GamePlayer player = TestGame.Start(data);
        player.Command("tap Music");
        // Tapping the Music toggle mutes the playlist at once, before any restart.
        Assert.Equal(0, MasterAudio.PlaylistMasterVolume);
        player.Command("quit");
        // The first session lasted 1000 s: the next one's absence counts from its end.
        var db = new SQLiteDB();
        // The database is opened directly after quit, so the first session's row has already been
        // closed.
        db.Open(Path.Combine(data, "data6.db"));
        new SQLiteQuery(db, "UPDATE Sessions SET started_at = started_at - 1000").Step();
        db.Close();

        // A second Start on the same folder must read the music setting back from storage. Sound
        // stays on and the master volume stays at 1, so only the playlist is muted.
        TestGame.Start(data);
        Assert.False(AudioManager.Instance.Music);
        Assert.True(AudioManager.Instance.Sound);
        Assert.Equal(0, MasterAudio.PlaylistMasterVolume);
        Assert.Equal(1, MasterAudio.MasterVolumeLevel);

        db.Open(Path.Combine(data, "data6.db"));
        // ORDER BY id returns the sessions in launch order, so the first string is the first
        // launch.
        var sessions = new SQLiteQuery(db, "SELECT launch_day, launch_num, ended_at, passed_since_previous FROM Sessions ORDER BY id");
        var rows = new List<string>();
        while (sessions.Step())
        {
            // Each row becomes a string such as "1/1/True/True", so a single Equal checks the
            // whole table. The first session was quit, so its ended_at is above 0 (True). The
            // second session is still running, so its ended_at reads 0 (False). Both gaps stay
            // under 1000 even though the start was shifted back 1000 s.
            rows.Add(sessions.GetInteger("launch_day") + "/" + sessions.GetInteger("launch_num") + "/" + (sessions.GetInteger("ended_at") > 0) + "/" + (sessions.GetInteger("passed_since_previous") < 1000));
        }
        db.Close();
        // Both launches fall on launch day 1 and are numbered 1 and 2.
        Assert.Equal(new[] { "1/1/True/True", "1/2/False/True" }, rows);
    }

    [Fact]
    public void EscapeInAGameLoadsTheLobbyAndInTheLobbyAsksBeforeQuitting()
    {
        GamePlayer player = TestGame.Start(TestGame.NewDataFolder());
        // The search passes true so it also finds the popup while it is inactive.
        var downloading = PopupsManager.Instance.GetComponentInChildren<GameIsBeingDownloadedPopup>(true);
        downloading.Show();
        player.Command("tap PlayMythicMaiden");
        // After 0.6 s the Loading scene is up and the download popup is still visible. After a
        // further 1 s the slot scene has replaced it and the popup is gone.
        player.Command("wait 0.6");
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.True(downloading.gameObject.activeSelf);
        player.Command("wait 1");
        Assert.Equal("MythicMaiden", Application.loadedLevelName);
        Assert.False(downloading.gameObject.activeSelf);
        Assert.Equal("Music", MasterAudio.CurrentPlaylist);

        // In a slot, Escape returns to the lobby instead of asking to quit.
        player.Command("key Escape");
        player.Command("wait 2");
        Assert.Equal("Lobby", Application.loadedLevelName);
        player.Command("tap PlayCurrentGame");
        player.Command("wait 2");
        Assert.Equal("MythicMaiden", Application.loadedLevelName);

        var connection = PopupsManager.Instance.GetComponentInChildren<CheckInternetConnectionPopup>(true);
        connection.Show();
        // One frame lets the popup finish showing, so its OK button can accept the tap that Tap
        // reports as true.
        player.Frame();
        Assert.True(SceneKit.Get<UIButton>(connection, "okButton").Tap());
        player.Command("wait 2");
        Assert.Equal("Lobby", Application.loadedLevelName);
        Assert.False(connection.gameObject.activeSelf);
        // NextLobby and PreviousLobby move between the two lobby scenes, Lobby and Lobby2.
        player.Command("tap NextLobby");
        player.Command("wait 2");
        Assert.Equal("Lobby2", Application.loadedLevelName);
        player.Command("tap PreviousLobby");
        player.Command("wait 2");
        Assert.Equal("Lobby", Application.loadedLevelName);

        // Escape held for three frames asks once (its show sound plays once).
        PopupsManager.Instance.exitConfirmationPopup.soundKeyForShowing = "ExitShowing";
        for (int i = 0; i < 3; i++)
        {
            player.Command("key Escape");
        }
        player.Command("wait 0.5");
        // Closing the offer must leave the exit confirmation open underneath.
        player.Command("tap OfferClose");
        player.Command("wait 0.5");
        Assert.True(PopupsManager.Instance.exitConfirmationPopup.IsShowing);
        Assert.Single(MasterAudio.PlayingSounds, s => s == "ExitShowing");
        // Confirming with Yes is expected to make Command return false, the same result asserted
        // for the hybrid pause below.
        Assert.False(player.Command("tap YesButton"));
    }

    [Fact]
    public void ResumeAfterAPauseEntersUnpauseAndAHybridBuildQuitsOnPause()
    {
        GamePlayer player = TestGame.Start(TestGame.NewDataFolder());
        // A resume without a preceding pause must not move the offers location to Unpause. Only
        // the pause and resume pair that follows does.
        player.Command("resume");
        Assert.NotEqual(ScenarioLocation.Unpause, Location());
        player.Command("pause");
        player.Command("resume");
        Assert.Equal(ScenarioLocation.Unpause, Location());

        // gameType is a field on a shared singleton. The finally block puts MultiSlot back so that
        // later tests start from the default.
        Configuration.Instance.gameType = GameType.Hybrid;
        try
        {
            Assert.False(player.Command("pause"));
        }
        finally
        {
            Configuration.Instance.gameType = GameType.MultiSlot;
        }
    }

    /// <summary>
    /// Reads OffersManager's field currentLocation by name through SceneKit.Get, so renaming that
    /// field breaks this at run time, not at compile time.
    /// </summary>
    private static ScenarioLocation Location()
    {
        return SceneKit.Get<ScenarioLocation>(OffersManager.Instance, "currentLocation");
    }

    [Fact]
    public void TheFifthLaunchAsksForARatingAndYesThenRateMarksThePromptDone()
    {
        string data = TestGame.NewDataFolder();
        // DataPath is set before PlayerPrefs is written, so the stored LaunchNumber belongs to the
        // folder that Start then uses.
        EngineHost.DataPath = data;
        // With 4 launches stored, the start below is the fifth, and the rate popup must already be
        // showing when Start returns.
        PlayerPrefs.SetInt("LaunchNumber", 4);
        GamePlayer player = TestGame.Start(data);
        RatePopup rate = PopupsManager.Instance.ratePopup;
        Assert.True(rate.IsShowing);

        // Yes on the rate popup opens RateUsPopup. Yes on that popup sends the player on to rate
        // the game.
        player.Command("tap ButtonYes");
        player.Command("wait 1");
        var rateUs = SceneKit.Find("RateUsPopup").GetComponent<RateUsPopup>();
        Assert.True(rateUs.IsShowing);
        player.Command("tap ButtonYes");
        player.Command("wait 1");

        // After the second Yes, RatePopup is hidden, MissionComplete is set, and the "Launch
        // Rater" preference is 1. The bridge has launched the rater once, and the
        // rate_in_store_yes event is recorded in all three event logs.
        Assert.False(rate.IsShowing);
        Assert.True(RatePopup.MissionComplete);
        Assert.Equal(1, PlayerPrefs.GetInt("Launch Rater"));
        Assert.Equal(1, Bridge.RaterLaunches);
        Assert.Contains(AppsFlyer.Events, e => e.Key == "rate_in_store_yes");
        Assert.Contains(Bridge.Events, e => e.Key == "rate_in_store_yes");
        Assert.Contains(TapjoyUnity.Tapjoy.Events, e => e.Key == "rate_in_store_yes");
    }

    [Fact]
    public void RatePopupNoLeadsToTheFeedbackMailAndLeavesThePromptOpen()
    {
        GamePlayer player = TestGame.Start(TestGame.NewDataFolder());
        // Engine output goes into this writer, so the OpenURL call can be checked as text.
        var log = new StringWriter();
        EngineHost.Log = log;
        RatePopup rate = PopupsManager.Instance.ratePopup;
        rate.Show();
        // No swaps the popup's rate panel for its whatChange panel within the same popup.
        player.Command("tap ButtonNo");
        player.Command("wait 1");
        Assert.True(SceneKit.Get<GameObject>(rate, "whatChange").activeInHierarchy);
        Assert.False(SceneKit.Get<GameObject>(rate, "rate").activeSelf);

        // Submit opens a mailto URL with a URL-encoded subject and closes the popup.
        // MissionComplete stays false, so the prompt is not marked as done.
        player.Command("tap WhatChangeSubmitButton");
        player.Command("wait 1");
        Assert.Contains("OpenURL: mailto:support@mailhost.example?subject=Slots%201.0", log.ToString());
        Assert.False(rate.IsShowing);
        Assert.False(RatePopup.MissionComplete);
    }

    [Fact]
    public void TheDebugPanelAddsCoinsStartsTheBonusGameAndShowsTheLast20Messages()
    {
        GamePlayer player = TestGame.Start(TestGame.NewDataFolder());
        // The flag only has to be on while the slot is entered. The finally block clears it again
        // even if loading fails.
        Configuration.Instance.debugPanel = true;
        try
        {
            player.Command("tap PlayMythicMaiden");
            player.Command("wait 2");
        }
        finally
        {
            Configuration.Instance.debugPanel = false;
        }
        long coins = GameContext.GameLogic.Coins.Value;
        player.Command("tap AddCoinsButton");
        // The AddCoins button adds exactly 10000 coins.
        Assert.Equal(coins + 10000, GameContext.GameLogic.Coins.Value);

        // NextLevel moves the diamonds level to at least 200, and the private levelLabel field
        // must show the same number.
        player.Command("tap NextLevelButton");
        int level = GameContext.GameLogic.Diamonds.CurrentLevel;
        Assert.True(level >= 200, "level " + level);
        Assert.Equal(level.ToString(), SceneKit.Get<UILabel>(Object.FindObjectOfType<DiamondsController>(), "levelLabel").text);

        // Twenty-one messages are printed, but the label keeps only the last 20, so its first line
        // is "message 2". TrimEnd drops the trailing newline so that Split does not add an empty
        // line.
        for (int i = 1; i <= 21; i++)
        {
            DebugPanel.Print("message " + i, DebugPanelGroup.Offers);
        }
        string[] lines = DebugPanel.Instance.textLabel.text.TrimEnd().Split('\n');
        Assert.Equal(20, lines.Length);
        Assert.Equal("message 2", lines[0].TrimEnd());

        // No minigame exists before the Bonus tap, and the tap alone creates one.
        Assert.Null(Object.FindObjectOfType<MinigameController>());
        player.Command("tap BonusButton");
        Assert.NotNull(Object.FindObjectOfType<MinigameController>());
    }

    [Fact]
    public void TheCommonLocalizationFilesAndTheirPrefabsLoad()
    {
        TestGame.Start(TestGame.NewDataFolder());
        // English has exactly one common localization file. Record 0 holds the rate question, and
        // record 3 names a prefab whose label reads "SLOTS".
        var files = ResourcesManager.Instance.LoadCommonLocalizationFiles(Language.EN);
        var records = Assert.Single(files).Data.Groups[0].Records;
        Assert.Equal("Do you like the game?", records[0].TextValue);
        GameObject title = ResourcesManager.Instance.LoadLocalizePrefab(records[3].Prefab);
        Assert.Equal("SLOTS", title.GetComponent<UILabel>().text);
    }
}
