/*
 * Translates AppLovin event strings, received through onAppLovinEventReceived, into C# events for
 * interstitial and rewarded video close, load failure and successful caching. A CLICKED message
 * sets a shared click flag that the next close event reports as WasClick. Only Reset clears that
 * flag, so callers need to call Reset before each new ad to keep an earlier click from carrying
 * over.
 */
using System;
using UnityEngine;

namespace Offers
{
    public class ApplovinListener : MonoBehaviour
    {
        #region C# Delegetas

        public event EventHandler<AdClosedEventArgs> CloseInterstitital;
        public event EventHandler<AdClosedEventArgs> CloseRewardedVideo;
        public event EventHandler FailedToLoadInterstitital;
        public event EventHandler FailedToLoadRewardedVideo;
        public event EventHandler DidCacheInterstitial;
        public event EventHandler DidCacheRewardedVideo;

        #endregion

        #region Public Methods

        public void Reset()
        {
            click = false;
        }
        /// <summary>
        /// Unknown messages raise no event, but they are still logged after the switch, like every
        /// other message.
        /// </summary>
        public void onAppLovinEventReceived(string message)
        {
            switch (message)
            {
                case ("CLICKED"):
                    {
                        click = true;
                    } break;
                // Close events read the flag without clearing it: CLICKED then HIDDENINTER reports
                // WasClick true, and a later HIDDENREWARDED without Reset also reports true.
                case ("HIDDENINTER"):
                    {
                        OnCloseInterstitital(new AdClosedEventArgs()
                        {
                            WasClick = click
                        });
                    } break;
                case ("HIDDENREWARDED"):
                    {
                        OnCloseRewardedVideo(new AdClosedEventArgs()
                        {
                            WasClick = click
                        });
                    } break;
                // A declined rewarded video counts as a close with no click, whatever the flag
                // holds.
                case ("USERDECLINED"):
                    {
                        OnCloseRewardedVideo(new AdClosedEventArgs() { WasClick = false });
                    } break;
                case ("LOADINTERFAILED"):
                    {
                        OnFailedToLoadInterstitital();
                    } break;
                case ("LOADREWARDEDFAILED"):
                    {
                        OnFailedToLoadRewardedVideo();
                    } break;
                case ("LOADEDINTER"):
                    {
                        OnDidCacheInterstitial();
                    } break;
                case ("LOADEDREWARDED"):
                    {
                        OnDidCacheRewardedVideo();
                    } break;
            }
            // Logged under the AD_PLUGINS subsystem after any event handlers have run.
            Logger.LogFormat("Applovin: onAppLovinEventReceived {0}", Logger.LogSubsystem.AD_PLUGINS, message);
        }

        #endregion

        #region Events

        /// <summary>
        /// Each raiser checks for subscribers first, since invoking an event that has none throws.
        /// </summary>
        private void OnCloseInterstitital(AdClosedEventArgs e)
        {
            if (CloseInterstitital != null)
            {
                CloseInterstitital(this, e);
            }
        }

        private void OnCloseRewardedVideo(AdClosedEventArgs e)
        {
            if (CloseRewardedVideo != null)
            {
                CloseRewardedVideo(this, e);
            }
        }

        private void OnFailedToLoadInterstitital()
        {
            if (FailedToLoadInterstitital != null)
            {
                FailedToLoadInterstitital(this, EventArgs.Empty);
            }
        }

        private void OnDidCacheInterstitial()
        {
            if (DidCacheInterstitial != null)
            {
                DidCacheInterstitial(this, EventArgs.Empty);
            }
        }

        private void OnDidCacheRewardedVideo()
        {
            if (DidCacheRewardedVideo != null)
            {
                DidCacheRewardedVideo(this, EventArgs.Empty);
            }
        }

        private void OnFailedToLoadRewardedVideo()
        {
            if (FailedToLoadRewardedVideo != null)
            {
                FailedToLoadRewardedVideo(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Set only by a CLICKED message and cleared only by Reset.
        /// </summary>
        private bool click;

        #endregion
    }
}
