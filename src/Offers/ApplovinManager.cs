/*
 * Drives the AppLovin SDK as an ad provider for interstitials and rewarded videos; offer walls are
 * not supported. Initialize creates a persistent listener object whose events feed the private
 * handlers, then starts the SDK and preloads one ad of each kind. Showing an ad blocks
 * quit-on-pause and pauses sound. The close handlers undo both, request the next ad and raise
 * CloseAd. Failed loads are retried by coroutines run on the listener component, and each status
 * step is logged and kept in StateMassage.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Offers
{
	public class ApplovinManager : IAdProvider
	{
		private const string LISTENER_NAME = "ApplovinListener";

		private ApplovinListener listener;

		public event EventHandler<AdClosedEventArgs> CloseAd;
		public event EventHandler<OfferWallClosedEventArgs> CloseOfferWall;

		public void Initialize()
		{
			// The listener object is created and named before its name is passed to the SDK.
			// CreateListener also sets this.listener, which the Show and reload paths use.
			this.CreateListener(ApplovinManager.LISTENER_NAME);

			AppLovin.SetUnityAdListener(ApplovinManager.LISTENER_NAME);

            Configuration conf = Configuration.Instance;
			// The SDK key is built by joining the three configured parts in order.
			AppLovin.SetSdkKey(conf.applovinSdkKey1 + conf.applovinSdkKey2 + conf.applovinSdkKey3);
			AppLovin.InitializeSdk();
			AppLovin.PreloadInterstitial();
			AppLovin.LoadRewardedInterstitial();
		}

		public bool IsSupported { get { return true; } }

        public string StateMassage { get; private set; }

		public void OnApplicationPause(bool pauseStatus)
		{
		}
	
		private void LogMessage(string message)
		{
			StateMassage = message;
			Logger.Log(message, "AD_PLUGINS");
		}

		public void ShowInterstitial()
		{
			// Quitting on pause stays off while the ad is up; the close handler turns it back on.
			ApplicationManager.CanQuitOnPause = false;
			AudioManager.PauseSound();
			this.listener.Reset();
			AppLovin.ShowInterstitial();

			this.LogMessage("Applovin: ShowInterstitial");
		}

		public void ShowRewardedVideo ()
		{
			ApplicationManager.CanQuitOnPause = false;
			AudioManager.PauseSound();
			this.listener.Reset();
			AppLovin.ShowRewardedInterstitial();

			this.LogMessage("Applovin: ShowRewardedVideo");
		}

		public bool CanShowInterstitial()
		{
			bool canShow = AppLovin.HasPreloadedInterstitial();

			this.LogMessage(String.Format("Applovin: CanShowInterstitial {0}", canShow));

			return canShow;
		}

		public bool CanShowRewardedVideo()
		{
			bool canShow = AppLovin.IsIncentInterstitialReady();

			this.LogMessage(String.Format("Applovin: CanShowRewardedVideo {0}", canShow));

			return canShow;
		}

		public bool CanShowOfferWall()
		{
			return false;
		}

		public void ShowOfferWall()
		{
		    throw new NotSupportedException();
		}
		
		/// <summary>
		/// Runs when the listener reports the interstitial closed. It restores quit-on-pause and
		/// sound, starts loading the next interstitial, then forwards the listener's event args
		/// unchanged to CloseAd subscribers.
		/// </summary>
		private void Listener_CloseInterstitital(object sender, AdClosedEventArgs e)
		{
			ApplicationManager.CanQuitOnPause = true;
			AudioManager.RestoreSound();
			this.LoadInterstitial();
			OnCloseAd(e);
		}

		private void Listener_CloseRewardedVideo(object sender, AdClosedEventArgs e)
		{
			ApplicationManager.CanQuitOnPause = true;
			AudioManager.RestoreSound();
			LoadRewardedVideo();
			OnCloseAd(e);
		}

		/// <summary>
		/// The retry runs as a coroutine on the listener component, since this class is not a
		/// MonoBehaviour.
		/// </summary>
		private void Listener_FailedToLoadInterstitital(object sender, EventArgs e)
		{
			this.LogMessage("Applovin: FailedToLoadInterstitital");
			listener.StartCoroutine(ReloadInterstitital());
		}
		
		private void Listener_FailedToLoadRewardedVideo(object sender, EventArgs e)
		{
			this.LogMessage("Applovin: FailedToLoadRewardedVideo");
			listener.StartCoroutine(ReloadRewardedVideo());
		}
		
		private void Listener_DidCacheInterstitial(object sender, EventArgs e)
		{
			this.LogMessage("Applovin: DidCacheInterstitial");
		}
		
		private void Listener_DidCacheRewardedVideo(object sender, EventArgs e)
		{
			this.LogMessage("Applovin: DidCacheRewardedVideo");
		}
		
		private void CreateListener(string name)
		{		
			GameObject go = new GameObject()
			{
				name = name,
			};
			
			// Kept across scene loads so callbacks still have a receiver after the scene changes.
			GameObject.DontDestroyOnLoad(go);
			this.listener = go.AddComponent<ApplovinListener>();
            this.listener.CloseInterstitital += Listener_CloseInterstitital;
            this.listener.CloseRewardedVideo += Listener_CloseRewardedVideo;
            this.listener.FailedToLoadInterstitital += Listener_FailedToLoadInterstitital;
            this.listener.FailedToLoadRewardedVideo += Listener_FailedToLoadRewardedVideo;
			this.listener.DidCacheInterstitial += Listener_DidCacheInterstitial;
			this.listener.DidCacheRewardedVideo += Listener_DidCacheRewardedVideo;
		}

		private void OnCloseAd(AdClosedEventArgs e)
		{
			// Copying the delegate first keeps the null check and the call on the same value.
			var handler = CloseAd;
			if (handler != null) handler(this, e);
		}

		private void LoadInterstitial()
		{
			LogMessage("Applovin: LoadInterstitial");
			AppLovin.PreloadInterstitial();
		}

		private void LoadRewardedVideo()
		{
			LogMessage("Applovin: RewardedVideo");
			AppLovin.LoadRewardedInterstitial();
		}
		
		/// <summary>
		/// Two paths. With no network it polls every frame until reachability changes, then loads
		/// at once; with network it waits a fixed 30 seconds before reloading.
		/// </summary>
		private IEnumerator ReloadInterstitital()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				while (Application.internetReachability == NetworkReachability.NotReachable)
				{
					yield return null;
				}
				
				this.LoadInterstitial();
			}
			else
			{
				yield return new WaitForSeconds(30f);
				this.LoadInterstitial();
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
				
				this.LoadRewardedVideo();
			}
			else
			{
				// Rewarded reloads wait 60 seconds, twice the interstitial delay.
				yield return new WaitForSeconds(60f);
				this.LoadRewardedVideo();
			}
		}
	}
}
