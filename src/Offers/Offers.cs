/*
 * Plain data classes describing an offer popup. OfferUIData holds animation and sound keys plus an
 * optional timer, actions, prefab and a nested confirmation popup of its own type.
 */
namespace Offers
{
    public class TimerData
    {
        /// <summary>
        /// Defaults to true; DebugOffersProvider sets it false only for DoubleYourPurchase.
        /// </summary>
        public bool supportTray = true;
        public string timeLabelId = "Timer";
        public string ordinaryBlockId = "OrdinaryBlock";
        public string clockBlockId = "ClockBlock";
        public string clockBlockTimeIsUpId = "ClockBlockTimeIsUp";
        public string clockTextId = "ClockText";
        public bool fullFormat = false;
    }

    public class AdData
    {
        public string adType;
        public string[] adProviders;
    }

    public class OfferUIData
    {
        /// <summary>
        /// These string defaults apply unless an object initializer overrides them.
        /// </summary>
        public string hideAnimationName = "Hide Fall";
        public string showAnimationName = "Show Fall";
        public string soundKeyForHiding = "PopupHiding";
        public string soundKeyForShowing = "PopupShowing";

        public TimerData timerData;
        public ActionData[] actionsData;
        public OfferUIData confirmPopup;
        public PrefabData prefabData;
    }
}
