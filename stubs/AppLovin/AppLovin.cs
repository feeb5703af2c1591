// Stand-in for the AppLovin ad SDK: static calls; results go back by UnitySendMessage to the listener object; adverts load as on a device unless the host takes them away.
using com.unity3d.player;

public static class AppLovin
{
	/// <summary>Host side (tests): while true (the default), a load of that kind succeeds.</summary>
	public static bool InterstitialAvailable = true;
	public static bool RewardedAvailable = true;
	/// <summary>Host side (tests): a shown advert reports a click before it hides.</summary>
	public static bool ClickOnShow;
	/// <summary>Host side: the SDK key it was given.</summary>
	public static string SdkKey;

	private static string listener;
	private static bool interstitialLoaded;
	private static bool rewardedLoaded;

	/// <summary>Host side: back to the start state (adverts available, no click, no listener).</summary>
	public static void Reset()
	{
		InterstitialAvailable = RewardedAvailable = true;
		ClickOnShow = false;
		interstitialLoaded = rewardedLoaded = false;
		SdkKey = listener = null;
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		listener = gameObjectName;
	}

	public static void SetSdkKey(string key)
	{
		SdkKey = key;
	}

	public static void InitializeSdk()
	{
	}

	public static void PreloadInterstitial()
	{
		interstitialLoaded = InterstitialAvailable;
		Send(interstitialLoaded ? "LOADEDINTER" : "LOADINTERFAILED");
	}

	public static void LoadRewardedInterstitial()
	{
		rewardedLoaded = RewardedAvailable;
		Send(rewardedLoaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
	}

	public static bool HasPreloadedInterstitial()
	{
		return interstitialLoaded;
	}

	public static bool IsIncentInterstitialReady()
	{
		return rewardedLoaded;
	}

	public static void ShowInterstitial()
	{
		bool had = interstitialLoaded;
		interstitialLoaded = false;
		Show(had, "HIDDENINTER", "LOADINTERFAILED");
	}

	public static void ShowRewardedInterstitial()
	{
		bool had = rewardedLoaded;
		rewardedLoaded = false;
		Show(had, "HIDDENREWARDED", "LOADREWARDEDFAILED");
	}

	private static void Show(bool had, string hidden, string failed)
	{
		if (!had)
		{
			Send(failed);
			return;
		}
		if (ClickOnShow) Send("CLICKED");
		Send(hidden);
	}

	private static void Send(string message)
	{
		if (listener != null) UnityPlayer.UnitySendMessage(listener, "onAppLovinEventReceived", message);
	}
}
