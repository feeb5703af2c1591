using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>The shipped ad offers (TagConfig.json, views in Bundles/offers) over the ad networks' stand-ins, which fill as on a device.</summary>
public class AdsTests
{
    /// <summary>
    /// Every reel holds a single symbol and the pay table is empty, so no spin can pay.
    /// </summary>
    const string NoWin = "{\"reels\":[[0],[1],[2],[0],[1]],\"lines\":[[1,1,1,1,1]],\"pays\":{}}";

    /// <summary>How many times the offers database recorded the offer shown with that conversion.</summary>
    private static long Shown(string offer, int converted)
    {
        // Pooling is off so that disposing the connection closes the file, and no pooled handle
        // stays open on data6.db between calls or tests.
        using (var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(Application.persistentDataPath, "data6.db"), Pooling = false }.ToString()))
        {
            db.Open();
            var count = db.CreateCommand();
            // converted is matched as an integer; the tests ask for 0 (shown only) or 1
            // (converted).
            count.CommandText = "SELECT COUNT(*) FROM Offers WHERE config_id = $offer AND converted = $converted";
            count.Parameters.AddWithValue("$offer", offer);
            count.Parameters.AddWithValue("$converted", converted);
            // SQLite returns COUNT(*) as a 64-bit integer, hence the cast to long.
            return (long)count.ExecuteScalar();
        }
    }

    [Fact]
    public void TheTenthSpinShowsAnInterstitialOfTheChainThatClosesWithTheSoundBack()
    {
        var player = Slot.Play(GameLogic.GameLogicList.glMythicMaiden, NoWin);
        Slot.Enter("MythicMaiden");
        // Assert.Equal compares the keys as a sequence, so the order of the providers is checked
        // as well as which ones are present.
        Assert.Equal(new[] { "AppLovin", "Chartboost", "Vungle", "TapJoy" }, SceneKit.Get<Dictionary<string, Offers.IAdProvider>>(Offers.OffersManager.Instance, "adProviders").Keys);
        // Nine spins through the helper show nothing; the tenth is tapped below, and the test then
        // waits for the sound to go off while the interstitial shows.
        for (int i = 0; i < 9; i++)
        {
            Slot.Spin(player);
        }
        Assert.Equal(0, Shown("interstitial", 0));

        player.Command("tap SpinButton");
        // Sound going off marks the interstitial on screen; sound coming back below marks it
        // closed.
        Slot.RunUntil(() => !AudioManager.Instance.Sound);
        // The mute while it shows is not saved.
        Assert.Equal(1, PersistenceManager.GetInt(AudioManager.SFX_KEY, 1));
        Slot.RunUntil(() => AudioManager.Instance.Sound);
        player.Command("wait 0.5");
        // Once it has closed, one interstitial is on record, not converted.
        Assert.Equal(1, Shown("interstitial", 0));
        // The game clock runs at normal speed again after the advert.
        Assert.Equal(1, Time.timeScale);

        // The next one waits out MinInterstitialIntervalMinutes (read as seconds); a click converts it; none reaches a buyer.
        AppLovin.ClickOnShow = true;
        // Pass one waits 0 s, too soon, so the converted count stays 0. Pass two waits 61 s, and
        // the clicked interstitial is recorded as converted, giving 1. Pass three first buys
        // coins, because a converted record now exists, then waits 61 s, and the count stays at 1.
        foreach (int wait in new[] { 0, 61, 61 })
        {
            if (Shown("interstitial", 1) == 1)
            {
                // Reached only in the third pass; PayNext is set before Purchase, and the purchase
                // count checked at the end shows that the purchase went through.
                IOSInAppPurchaseManager.PayNext = true;
                PaymentManager.Instance.Purchase(PaymentManager.Instance.DozerCoins1, PurchaseSource.Dozer);
            }
            player.Command("wait " + wait);
            // The offer is requested here directly through the every-spin location, without a
            // spin.
            Offers.OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.EverySpin);
            player.Command("wait 0.5");
            Assert.Equal(wait > 0 ? 1 : 0, Shown("interstitial", 1));
        }
        // Exactly one purchase, the one made in the third pass.
        Assert.Equal(1, PaymentManager.Instance.PurchaseCount);
    }

    [Fact]
    public void AWatchedVideoAfterALostDoubleGameAddsTheStakeTimesTheMultiplier()
    {
        var player = DoubleGameTests.Slot(17);
        // The balance taken right after the win is the base of the final sum.
        long stake = DoubleGameTests.Win(player);
        long balance = GameContext.GameLogic.Coins.Value;
        DoubleGameTests.Double(player, 0.9);
        player.Command("tap HeadsButton");
        player.Command("wait 5.6");
        // The offer names twice the stake, formatted with group separators; a stake of 1500 gives
        // 3,000 in an English culture.
        Assert.Contains("OfferCoins: Watch a video for " + (2 * stake).ToString("#,0") + " coins", player.Show());

        player.Command("tap OfferWatch");
        player.Command("wait 0.5");
        // The lost double took the stake and the video added twice the stake: with a balance of
        // 1000 and a stake of 100, 1000 - 100 + 200 = 1100.
        Assert.Equal(balance - stake + 2 * stake, GameContext.GameLogic.Coins.Value);
        Assert.Equal(1, Shown("video", 1));
        // The first row of the video offer history must exist and be marked as converted; the
        // reader is released once it has been read.
        var history = SceneKit.Get<Database>(Offers.OffersManager.Instance, "database").GetOffersHistory(1, Offers.OfferCategory.VIDEO_CONTENT);
        Assert.True(history.Step());
        Assert.Equal(1, history.GetInteger("converted"));
        history.Release();
        // The offer popup is gone after the video.
        Assert.DoesNotContain("OfferTitle", player.Show());
    }

    [Fact]
    public void TapJoysStartBalanceIsConfirmedAndOutOfCoinsTheOfferWallAddsWhatTapJoyReports()
    {
        var player = TestGame.Start(TestGame.NewDataFolder(), setup: () => TapjoyUnity.Tapjoy.Balance = 300);
        Slot.RunUntil(() => player.Show().Contains("OfferReward: 300"));
        player.Command("tap OfferOk");
        Slot.Enter("MythicMaiden");

        var logic = GameContext.GameLogic;
        // Adds 5 minus the current balance, so the balance becomes 5 whatever it was; a balance of
        // 2000 gets -1995.
        logic.addCoins(5 - logic.Coins.Value);
        logic.ResetFee();
        TapjoyUnity.Tapjoy.Balance = 120;
        player.Command("tap SpinButton");
        player.Command("wait 0.5");
        // 125 is the 5 coins left plus the 120 that TapJoy reports, so the tap took no stake and
        // the wall added exactly the reported amount.
        Assert.Equal(125, logic.Coins.Value);
        Assert.Contains("OfferReward: 120", player.Show());
        Assert.Equal(1, Shown("wall", 1));
    }

    [Fact]
    public void ThePromotedGamesOfferOnQuittingShowsItsIconAndInstallLaunchesIt()
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        // Waits until the bridge has its sync data, whose texture the offer icon must show.
        Slot.RunUntil(() => SlibBridge.Instance.IsSyncDataReady());
        player.Command("key Escape");
        player.Command("wait 0.5");
        // Assert.Same requires the very same texture object, not an equal copy.
        Assert.Same(SlibBridge.Instance.LastSyncInfo.texture, SceneKit.Find("OfferIcon").GetComponent<UITexture>().mainTexture);

        player.Command("tap OfferInstall");
        player.Command("wait 0.5");
        Assert.Equal(1, com.unitybridge.android.Bridge.SyncLaunches);
        Assert.Equal(1, Shown("promo", 1));
        // After the install, the exit confirmation is still on screen.
        Assert.True(PopupsManager.Instance.exitConfirmationPopup.IsShowing);
    }

    [Fact]
    public void EveryButtonOfTheProviderTestScreensAnswers()
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        // The scene names spell the providers this way, so the answers below are compared ignoring
        // case.
        foreach (var provider in new[] { "Applovin", "ChartBoost", "Vungle", "TapJoy" })
        {
            player.Command("scene AdTest" + provider);
            player.Command("wait 1");
            // The buttons are gathered once per scene, before any of them is tapped.
            foreach (UIButton button in Object.FindObjectsOfType<UIButton>())
            {
                player.Command("tap " + button.name);
                // The button's own answer: it names the provider and the ad type, and only a CanShow answers True.
                string answer = Regex.Match(player.Show(), "StateLabel: (.*)").Groups[1].Value;
                Assert.Contains(provider, answer, System.StringComparison.OrdinalIgnoreCase);
                // The ad type is the button name without its leading CanShow or Show and its
                // trailing Button: CanShowInterstitialButton gives Interstitial, and
                // ShowVideoButton gives Video.
                Assert.Contains(Regex.Replace(button.name, "^(CanShow|Show)+|Button$", ""), answer, System.StringComparison.OrdinalIgnoreCase);
                Assert.Equal(button.name.StartsWith("CanShow"), answer.EndsWith(" True"));
            }
        }
    }
}
