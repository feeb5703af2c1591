using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Ad offers served in a tag config of the tests' own: on resume (Unpause) an interstitial, else a
/// rewarded video, else TapJoy's offer wall (or the promoted game's advert); views come in a bundle
/// zip from the same loopback server.
/// </summary>
public class AdsTests
{
    private static (string, string) View(string name, params string[] parts) => (name + ".json",
        new JObject { ["prefab"] = new JObject { ["name"] = name, ["children"] = new JArray(parts.Select(p => p.Split(':')).Select(p => new JObject { ["name"] = p[0],
            ["components"] = new JArray(new JObject { ["type"] = p[1] }, new JObject { ["type"] = "Offers.UIElement", ["fields"] = new JObject { ["id"] = p[0] } }) })) } }.ToString());

    private static GamePlayer Start(ServedConfig served, Action setup, string steps = "['ad','inter'],['ad','video'],['ad','wall']")
    {
        Directory.CreateDirectory(Path.Combine(served.Folder, "bundles"));
        File.WriteAllBytes(Path.Combine(served.Folder, "bundles", "ads.zip"), ServedConfig.Zip(View("VideoOffer", "VideoWatch:UIButton", "VideoLabel:UILabel"),
            View("WallConfirm", "WallOk:UIButton", "WallReward:UILabel"), View("PromoOffer", "PromoInstall:UIButton", "PromoIcon:UITexture")));
        string bundle = "'prefabData':{'aseetBundleUrl':'" + Configuration.Instance.configServer.Replace("/config/", "/bundles/ads.zip") + "','aseetBundleVersion':1,'prefabName':";
        served.Tags(2, tags =>
        {
            tags["lc_Unpause"] = JObject.Parse("{'scenarios':{'ads':[" + steps + "]},'offersCategories':{'ad':{'inter':[['inter']],'video':[['video']],'wall':[['wall']],'promo':[['promo']]}}}");
            tags["itm_inter"] = JObject.Parse("{'category':'ad','ad_data':{'adType':'Interstitial','adProviders':['Vungle','AppLovin']},'ui_data':{'actionsData':[{'name':'Interstitial'}]}}");
            tags["itm_video"] = JObject.Parse("{'category':'ad','ad_data':{'adType':'RewardedVideo','adProviders':['AppLovin']},'ui_data':{" + bundle
                + "'VideoOffer'},'actionsData':[{'name':'RewardedVideo','context':{'ButtonId':'VideoWatch','LabelId':'VideoLabel','LabelText':'Watch for {0} coins','Reward':500}}]}}");
            tags["itm_wall"] = JObject.Parse("{'category':'ad','ad_data':{'adType':'OfferWall','adProviders':['TapJoy']},'ui_data':{'actionsData':[{'name':'OfferWall'}],'confirmPopup':{" + bundle
                + "'WallConfirm'},'actionsData':[{'name':'Confirm','context':{'ButtonId':'WallOk','LabelId':'WallReward'}}]}}}");
            tags["itm_promo"] = JObject.Parse("{'category':'ad','ui_data':{" + bundle + "'PromoOffer'},'actionsData':[{'name':'Ad','context':{'ButtonId':'PromoInstall','TextureId':'PromoIcon'}}]}}");
            tags["lc_BigWin"] = JObject.Parse("{'scenarios':{'ads':[['ad']]},'offersCategories':{'ad':{'double':[['double']]}}}");
            tags["itm_double"] = JObject.Parse("{'category':'ad','ad_data':{'adType':'RewardedVideo','adProviders':['AppLovin']},'ui_data':{" + bundle
                + "'VideoOffer'},'actionsData':[{'name':'RewardedVideo','context':{'ButtonId':'VideoWatch','LabelId':'VideoLabel','LabelText':'Watch for {0} coins','Multiplier':2.5}}]}}");
            tags["od_oplconfig"] = new JArray("wall");
        });
        return TestGame.Start(TestGame.NewDataFolder(), setup: setup);
    }

    private static void Resume(GamePlayer player)
    {
        player.Command("pause");
        player.Command("resume");
        player.Command("wait 0.5");
    }

    /// <summary>The first resume skips an offer whose bundle is not loaded yet and starts its download.</summary>
    private static void ResumeOnceTheBundleIsIn(GamePlayer player)
    {
        Resume(player);
        ServedConfig.Until(player, () => !ResourcesManager.Instance.assetsBundlesManager.IsNeedToPreloadAssetBundle(Configuration.Instance.configServer.Replace("/config/", "/bundles/ads.zip")));
        Resume(player);
    }

    private static bool Shown(string offer, int times, int converted) =>
        new Database().CheckOfferCondition("SELECT 1 WHERE (SELECT COUNT(*) FROM Offers WHERE config_id = '" + offer + "' AND user_action = " + converted + " AND converted = " + converted + ") = " + times);

    [Fact]
    public void AnInterstitialShowsWithSoundPausedCountsAClickAndWaitsOutTheInterval()
    {
        using (var served = new ServedConfig())
        {
            var player = Start(served, () => { AppLovin.InterstitialAvailable = true; AppLovin.ClickOnShow = true; });
            player.Command("wait 1");
            Assert.True(AudioManager.Instance.Sound);

            UnityEngine.EngineHost.Pause();
            UnityEngine.EngineHost.Resume();
            Assert.False(AudioManager.Instance.Sound);
            player.Command("wait 0.5");
            Assert.True(AudioManager.Instance.Sound);
            Assert.True(Shown("inter", 1, 1));
            Assert.Equal(1, UnityEngine.Time.timeScale);

            Resume(player);
            Assert.True(Shown("inter", 1, 1));
            player.Command("wait 61");
            Resume(player);
            Assert.True(Shown("inter", 2, 1));

            IOSInAppPurchaseManager.PayNext = true;
            PaymentManager.Instance.Purchase(PaymentManager.Instance.DozerCoins1, PurchaseSource.Dozer);
            player.Command("wait 61");
            Assert.Equal(1, PaymentManager.Instance.PurchaseCount);
            Resume(player);
            Assert.True(Shown("inter", 2, 1));
        }
    }

    [Fact]
    public void ARewardedVideoAddsItsRewardOrTheCoinsContextTimesItsMultiplierWhenItCloses()
    {
        using (var served = new ServedConfig())
        {
            var player = Start(served, () => AppLovin.RewardedAvailable = true);
            long coins = GameContext.GameLogic.Coins.Value;
            ResumeOnceTheBundleIsIn(player);
            Assert.Contains("VideoLabel: Watch for 500 coins", player.Show());
            player.Command("tap VideoWatch");
            player.Command("wait 0.5");
            Assert.Equal(coins + 500, GameContext.GameLogic.Coins.Value);
            Assert.True(Shown("video", 1, 1));
            Assert.Equal(1, UnityEngine.Time.timeScale);

            Offers.OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.BigWin, 1000);
            ServedConfig.Until(player, () => player.Show().Contains("VideoLabel: Watch for 2,500 coins"));
            player.Command("tap VideoWatch");
            player.Command("wait 0.5");
            Assert.Equal(coins + 3000, GameContext.GameLogic.Coins.Value);
        }
    }

    [Fact]
    public void TapJoysStartBalanceShowsInTheWallConfirmAndTheWallAddsWhatTapJoyReports()
    {
        using (var served = new ServedConfig())
        {
            var player = Start(served, () => { TapjoyUnity.Tapjoy.Balance = 300; TapjoyUnity.TJPlacement.ContentAvailable = true; });
            ServedConfig.Until(player, () => player.Show().Contains("WallReward: 300"));
            player.Command("tap WallOk");
            player.Command("wait 0.5");
            long coins = GameContext.GameLogic.Coins.Value;

            TapjoyUnity.Tapjoy.Balance = 120;
            Resume(player);
            Assert.Equal(coins + 120, GameContext.GameLogic.Coins.Value);
            ServedConfig.Until(player, () => player.Show().Contains("WallReward: 120"));
            Assert.True(Shown("wall", 1, 1));
        }
    }

    [Fact]
    public void ThePromotedGamesOfferShowsItsNativeIconAndInstallLaunchesIt()
    {
        using (var served = new ServedConfig())
        {
            var player = Start(served, () => com.unitybridge.android.Bridge.SyncInfo = "{'name':'Promo Slots'}", "['ad','promo']");
            ServedConfig.Until(player, () => SlibBridge.Instance.IsSyncDataReady());
            ResumeOnceTheBundleIsIn(player);
            Assert.Same(SlibBridge.Instance.LastSyncInfo.texture, SceneKit.Find("PromoIcon").GetComponent<UITexture>().mainTexture);

            player.Command("tap PromoInstall");
            player.Command("wait 0.5");
            Assert.Equal(1, com.unitybridge.android.Bridge.SyncLaunches);
            Assert.True(Shown("promo", 1, 1));
        }
    }

    [Fact]
    public void TheProviderTestScreenReportsWhatItsButtonsAsk()
    {
        var player = TestGame.Start(TestGame.NewDataFolder(), setup: () => AppLovin.InterstitialAvailable = true);
        player.Command("scene AdTestApplovin");
        player.Command("tap CanShowInterstitialButton");
        Assert.Contains("StateLabel: Applovin: CanShowInterstitial True", player.Show());
        player.Command("tap CanShowRewardedVideoButton");
        Assert.Contains("StateLabel: Applovin: CanShowRewardedVideo False", player.Show());
        player.Command("tap ShowInterstitialButton");
        player.Command("tap CanShowInterstitialButton");
        Assert.Contains("StateLabel: Applovin: CanShowInterstitial True", player.Show());
    }
}
