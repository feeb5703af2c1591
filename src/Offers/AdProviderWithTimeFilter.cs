/*
 * Wraps another ad provider and passes every call and event through to it. The only thing it adds
 * is a minimum-interval check on interstitials, kept in an AdTimer. CanShowInterstitial needs both
 * the timer and the inner provider to agree, and ShowInterstitial stamps the timer before
 * delegating.
 */
using System;

namespace Offers
{
	public class AdProviderWithTimeFilter : IAdProvider
	{
		private readonly IAdProvider adProvider;
		private readonly AdTimer interstitialTimer;

		public AdProviderWithTimeFilter(IAdProvider adProvider, AdTimer interstitialTimer)
		{
			this.interstitialTimer = interstitialTimer;
			this.adProvider = adProvider;
		}

		/// <summary>
		/// Subscriptions go straight onto the wrapped provider, so handlers see that provider as
		/// the sender, not this wrapper.
		/// </summary>
		public event EventHandler<AdClosedEventArgs> CloseAd
		{
			add { this.adProvider.CloseAd += value; }
			remove { this.adProvider.CloseAd -= value; }
		}

		public event EventHandler<OfferWallClosedEventArgs> CloseOfferWall
		{
			add { this.adProvider.CloseOfferWall += value; }
			remove { this.adProvider.CloseOfferWall -= value; }
		}

		public bool CanShowInterstitial()
		{
            return this.interstitialTimer.CanShowAd() && this.adProvider.CanShowInterstitial();
		}

		public bool CanShowRewardedVideo()
		{
            return this.adProvider.CanShowRewardedVideo();
		}

		public bool CanShowOfferWall()
		{
            return this.adProvider.CanShowOfferWall();
		}

		public void Initialize()
		{
            this.adProvider.Initialize();
		}

		public void ShowInterstitial()
		{
			// The time is recorded before the inner call, whether or not CanShowInterstitial was
			// checked first.
			this.interstitialTimer.ShowAd();
            this.adProvider.ShowInterstitial();
		}

		public void ShowRewardedVideo()
		{
            this.adProvider.ShowRewardedVideo();
		}

		public void ShowOfferWall()
		{
            this.adProvider.ShowOfferWall();
		}

        public void OnApplicationPause(bool pauseStatus)
        {
            this.adProvider.OnApplicationPause(pauseStatus);
        }

        public bool IsSupported { get { return this.adProvider.IsSupported; } }

        public string StateMassage { get { return this.adProvider.StateMassage; } }
	}
}
