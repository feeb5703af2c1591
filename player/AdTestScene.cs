using System;
using Offers;
using UnityEngine;

/// <summary>The ad test screens: a scene per provider ("AdTestApplovin", "AdTestChartBoost", "AdTestVungle", "AdTestTapJoy") holding its AdProviderView,
/// with the buttons of the ad types that provider supports (TapJoy the offer wall, the others interstitials and rewarded videos).</summary>
public static class AdTestScene
{
    public static void Register()
    {
        foreach (AdProviderView.ProviderType type in Enum.GetValues(typeof(AdProviderView.ProviderType)))
        {
            EngineHost.RegisterScene("AdTest" + type, () => Build(type));
        }
    }

    private static void Build(AdProviderView.ProviderType type)
    {
        GameObject root = SceneKit.Node("AdTest", null);
        StartScenes.MainCamera(root.transform);
        var view = SceneKit.Node("AdProviderView", root.transform).AddComponent<AdProviderView>();
        SceneKit.Set(view, "type", type);
        SceneKit.Wire(view, 0);
        string[] unsupported = type == AdProviderView.ProviderType.TapJoy
            ? new[] { "canShowInterstitialButton", "canShowRewardedVideoButton", "showInterstitialButton", "showRewardedVideoButton" }
            : new[] { "canShowOfferWallButton", "showShowOfferWallButton" };
        foreach (string field in unsupported)
        {
            UnityEngine.Object.Destroy(SceneKit.Get<UIButton>(view, field).gameObject);
            SceneKit.Set(view, field, null);
        }
        root.SetActive(true);
    }
}
