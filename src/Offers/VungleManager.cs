/*
 * Adapts the Vungle ad SDK to IAdProvider for interstitials and rewarded videos; offer walls are
 * not supported. Initialize must run before any ad is shown: it starts the SDK with the configured
 * id, subscribes to its events and builds both option sets. Showing an ad pauses sound, records
 * its kind in lastAdType and blocks quitting on pause. The SDK's finish event then picks the close
 * handler from lastAdType, which restores sound and raises CloseAd before quitting is allowed
 * again.
 */
using System;
using System.Collections.Generic;

namespace Offers {
	public class VungleManager : IAdProvider {

		private enum AdTypes {
			Interstitial = 0,
			RewardedVideo = 1,
		}

		/// <summary>
		/// A second Show before the finish event overwrites this, so that finish is attributed to
		/// the later ad.
		/// </summary>
		private AdTypes lastAdType;
		private Dictionary<string, object> optionsInterstitial;
		private Dictionary<string, object> optionsRewardedVideo;

		public VungleManager() {
		}

		public event EventHandler<AdClosedEventArgs> CloseAd;
		public event EventHandler<OfferWallClosedEventArgs> CloseOfferWall;

		public bool IsSupported {
			// Supported only when a non-empty Vungle id is configured; Initialize passes the same
			// value to the SDK.
			get { return !string.IsNullOrEmpty(Configuration.Instance.vungleId); }
		}

		public string StateMassage {
			get;
			private set;
		}

		public void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				Vungle.onPause();
			} else {
				Vungle.onResume();
			}
		}

		public bool CanShowInterstitial() {
			// Both availability checks make the same SDK call, with no distinction by ad kind.
			bool available = Vungle.isAdvertAvailable();
			LogMessage(string.Format("Vungle: CanShowInterstitial {0}", available));
			return available;
		}

		public bool CanShowRewardedVideo() {
			bool available = Vungle.isAdvertAvailable();
			LogMessage(string.Format("Vungle: CanShowRewardedVideo {0}", available));
			return available;
		}

		public void Initialize() {
			string appId = Configuration.Instance.vungleId;
			Vungle.init(appId, appId, appId);
			Vungle.setLogEnable(true);
			Vungle.onAdFinishedEvent += Vungle_OnAdFinishedEvent;
			Vungle.adPlayableEvent += Vungle_AdPlayableEvent;
			Vungle.onLogEvent += Vungle_OnLogEvent;
			optionsInterstitial = GetAdOptions(false);
			optionsRewardedVideo = GetAdOptions(true);
		}

		public void Vungle_AdPlayableEvent(bool playable) {
			LogMessage(string.Format("Vungle: AdPlayable {0}", playable));
		}

		public void ShowInterstitial() {
			AudioManager.PauseSound();
			Vungle.playAdWithOptions(optionsInterstitial);
			lastAdType = AdTypes.Interstitial;
			ApplicationManager.CanQuitOnPause = false;
			LogMessage("Vungle: ShowInterstitial");
		}

		public void ShowRewardedVideo() {
			AudioManager.PauseSound();
			Vungle.playAdWithOptions(optionsRewardedVideo);
			lastAdType = AdTypes.RewardedVideo;
			ApplicationManager.CanQuitOnPause = false;
			LogMessage("Vungle: ShowRewardedVideo");
		}

		public bool CanShowOfferWall() {
			return false;
		}

		public void ShowOfferWall() {
			throw new NotSupportedException();
		}

		protected void OnCloseInterstitial(AdClosedEventArgs e) {
			AudioManager.RestoreSound();
			LogMessage("Vungle: OnCloseInterstitial");
			var handler = CloseAd;
			if (handler != null) {
				handler(this, e);
			}
		}

		protected void OnCloseRewardedVideo(AdClosedEventArgs e) {
			AudioManager.RestoreSound();
			LogMessage("Vungle: OnCloseRewardedVideo");
			var handler = CloseAd;
			if (handler != null) {
				handler(this, e);
			}
		}

		private void Vungle_OnAdFinishedEvent(AdFinishedEventArgs e) {
			// WasClick copies whether the call-to-action was clicked; a lastAdType outside the
			// enum throws before CanQuitOnPause is restored.
			var args = new AdClosedEventArgs { WasClick = e.WasCallToActionClicked };
			switch (lastAdType) {
				case AdTypes.Interstitial:
					OnCloseInterstitial(args);
					break;
				case AdTypes.RewardedVideo:
					OnCloseRewardedVideo(args);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			ApplicationManager.CanQuitOnPause = true;
		}

		private void Vungle_OnLogEvent(string mesage) {
			LogMessage(string.Format("Vungle: LogEvent {0}", mesage));
		}

		private Dictionary<string, object> GetAdOptions(bool rewarded) {
			var options = new Dictionary<string, object>();
			// The incentivized flag is the only difference between the rewarded and interstitial
			// option sets; both are portrait.
			options["incentivized"] = rewarded;
			options["orientation"] = VungleAdOrientation.Portrait;
			return options;
		}

		private void LogMessage(string message) {
			StateMassage = message;
			Logger.Log(message, "AD_PLUGINS");
		}
	}
}
