using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.AssetBundles;
using Offers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OffersDataTests
{
    private static AssetBundleData Bundle(string name, string path)
    {
        return new AssetBundleData { Name = name, Path = path };
    }

    [Fact]
    public void BundleConfigCleanupKeepsFirstOfEachNameAndSortOrdersByName()
    {
        var config = new AssetBundlesConfigData();
        config.AssetBundles.AddRange(new[] { Bundle("b", "1"), Bundle("a", "2"), Bundle("b", "3"), Bundle("B", "4") });

        config.Cleanup();
        config.Sort();

        Assert.Equal(new[] { "B", "a", "b" }, config.AssetBundles.ConvertAll(b => b.Name));
        Assert.Equal("1", config.AssetBundles.Find(b => b.Name == "b").Path);
    }

    [Fact]
    public void LocalizationBundlePathNeedsALanguage()
    {
        var bundle = new LocalizationAssetBundleData { Path = "loc_{0}.bundle", Languages = "ru,en" };
        Assert.Throws<InvalidOperationException>(() => bundle.GetBundlePath());

        bundle.SetLanguage("en");

        Assert.Equal("loc_en.bundle", bundle.GetBundlePath());
        Assert.True(bundle.IsSupportLanguage("en"));
        Assert.False(bundle.IsSupportLanguage("de"));
    }

    [Fact]
    public void CompareFollowsItsOperatorsAndRefusesOthers()
    {
        Assert.True(OffersUtils.Compare("<=", 3, 3));
        Assert.False(OffersUtils.Compare(">", 2, 3));
        Assert.True(OffersUtils.Compare("!=", "a", "b"));
        Assert.Throws<ArgumentException>(() => OffersUtils.Compare("=>", 1, 1));
    }

    [Fact]
    public void TierNumberIsTheTailAfterTheLastUnderscore()
    {
        Assert.Equal(5, OffersUtils.GetTierNum("price_tier_5"));
        Assert.Equal(0, OffersUtils.GetTierNum("tier_x"));
        Assert.Equal(-1, OffersUtils.GetTierNum(null));
    }

    [Fact]
    public void DebugBuyCoinsScreenReadsBackAsOfferData()
    {
        OfferUIData screen = new JSONDataSerializer().Deserialize<OfferUIData>(DebugOffersProvider.GetBuyCoinsOffer());

        Assert.Equal("BuyCoins", screen.prefabData.prefabName);
        Assert.Equal("Buy Coins Intro", screen.showAnimationName);
        Assert.Equal("PopupShowing", screen.soundKeyForShowing);
        Assert.Equal(7, screen.actionsData.Length);
        Assert.Equal("Close", screen.actionsData[0].name);
        Assert.Equal("LevelLabel", screen.actionsData[6].context["LavelLabelId"].ToString());
        Assert.NotNull(screen.confirmPopup);
    }
}
