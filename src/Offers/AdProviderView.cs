/*
 * Drives a test screen for one ad provider chosen in the inspector. On Start it builds the
 * provider for the selected type, initializes it, binds each assigned button to the matching
 * provider call and shows the type name. Each frame, Update copies the provider's StateMassage to
 * the state label when it changes.
 */
using System;
using UnityEngine;

namespace Offers
{
    public class AdProviderView : MonoBehaviour
    {
        [SerializeField]
        protected ProviderType type;
        [SerializeField]
        protected UILabel typeLabel;
        [SerializeField]
        protected UILabel stateLabel;
        [SerializeField]
        protected UIButton canShowInterstitialButton;
        [SerializeField]
        protected UIButton canShowRewardedVideoButton;
        [SerializeField]
        protected UIButton showInterstitialButton;
        [SerializeField]
        protected UIButton showRewardedVideoButton;
        [SerializeField]
        protected UIButton canShowOfferWallButton;
        [SerializeField]
        protected UIButton showShowOfferWallButton;

        private IAdProvider provider;
        private string lastMessage;

        /// <summary>
        /// Maps the serialized type to a concrete provider; any value outside the four listed
        /// yields null.
        /// </summary>
        private IAdProvider CreateProvider()
        {
            switch (type)
            {
                case ProviderType.Vungle:
                    return new VungleManager();
                case ProviderType.Applovin:
                    return new ApplovinManager();
                case ProviderType.ChartBoost:
                    return new ChartboostManager();
                case ProviderType.TapJoy:
                    return new TapJoyManager(this);
                default:
                    return null;
            }
        }

        protected void Start()
        {
            // Starting from null means the first non-null state message is always shown by Update.
            lastMessage = null;

            provider = CreateProvider();
            // An initialization failure is logged and its message shown in the state label, and
            // the buttons are still bound afterwards.
            try
            {
                provider.Initialize();
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
                stateLabel.text = exc.Message;
            }

            // Each button is optional. EventDelegate.Set replaces any handlers already in its
            // onClick list.
            if (canShowInterstitialButton != null)
            {
                EventDelegate.Set(canShowInterstitialButton.onClick, () => provider.CanShowInterstitial());
            }

            if (canShowRewardedVideoButton != null)
            {
                EventDelegate.Set(canShowRewardedVideoButton.onClick, () => provider.CanShowRewardedVideo());
            }

            if (showInterstitialButton != null)
            {
                EventDelegate.Set(showInterstitialButton.onClick, () => provider.ShowInterstitial());
            }

            if (showRewardedVideoButton != null)
            {
                EventDelegate.Set(showRewardedVideoButton.onClick, () => provider.ShowRewardedVideo());
            }

            if (canShowOfferWallButton != null)
            {
                EventDelegate.Set(canShowOfferWallButton.onClick, () => provider.CanShowOfferWall());
            }

            if (showShowOfferWallButton != null)
            {
                EventDelegate.Set(showShowOfferWallButton.onClick, () => provider.ShowOfferWall());
            }

            // typeLabel and stateLabel are used without null checks, so both must be assigned.
            typeLabel.text = type.ToString();
        }

        protected void Update()
        {
            // Comparing with the last shown text avoids rewriting the label every frame when the
            // state is unchanged.
            if (provider.StateMassage != lastMessage)
            {
                lastMessage = provider.StateMassage;
                stateLabel.text = lastMessage;
            }
        }

        public enum ProviderType
        {
            Applovin,
            ChartBoost,
            Vungle,
            TapJoy,
        }
    }
}
