/*
 * Drives the Chartboost SDK as an ad provider for interstitials and rewarded videos at the default
 * location; offer walls are not supported. Initialize creates the SDK object and hooks static SDK
 * events to private handlers. Once the SDK reports itself initialized, it turns off auto-caching
 * and caches one ad of each kind. Showing an ad clears the click flag, blocks quit-on-pause and
 * pauses sound. Click or close callbacks undo that, raise CloseAd with the click flag and cache a
 * replacement, and failed loads retry through coroutines on the SDK object, fast at first and then
 * slowly.
 */
using System;
using System.Collections;
using ChartboostSDK;
using UnityEngine;

namespace Offers
{
	public class ChartboostManager : IAdProvider
	{
		/// <summary>
		/// First 30 failed loads of each ad type retry after 1 second; after that every retry waits
		/// 120 seconds.
		/// </summary>
		private const float FIRST_RELOAD_TIME = 1f;
		private const float ORDINARY_RELOAD_TIME = 120f;
		private const int FIRST_RELOAD_COUNT = 30;

		/// <summary>
		/// Set by either click handler and cleared by Reset at each Show call, so a close reports
		/// whether the ad just shown was clicked.
		/// </summary>
		private bool wasClick;
		private Chartboost listener;
        /// <summary>
        /// Count of fast retries used so far; never reset, so once it reaches FIRST_RELOAD_COUNT all
        /// later retries stay slow for the rest of the session.
        /// </summary>
        private int wasRewardedReload;
        /// <summary>
        /// Interstitial counterpart of wasRewardedReload, counted separately.
        /// </summary>
        private int wasInterstitialReload;

		public event EventHandler<AdClosedEventArgs> CloseAd;
		public event EventHandler<OfferWallClosedEventArgs> CloseOfferWall;

		public bool IsSupported
		{
			get
			{
				// Both lookups depend on the configured Android platform. A platform other than
				// Amazon or Google makes this getter throw ArgumentOutOfRangeException instead of
				// returning false.
				string appId = GetAppId();
				string appSecret = GetAppSecret();
				return !String.IsNullOrEmpty(appId) && !String.IsNullOrEmpty(appSecret);
			}
		}

		public bool CanShowInterstitial()
		{
			bool hasInterstitial = Chartboost.hasInterstitial(CBLocation.Default);

			LogMessage(String.Format("Chartboost: hasInterstitial {0}", hasInterstitial));

			return hasInterstitial;
		}

		public bool CanShowRewardedVideo()
		{
			bool rewardedVideo = Chartboost.hasRewardedVideo(CBLocation.Default);

			LogMessage(String.Format("Chartboost: hasRewardedVideo {0}", rewardedVideo));

			return rewardedVideo;
		}

		public bool CanShowOfferWall()
		{
			return false;
		}

		public void ShowOfferWall()
		{
		    throw new NotSupportedException();
		}

		public void Initialize()
		{
			this.CreateListener();

			Chartboost.didClickRewardedVideo += this.Chartboost_DidClickRewardedVideo;
			Chartboost.didCloseRewardedVideo += this.Chartboost_DidCloseRewardedVideo;
			
			Chartboost.didClickInterstitial += this.Chartboost_DidClickInterstitial;
			Chartboost.didCloseInterstitial += this.Chartboost_DidCloseInterstitial;

			Chartboost.didCacheInterstitial += this.ChartboostOnDidCacheInterstitial;
			Chartboost.didCacheRewardedVideo += this.ChartboostOnDidCacheRewardedVideo;
			
			Chartboost.didFailToLoadInterstitial += this.ChartboostOnDidFailToLoadInterstitial;
			Chartboost.didFailToLoadRewardedVideo += this.ChartboostOnDidFailToLoadRewardedVideo;


			// If the SDK is already initialized, caching starts now; otherwise it waits for the
			// didInitialize callback.
			if (!Chartboost.isInitialized())
			{
				Chartboost.didInitialize += this.Chartboost_DidInitialize;
			}
			else
			{
				this.InitializeNativeComponent();
			}
		}

		public void ShowInterstitial()
		{
			// Reset comes first so a click left over from the previous ad is not reported for this
			// one.
			this.Reset();
			ApplicationManager.CanQuitOnPause = false;
			AudioManager.PauseSound();
			Chartboost.showInterstitial(CBLocation.Default);

			this.LogMessage("Chartboost: ShowInterstitial");
		}

		public void ShowRewardedVideo()
		{
			this.Reset();
			ApplicationManager.CanQuitOnPause = false;
			AudioManager.PauseSound();
			Chartboost.showRewardedVideo(CBLocation.Default);

			this.LogMessage("Chartboost: ShowRewardedVideo");
		}

		private void Chartboost_DidInitialize(bool isInitialized)
		{
			if (isInitialized)
			{
				this.InitializeNativeComponent();

			}
			else
			{
				this.LogMessage("Chartboost: isn't initialized");
			}
		}		
		
		/// <summary>
		/// A click reports the close at once with WasClick true and caches the next interstitial.
		/// Any later close callback for the same ad reports the stored flag, which is still true.
		/// </summary>
		private void Chartboost_DidClickInterstitial(CBLocation obj)
		{
			this.LogMessage("Chartboost: DidClickInterstitial");

			this.wasClick = true;
			this.CloseInterstitial(wasClick);
		}

		private void Chartboost_DidClickRewardedVideo(CBLocation obj)
		{
			this.LogMessage("Chartboost: DidClickRewardedVideo");

			this.wasClick = true;			
			this.CloseRewarded(wasClick);
		}

		private void Chartboost_DidCloseInterstitial(CBLocation obj)
		{
			this.LogMessage("Chartboost: DidCloseInterstitial");
			// wasClick is false here unless a click arrived after the last Show call.
			this.CloseInterstitial(this.wasClick);
		}

		private void Chartboost_DidCloseRewardedVideo(CBLocation obj)
		{
			this.LogMessage("Chartboost: DidCloseRewardedVideo");
			this.CloseRewarded(this.wasClick);
		}
		
		private void ChartboostOnDidCacheInterstitial(CBLocation cbLocation)
		{
			this.LogMessage("Chartboost: DidCacheInterstitial");
		}

		private void ChartboostOnDidCacheRewardedVideo(CBLocation cbLocation)
		{
			this.LogMessage("Chartboost: DidCacheRewardedVideo");
		}

		private void ChartboostOnDidFailToLoadInterstitial(CBLocation cbLocation, CBImpressionError cbImpressionError)
		{
			this.LogMessage(String.Format("Chartboost: DidFailToLoadInterstitial {0}", cbImpressionError));
			// The retry runs as a coroutine on the Chartboost component created in CreateListener,
			// since this class is not a MonoBehaviour.
			listener.StartCoroutine(ReloadInterstitital());
		
		}
		
		private void ChartboostOnDidFailToLoadRewardedVideo(CBLocation cbLocation, CBImpressionError cbImpressionError)
		{
			this.LogMessage(String.Format("Chartboost: DidFailToLoadRewardedVideo {0}", cbImpressionError));
			listener.StartCoroutine(ReloadRewardedVideo());
		}
		
		public string StateMassage { get; private set; }

		private void LogMessage(string message)
		{
			StateMassage = message;
			Logger.Log(message, "AD_PLUGINS");
		}

		private void Reset()
		{
			this.wasClick = false;
		}

		private void InitializeNativeComponent()
		{
			this.LogMessage("Chartboost: Initialized");

			// Auto-caching is turned off so each ad is cached explicitly: here, after every close
			// and on each retry.
			Chartboost.setAutoCacheAds(false);
            Chartboost.cacheRewardedVideo(CBLocation.Default);
            Chartboost.cacheInterstitial(CBLocation.Default);
		}

		private void CloseInterstitial(bool click)
		{
			ApplicationManager.CanQuitOnPause = true;
			AudioManager.RestoreSound();
			// CloseAd is raised before the next interstitial is requested, so subscribers run
			// before the replacement cache call.
			OnCloseAd(new AdClosedEventArgs() { WasClick = click });
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		
		private void CloseRewarded(bool click)
		{
			ApplicationManager.CanQuitOnPause = true;
			AudioManager.RestoreSound();
			OnCloseAd(new AdClosedEventArgs() { WasClick = click });
			Chartboost.cacheRewardedVideo(CBLocation.Default);
		}

		private void CreateListener()
		{
			this.LogMessage("Chartboost: CreateListener");

			// Chartboost.Create returns the component kept in listener, which later hosts the
			// reload coroutines.
			this.listener = Chartboost.Create();
		}

		private string GetAppId()
		{
            switch (Configuration.Instance.androidPlatform)
			{
				case AndroidPlatform.Amazon:
					return CBSettings.getAmazonAppId();
				case AndroidPlatform.Google:
					return CBSettings.getAndroidAppId();
				default:
					// Any other platform value is treated as a configuration error.
					throw new ArgumentOutOfRangeException();
			}
		}

		private string GetAppSecret()
		{
            switch (Configuration.Instance.androidPlatform)
			{
				case AndroidPlatform.Amazon:
					return CBSettings.getAmazonAppSecret();
				case AndroidPlatform.Google:
					return CBSettings.getAndroidAppSecret();
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
		private void OnCloseAd(AdClosedEventArgs e)
		{
			var handler = CloseAd;
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// With no network it polls each frame until reachability changes, then caches at once
		/// without touching the counter. Otherwise the 1st through 30th failed loads wait 1 second
		/// each and raise wasInterstitialReload from 0 to 30; the 31st and later wait 120 seconds.
		/// </summary>
		private IEnumerator ReloadInterstitital()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				while (Application.internetReachability == NetworkReachability.NotReachable)
				{
					yield return null;
				}

			    Chartboost.cacheInterstitial(CBLocation.Default);
			}
			else
			{
                //Если реклама придет с ошибкой, то она нам никаков пользу не принесет, а только выжрет ресурсы
                //проигрывателя, пусть он перезагружается достаточо медленно, но имеет шанс добавить хороших реклам
                float reloadTime;
			    if (this.wasInterstitialReload < ChartboostManager.FIRST_RELOAD_COUNT)
			    {
			        ++wasInterstitialReload;
			        reloadTime = FIRST_RELOAD_TIME;
			    }
			    else
			    {
                    reloadTime = ChartboostManager.ORDINARY_RELOAD_TIME;
			    }

				yield return new WaitForSeconds(reloadTime);
				
				Chartboost.cacheInterstitial(CBLocation.Default);
			}
		}	
		
		private IEnumerator ReloadRewardedVideo()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				while (Application.internetReachability == NetworkReachability.NotReachable)
				{
					yield return null;
				}
				
                // Only this path logs the reload after an outage; the interstitial path caches
                // without logging.
                this.LogMessage("Chartboost: ReloadRewardedVideo after  NetworkReachability.NotReachable");

				Chartboost.cacheRewardedVideo(CBLocation.Default);
			}
			else
			{
                //Если реклама придет с ошибкой, то она нам никаков пользу не принесет, а только выжрет ресурсы
                //проигрывателя, пусть он перезагружается достаточо медленно, но имеет шанс добавить хороших реклам
                float reloadTime;
                if (this.wasRewardedReload < ChartboostManager.FIRST_RELOAD_COUNT)
                {
                    // The count is logged before it is raised, so the log reads 0 to 29 across the
                    // fast retries.
                    this.LogMessage("Chartboost: RewardedVideo first time" + this.wasRewardedReload);

                    ++wasRewardedReload;
                    reloadTime = FIRST_RELOAD_TIME;
                }
                else
                {
                    this.LogMessage("Chartboost: RewardedVideo ordinary mode");

                    reloadTime = ChartboostManager.ORDINARY_RELOAD_TIME;
                }

				yield return new WaitForSeconds(reloadTime);
				this.LogMessage("Chartboost: ReloadRewardedVideo");

				Chartboost.cacheRewardedVideo(CBLocation.Default);
			}
		}

		/// <summary>
		/// Nothing is done on pause or resume.
		/// </summary>
		public void OnApplicationPause(bool pauseStatus)
		{

		}
	}
}
