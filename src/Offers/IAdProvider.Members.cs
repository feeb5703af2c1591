namespace Offers
{
    public partial interface IAdProvider
    {
        /// <summary>
        /// Closing is reported through two events; offer walls have their own event and argument
        /// type.
        /// </summary>
        event System.EventHandler<AdClosedEventArgs> CloseAd;
        event System.EventHandler<OfferWallClosedEventArgs> CloseOfferWall;
        /// <summary>
        /// Признак поддержки рекламной платформы.
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// Сообщение для компоненты состояния.
        /// </summary>
        string StateMassage { get; }

        /// <summary>
        /// Признак доступности межстраничной рекламы.
        /// </summary>
        bool CanShowInterstitial();

        /// <summary>
        /// Признак доступности рекламы за вознаграждение.
        /// </summary>
        bool CanShowRewardedVideo();

        /// <summary>
        /// The offer-wall counterpart of CanShowInterstitial and CanShowRewardedVideo.
        /// </summary>
        bool CanShowOfferWall();

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Демонстрация межстраничной рекламы.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Демонстрация рекламы за вознаграждение.
        /// </summary>
        void ShowRewardedVideo();

        void ShowOfferWall();

        /// <summary>
        /// Takes Unity's pause flag, true on pausing and false on resuming.
        /// </summary>
        void OnApplicationPause(bool pauseStatus);
    }
}
