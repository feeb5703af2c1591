// Stand-in for the Chartboost ad SDK: static calls, events raised at the next frame; adverts load as on a device unless the host takes them away.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		/// <summary>Host side (tests): while true (the default), a cache request of that kind loads an advert.</summary>
		public static bool InterstitialAvailable = true;
		public static bool RewardedVideoAvailable = true;
		/// <summary>Host side (tests): a shown advert reports a click before its close.</summary>
		public static bool ClickOnShow;

		public static event Action<bool> didInitialize;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		private static bool initialized;
		private static bool interstitialCached;
		private static bool rewardedCached;

		/// <summary>Host side: back to the start state (adverts available, no click, no listeners, not initialized).</summary>
		public static void Reset()
		{
			InterstitialAvailable = RewardedVideoAvailable = true;
			ClickOnShow = false;
			initialized = interstitialCached = rewardedCached = false;
			didInitialize = null;
			didCacheInterstitial = didCacheRewardedVideo = didClickInterstitial = didClickRewardedVideo = didCloseInterstitial = didCloseRewardedVideo = null;
			didFailToLoadInterstitial = didFailToLoadRewardedVideo = null;
		}

		public static Chartboost Create()
		{
			GameObject go = new GameObject("Chartboost");
			DontDestroyOnLoad(go);
			return go.AddComponent<Chartboost>();
		}

		private void Start()
		{
			initialized = true;
			if (didInitialize != null) didInitialize(true);
		}

		public static bool isInitialized()
		{
			return initialized;
		}

		public static void setAutoCacheAds(bool autoCache)
		{
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return interstitialCached;
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return rewardedCached;
		}

		public static void cacheInterstitial(CBLocation location)
		{
			interstitialCached = InterstitialAvailable;
			Loaded(false, interstitialCached, location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			rewardedCached = RewardedVideoAvailable;
			Loaded(true, rewardedCached, location);
		}

		public static void showInterstitial(CBLocation location)
		{
			bool had = interstitialCached;
			interstitialCached = false;
			Shown(false, had, location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			bool had = rewardedCached;
			rewardedCached = false;
			Shown(true, had, location);
		}

		private static void Loaded(bool rewarded, bool ok, CBLocation location)
		{
			NativeCallbacks.Post(delegate
			{
				Action<CBLocation> cached = rewarded ? didCacheRewardedVideo : didCacheInterstitial;
				Action<CBLocation, CBImpressionError> failed = rewarded ? didFailToLoadRewardedVideo : didFailToLoadInterstitial;
				if (ok)
				{
					if (cached != null) cached(location);
				}
				else if (failed != null) failed(location, CBImpressionError.NoAdFound);
			});
		}

		/// <summary>A shown advert closes (after a click if ClickOnShow); with none cached the show fails to load.</summary>
		private static void Shown(bool rewarded, bool had, CBLocation location)
		{
			if (!had)
			{
				Loaded(rewarded, false, location);
				return;
			}
			bool clicked = ClickOnShow;
			NativeCallbacks.Post(delegate
			{
				Action<CBLocation> click = rewarded ? didClickRewardedVideo : didClickInterstitial;
				Action<CBLocation> close = rewarded ? didCloseRewardedVideo : didCloseInterstitial;
				if (clicked && click != null) click(location);
				if (close != null) close(location);
			});
		}
	}

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public enum CBImpressionError
	{
		NoAdFound
	}

	/// <summary>The app's id and signature: the asset Configuration/ChartboostSettings in the game's resources.</summary>
	public class CBSettings : ScriptableObject
	{
		public string appId = "";
		public string appSignature = "";

		private static CBSettings Instance
		{
			get { return Resources.Load<CBSettings>("Configuration/ChartboostSettings"); }
		}

		public static string getAndroidAppId()
		{
			return Instance.appId;
		}

		public static string getAndroidAppSecret()
		{
			return Instance.appSignature;
		}

		public static string getAmazonAppId()
		{
			return Instance.appId;
		}

		public static string getAmazonAppSecret()
		{
			return Instance.appSignature;
		}
	}
}
