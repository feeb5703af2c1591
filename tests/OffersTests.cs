/*
 * Drives the offers the game shows when it resumes from a pause: a timed sale, a follow-up "More
 * coins" offer and a tray timer that reopens the sale. Resume boots the game in a data folder,
 * pauses, resumes and waits. Time.timeScale stays at 0 while an offer is open. The tests also
 * check the saved timer and what the offers Database records.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class OffersTests
{
    private static GamePlayer Resume(string data = null)
    {
        // A fresh data folder unless a test passes its own to restart in.
        var player = TestGame.Start(data ?? TestGame.NewDataFolder());
        player.Command("pause");
        player.Command("resume");
        player.Command("wait 0.2");
        return player;
    }

    [Fact]
    public void ResumeShowsTheTimedSalePausedUntilClosedThenTheTrayTimerReopensIt()
    {
        var player = Resume();
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("OfferTitle: Double coins for an hour", player.Show());
        // The sale offers 500 times the max bet, printed with group separators.
        Assert.Contains("OfferCoins: " + (500 * GameContext.GameLogic.MaxBet).ToString("#,0"), player.Show());

        // Closing the sale brings up More coins; closing that resumes time and leaves the tray
        // timer.
        player.Command("tap OfferClose");
        player.Command("wait 0.2");
        Assert.Contains("OfferTitle: More coins", player.Show());
        Assert.Equal(0, Time.timeScale);
        player.Command("tap OfferClose");
        player.Command("wait 0.2");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("OfferTitle", player.Show());
        Assert.Contains("TimeLabel: ", player.Show());

        player.Command("tap TrayTimer");
        player.Command("wait 0.2");
        Assert.Contains("OfferTitle: Double coins for an hour", player.Show());
        player.Command("tap OfferClose");
        player.Command("wait 0.2");

        var database = new Database();
        // The database holds the first launch's session row and rows for the sale at two
        // locations.
        Assert.True(database.CheckOfferCondition("SELECT 1 FROM Sessions WHERE launch_num = 1"));
        Assert.True(database.CheckOfferCondition("SELECT 1 FROM Offers WHERE config_id = 'sale' AND location_id = 10 AND user_action = 0"));
        Assert.True(database.CheckOfferCondition("SELECT 1 FROM Offers WHERE config_id = 'sale' AND location_id = 12"));
    }

    [Fact]
    public void PaidSaleAddsItsCoinsAndConfirmsThenOffersMoreAndIsNotOfferedAgain()
    {
        var player = Resume();
        long coins = GameContext.GameLogic.Coins.Value;
        long prize = 500 * GameContext.GameLogic.MaxBet;

        IOSInAppPurchaseManager.PayNext = true;
        player.Command("tap OfferBuy");
        player.Command("wait 0.2");
        // The paid sale adds its prize at once.
        Assert.Equal(coins + prize, GameContext.GameLogic.Coins.Value);
        Assert.Contains("OfferReward: " + prize.ToString("#,0"), player.Show());
        Assert.Equal(0, Time.timeScale);
        player.Command("tap OfferOk");
        player.Command("wait 0.2");
        Assert.Contains("OfferTitle: More coins", player.Show());

        player.Command("tap OfferBuy2");
        player.Command("wait 0.2");
        // The second buy, with no payment set, adds nothing; it closes the offers with time
        // running and no tray timer.
        Assert.Equal(coins + prize, GameContext.GameLogic.Coins.Value);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("TimeLabel", player.Show());
        Assert.True(new Database().CheckOfferCondition("SELECT 1 FROM Purchases WHERE product_id = 'com.example.slots.tier_3' AND status = 0"));

        // After the paid sale, a later resume offers only More coins.
        player.Command("pause");
        player.Command("resume");
        player.Command("wait 0.2");
        Assert.Contains("OfferTitle: More coins", player.Show());
        Assert.DoesNotContain("Double coins", player.Show());
    }

    [Fact]
    public void TheTrayTimerSurvivesARestartUntilItsTimeRunsOut()
    {
        string data = TestGame.NewDataFolder();
        var player = Resume(data);
        player.Command("tap OfferClose");
        player.Command("tap OfferClose");
        // A restart on the same data folder still shows the timer.
        Assert.Contains("TimeLabel: ", TestGame.Start(data).Show());

        var saved = JObject.Parse(PersistenceManager.GetString("TimeOffer", ""));
        // Moving the saved start back 3600 seconds puts it an hour earlier, so the next start
        // finds the timer run out.
        saved["StartTime"] = (long)saved["StartTime"] - 3600;
        PersistenceManager.SetString("TimeOffer", saved.ToString());
        PersistenceManager.Save();
        Assert.DoesNotContain("TimeLabel", TestGame.Start(data).Show());
    }

    [Fact]
    public void AnOfferWhoseViewFailsToLoadIsSkippedAndTheGameResumes()
    {
        var player = TestGame.Start(TestGame.NewDataFolder());
        // An asset bundle server path that doesn't exist makes the offer view fail to load.
        Configuration.Instance.assetBundlesServer = "file:///nonexistent/";
        player.Command("pause");
        player.Command("resume");
        player.Command("wait 0.2");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("OfferTitle", player.Show());
    }
}
