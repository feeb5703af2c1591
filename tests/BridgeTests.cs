/*
 * Tests of SlibBridge, the game-side counterpart of the native bridge: promoted-game sync info,
 * icon textures, asset caching and the wheel popup's install and close events. The native side is
 * the Bridge class. Its static fields are set before Start (SyncInfo) or read afterwards
 * (Preloads, SyncLaunches, Events, NotificationTexts). Icon downloads finish in real time, so
 * ServedConfig.Until runs frames until SlibBridge reports ready. Png makes an image file of a
 * chosen size in a fresh folder and returns its file URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Bridge = com.unitybridge.android.Bridge;

public class BridgeTests
{
    /// <summary>A file URL of a PNG header of that size (all the texture stand-in reads).</summary>
    private static string Png(int width, int height)
    {
        // Each call uses a new data folder, so two icons in one test never overwrite each other.
        string file = Path.Combine(TestGame.NewDataFolder(), "icon.png");
        // The buffer is longer than the header copied into it, and the remaining bytes stay zero.
        var data = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, (byte)width, 0, 0, 0, (byte)height }.CopyTo(data, 0);
        File.WriteAllBytes(file, data);
        return new Uri(file).AbsoluteUri;
    }

    /// <summary>
    /// Builds the JSON that the native side hands back for a sync, always with id "promo".
    /// </summary>
    private static string Sync(string name, string icon) => new JObject { ["id"] = "promo", ["name"] = name, ["icon"] = icon }.ToString();

    [Fact]
    public void AfterStartThePromotedGameLoadsWithItsTagIconAndTheNativeSideGetsTheTagTexts()
    {
        using (var served = new ServedConfig())
        {
            string icon = Png(7, 3);
            // The served tags give the promo entry a 7-wide icon. The sync info below points at a
            // missing file, so a texture width of 7 proves the icon came from the tag.
            served.Tags(2, tags => tags["promo"] = new JObject { ["icon"] = icon });
            // The setup callback runs before the game starts, so SyncInfo is already set when the
            // bridge first reads it.
            var player = TestGame.Start(TestGame.NewDataFolder(), setup: () => Bridge.SyncInfo = Sync("Promo Slots", "file:///missing/icon.png"));
            // Waits for both ready flags and for the first batch of notification texts.
            ServedConfig.Until(player, () => SlibBridge.Instance.IsSyncDataReady(true, true) && Bridge.NotificationTexts.Count > 0);

            SyncGameInfo info = SlibBridge.Instance.LastSyncInfo;
            Assert.Equal("Promo Slots", info.name);
            Assert.Equal(7, info.texture.width);
            // With no splash in the sync info, the bridge falls back to defaultSplash.
            Assert.Same(SlibBridge.Instance.defaultSplash, info.splashTexture);
            Assert.Equal(1, Bridge.Preloads);
            var tags = JObject.Parse(ServedConfig.BuiltIn("Configuration/TagConfig.json"));
            // The notification texts are the built-in values of these four keys, in this order,
            // sent as one batch. Only the promo entry was edited on the server.
            Assert.Equal(new[] { "notification_ttl", "notification_msg", "notification_fc_ttl", "notification_fc_msg" }.Select(k => (string)tags[k]), Bridge.NotificationTexts.Single());
        }
    }

    [Fact]
    public void AFailedIconTakesTheDefaultAndLaunchSyncPreloadsAnewAfterResume()
    {
        var player = TestGame.Start(TestGame.NewDataFolder(), setup: () => Bridge.SyncInfo = Sync("Promo Slots", "file:///missing/icon.png"));
        ServedConfig.Until(player, () => SlibBridge.Instance.IsSyncDataReady());
        // When the icon fails to load, the bridge takes defaultTexture instead.
        Assert.Same(SlibBridge.Instance.defaultTexture, SlibBridge.Instance.LastSyncInfo.texture);

        Bridge.SyncInfo = Sync("Next Slots", Png(5, 5));
        // LaunchSync(true) with new info leaves the data not ready at once. Only after the pause
        // and resume does the new name and a 5-wide icon arrive, and the preload count rises to 2.
        SlibBridge.Instance.LaunchSync(true);
        Assert.False(SlibBridge.Instance.IsSyncDataReady(false));
        player.Command("pause");
        player.Command("resume");
        ServedConfig.Until(player, () => SlibBridge.Instance.IsSyncDataReady());
        Assert.Equal("Next Slots", SlibBridge.Instance.LastSyncInfo.name);
        Assert.Equal(5, SlibBridge.Instance.LastSyncInfo.texture.width);
        Assert.Equal(2, Bridge.Preloads);
    }

    [Fact]
    public void CachedAssetsAreReportedWithTheirLocalUrlOrError()
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        var cached = new List<CacheAssetData>();
        // The handler records the results in the order they are reported, and the order is
        // asserted below.
        SlibBridge.Instance.AssetCached += cached.Add;
        SlibBridge.Instance.CacheAsset("splash.png", Png(4, 4));
        SlibBridge.Instance.CacheAsset("gone.png", "file:///missing/gone.png");
        // A single frame is enough for both the copy and the failure to be reported.
        player.Frame();

        Assert.Equal(new[] { "splash.png", "gone.png" }, cached.Select(c => c.AssetName));
        Assert.False(cached[0].HasError);
        // A successful result's LocalUrl matches GetAssetLocalUrl and points to an existing file.
        // A failed one has HasError set and a non-empty Error.
        Assert.Equal(SlibBridge.Instance.GetAssetLocalUrl("splash.png"), cached[0].LocalUrl);
        Assert.True(File.Exists(new Uri(cached[0].LocalUrl).LocalPath));
        Assert.True(cached[1].HasError);
        Assert.False(string.IsNullOrEmpty(cached[1].Error));
    }

    [Fact]
    public void TheBonusPopupsInstallLaunchesThePromotedGameAndCloseHidesEachWithItsEvent()
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        Slot.Enter("MythicMaiden");
        // Reads the private wheelOfFortunePopup field of MinigamesManager by name.
        var popup = SceneKit.Get<WheelOfFortuneBonusGamePopup>(UnityEngine.Object.FindObjectOfType<MinigamesManager>(), "wheelOfFortunePopup");
        GameObject root = popup.gameObject;
        // The event names end in the spin number, so it is captured before any popup shows.
        int spin = GameContext.GameLogic.Turn;

        popup.Show();
        player.Frame();
        player.Command("tap CloseButton");
        Assert.False(root.activeSelf);
        popup.Show();
        player.Command("tap InstallButton");
        Assert.False(root.activeSelf);
        Assert.Equal(1, Bridge.SyncLaunches);
        // Expected bridge events in order: Show, Cancel on close, Show, then Click on install,
        // each suffixed with the spin number. Events without the Wheel_Ad_ prefix are ignored.
        Assert.Equal(new[] { "Show", "Cancel", "Show", "Click" }.Select(e => "Wheel_Ad_" + e + "_" + spin),
            Bridge.Events.Select(e => e.Key).Where(k => k.StartsWith("Wheel_Ad_")));
    }
}
