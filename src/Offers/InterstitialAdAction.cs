/*
 * Shows an interstitial ad that has no popup UI, and reports when the ad closes.
 */
namespace Offers
{
    public class InterstitialAdAction : AdAction
    {
        public InterstitialAdAction(IAdProvider provider)
            : base(null, null, provider)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            provider.CloseAd -= Provider_CloseInterstitial;
        }

        public override void Show()
        {
            // The handler is subscribed before showing so the close event is caught. The click
            // flag is converted once and used for both user action and conversion.
            provider.CloseAd += Provider_CloseInterstitial;
            provider.ShowInterstitial();
        }

        private void Provider_CloseInterstitial(object sender, AdClosedEventArgs e)
        {
            var isClick = FormatUtility.ToInt(e.WasClick);
            OnProcessed(new OfferActionEventArgs(null, isClick, isClick));
        }
    }
}
