/*
 * Shows offer popups for game locations. After the tag config and native bridge are ready, it
 * builds the offer provider and the ad providers. Entering a location takes that location's offer
 * queue, pauses time and shows the first offer that can be shown. Popup actions come from
 * ActionsFactory and report through Processed; NextPopup then opens a confirm popup, finishes the
 * offer, or moves to the next queued offer. A time-limited offer is kept as the current time
 * offer, saved as JSON and reopened from the tray timer icon. Sessions, touches and purchases are
 * recorded in a Database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Offers
{
    public class OffersManager : BaseGenericSingleton<OffersManager>
    {
        /// <summary>
        /// Persistence key under which the current time offer is saved as JSON; an empty string
        /// means there is none.
        /// </summary>
        private const string TIME_OFFER_KEY = "TimeOffer";

        [SerializeField]
        protected AnimatedPopup popupTemplate;

        [SerializeField]
        protected TimerView timerIcon;

        [SerializeField]
        protected GameObject waitIcon;

        /// <summary>
        /// Actions of the popup now on screen; DestroyOffer unsubscribes and disposes each one and
        /// then clears the list.
        /// </summary>
        private List<OfferPopupAction> actions;
        private ActionsFactory actionsFactory;
        private Dictionary<string, IAdProvider> adProviders;
        private ApplicationManager applicationManager;
        // ASSETS
        private AssetsBundlesManager assetManager;

        /// <summary>
        /// Non-null while a confirm popup is the current step. It blocks entering a new location,
        /// and it makes the next Processed event finish the offer.
        /// </summary>
        private OfferUIData currentConfirmUI;
        /// <summary>
        /// Location of the running queue, or Tray for a time offer opened from the icon; it is
        /// passed to the provider when a display is reported.
        /// </summary>
        private ScenarioLocation currentLocation;
        private OfferItem currentOffer;
        /// <summary>
        /// Non-null while a location's offers are being shown, until the queue runs out or an offer
        /// succeeds. It blocks starting another location and opening the tray offer.
        /// </summary>
        private Queue<OfferItem> currentOffersQueue;
        /// <summary>
        /// The time-limited offer that can be reopened from the tray; it is saved whenever it
        /// changes.
        /// </summary>
        private TimeOffer currentTimeOffer;
        private Database database;
        /// <summary>
        /// Balance read when an offer is shown; it is passed to the provider together with the
        /// display result.
        /// </summary>
        private long gameBalance;
        private OffersProvider provider;
        private ScenesManager scenesManager;
        /// <summary>
        /// The running UpdateTimer routine for a shown time offer; DestroyOffer stops it.
        /// </summary>
        private Coroutine timerCoroutine;

        // every spin add count
        private int spinCount;
        /// <summary>
        /// Number of EverySpin calls between two attempts to enter the EverySpin location, read
        /// from the tag config.
        /// </summary>
        private int everySpinAdCount;

        /// <summary>
        /// Creates the database, factory and action list, and subscribes to session and purchase
        /// events.
        /// </summary>
        protected override void UniqueAwake()
        {
            database = new Database();
            actionsFactory = new ActionsFactory();
            actions = new List<OfferPopupAction>();
            Subscribe();
        }

        // Properties

        public List<string> AssetBundles { get; set; }

        public bool Initialized { get; private set; }

        /// <summary>
        /// Forwards pause and resume to every ad provider. Before Start has built the providers the
        /// map is null, and nothing happens.
        /// </summary>
        protected void OnApplicationPause(bool pauseStatus)
        {
            if (adProviders != null)
            {
                foreach (var pair in adProviders)
                {
                    pair.Value.OnApplicationPause(pauseStatus);
                }
            }
        }

        private void SubscribeOnScenesManager()
        {
            scenesManager = ScenesManager.Instance;
            scenesManager.LevelStartLoading += ScenesManager_LevelStartLoading;
            scenesManager.LevelLoaded += ScenesManager_LevelLoaded;
        }

        private void SubscribeOnTimerIcon()
        {
            timerIcon.ButtonClick += TimerIcon_ButtonClick;
            timerIcon.TimerFinished += TimerIcon_TimerFinished;
        }

        /// <summary>
        /// Coroutine start: it waits frame by frame until the tag config and native bridge report
        /// ready, then builds the providers. Only after that does it set Initialized, which gates
        /// EnterToOfferLocation.
        /// </summary>
        protected IEnumerator Start()
        {
            SubscribeOnScenesManager();
            SubscribeOnTimerIcon();

            // ASSETS MANAGMENT
            var resourcesManager = BaseGenericSingleton<ResourcesManager>.Instance;
            assetManager = resourcesManager.assetsBundlesManager;

            while (!resourcesManager.IsTagConfigReady || !SlibBridge.IsComponentReady())
            {
                yield return null;
            }

            everySpinAdCount = resourcesManager.GetObjectByTag<int>("EverySpinAd");

            CreateOffersProvider(resourcesManager);
            CreateAdProviders(resourcesManager);

            Initialized = true;
            AssetBundles = CreateAssetBundles();

            // Loading the saved time offer after the providers exist lets it show the timer icon
            // at once if time is still left.
            LoadCurrentTimeOffer();

            CheckTapJoyInitialReward();
        }

        private void CreateOffersProvider(ITagConfigProvider tagConfigProvider)
        {
            var configProvider = new OffersConfigurationProvider(tagConfigProvider);
            var locale = SlibBridge.Instance.GetLocale();
            provider = new OffersProvider(configProvider, database, locale);
        }

        /// <summary>
        /// Enters the EverySpin location only on every N-th call. With EverySpinAd = 3, calls one
        /// and two only count, and call three resets the counter and enters. A setting of 0 or 1
        /// enters on every call.
        /// </summary>
        public void EnterToEverySpinLocation()
        {
            var loc = ScenarioLocation.EverySpin;

            // count logic
            spinCount++;
            if (spinCount >= everySpinAdCount)
            {
                spinCount = 0;
                EnterToOfferLocation(loc);
            }
        }

        /// <summary>
        /// Ignored until initialization, and while another queue or confirm popup is active. The
        /// coins context is stored for rewarded video actions before any offer is built.
        /// StartOffersShowing pauses time before the first offer is chosen.
        /// </summary>
        public void EnterToOfferLocation(ScenarioLocation location, long coinsContext = 0)
        {
            try
            {
                if (Initialized
                    && currentOffersQueue == null
                    && currentConfirmUI == null)
                {
                    actionsFactory.SetCoinsContext(coinsContext);
                    var scenario = provider.GetLocationScenario(location);
                    // An empty scenario leaves all state untouched, so nothing is paused.
                    if (scenario.OffersQueue.Count > 0)
                    {
                        currentLocation = location;
                        currentOffersQueue = scenario.OffersQueue;

                        if (currentOffersQueue.Count > 0
                            && timerIcon.IsShown)
                        {
                            timerIcon.Hide();
                        }

                        StartOffersShowing();

                        SelectNextOffer();
                    }
                }
            }
            catch (Exception e)
            {
                string message = string.Format("Error on EnterToOfferLocation Location: {0} Error: {1}", location, e.Message);
                DebugPanel.Print(message, DebugPanelGroup.Offers);

                Analytic.SendEvent(message);
                Logger.LogError(message, "OFFERS_MANAGER");

                // After any failure it still walks the queue. With no queue, that ends the
                // showing, restores the time scale and may show the timer icon.
                SelectNextOffer();
            }
        }

        public void RegisterTouch(int touch)
        {
            if (database != null)
            {
                database.RecordTouch(touch);
            }
        }

        /// <summary>
        /// The confirm state is set before loading, so the Processed event from the popup's close
        /// button goes to ProcessSuccessfulOffer and not to the next queued offer. The reward
        /// reaches the label through the factory.
        /// </summary>
        public void ShowConfirmPopup(OfferUIData offerUI, long reward)
        {
            currentConfirmUI = offerUI;
            actionsFactory.SetReward(reward);
            StartCoroutine(ShowOfferUI(offerUI));
        }

        /// <summary>
        /// Each action result is handled in a coroutine because tearing down the popup waits for
        /// its hide animation.
        /// </summary>
        private void Action_Processed(object sender, OfferActionEventArgs e)
        {
            StartCoroutine(NextPopup(e));
        }

        private void ApplicationManager_SessionEnd()
        {
            database.RecordEndSession();
        }

        private void ApplicationManager_SessionStart()
        {
            database.RecordStartSession(applicationManager.Day, applicationManager.LaunchNumber);
        }

        private void PaymentManager_PurchaseError(object sender, PurchaseErrorArgs e)
        {
            database.RecordPurchase(e.ProductId, 0);
        }

        private void PaymentManager_PurchaseSucceeded(object sender, PurchaseArgs e)
        {
            database.RecordPurchase(e.ProductId, 1);
        }

        private void ScenesManager_LevelLoaded()
        {
            TryToShowTimerIcon();
        }

        private void ScenesManager_LevelStartLoading()
        {
            timerIcon.Hide();
        }

        /// <summary>
        /// Opens the stored time offer from the tray only when no location queue is running and the
        /// offer is still valid.
        /// </summary>
        private void TimerIcon_ButtonClick()
        {
            if (currentOffersQueue == null && HasValidTimeOffer())
            {
                currentLocation = ScenarioLocation.Tray;
                StartCoroutine(ShowTimeOffer(currentTimeOffer));
            }
        }

        /// <summary>
        /// When the tray timer ends, the offer is dropped and the saved value is overwritten with
        /// an empty string.
        /// </summary>
        private void TimerIcon_TimerFinished()
        {
            currentTimeOffer = null;
            SaveCurrentTimeOffer();
        }

        private void AddAction(OfferPopupAction action)
        {
            if (action != null)
            {
                action.Processed += Action_Processed;
                actions.Add(action);
            }
        }

        /// <summary>
        /// Interstitials are never shown to a player with any recorded purchase.
        /// </summary>
        private bool CanShowInterstitial(IAdProvider adProvider)
        {
            if (PaymentManager.Instance.PurchaseCount > 0)
            {
                return false;
            }

            return adProvider.CanShowInterstitial();
        }

        /// <summary>
        /// Unknown ad types return false, so an offer with such a type finds no provider.
        /// </summary>
        private bool CanShowAd(AdData data, IAdProvider adProvider)
        {
            switch (data.adType)
            {
                case "Interstitial":
                    return CanShowInterstitial(adProvider);
                case "RewardedVideo":
                    return adProvider.CanShowRewardedVideo();
                case "OfferWall":
                    return adProvider.CanShowOfferWall();
            }

            return false;
        }

        /// <summary>
        /// Decides whether a dequeued offer can be shown. An offer without data is skipped. A time
        /// offer is skipped while a different time offer is still valid in the tray. The offer's
        /// asset bundles, including the confirm popup's, must already be preloaded. Monetization
        /// offers need payments initialized; video offers need synced data, or, for ad offers, a
        /// provider that can show the ad now. Any other category returns false.
        /// </summary>
        private bool CanShowOffer(OfferItem offer)
        {
            if (offer.Data == null)
            {
                DebugPanel.Print(string.Format("Offer {0} data == null", currentOffer.Id), DebugPanelGroup.Offers);
                return false;
            }

            var result = false;

            if (IsValidTimeOffer(offer) && HasValidTimeOffer() && currentTimeOffer.Offer.Id != offer.Id)
            {
                DebugPanel.Print(string.Format("Offer {0} skip time offer", currentOffer.Id), DebugPanelGroup.Offers);
            }
            else
            {
                if (IsOfferAssetBundlePreloaded(offer.UIData))
                {
                    switch (offer.CategoryType)
                    {
                        case OfferCategory.MONETIZATION:
                            result = PaymentManager.Instance.IsInitialized;
                            if (!result)
                            {
                                DebugPanel.Print(string.Format("Offer {0} Payment Isn't initialized", currentOffer.Id), DebugPanelGroup.Offers);
                            }
                            break;
                        case OfferCategory.VIDEO_CONTENT:
                            var adData = offer.AdData;
                            if (adData == null)
                            {
                                result = SlibBridge.Instance.IsSyncDataReady();
                                if (!result)
                                {
                                    DebugPanel.Print(string.Format("Offer {0} SyncData don't ready", currentOffer.Id), DebugPanelGroup.Offers);
                                }
                            }
                            else
                            {
                                result = GetAdProvider(adData) != null;
                                if (!result)
                                {
                                    DebugPanel.Print(string.Format("Offer {0} ad don't ready", currentOffer.Id), DebugPanelGroup.Offers);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    DebugPanel.Print(string.Format("Offer {0} asset bundle isn't preloaded", currentOffer.Id), DebugPanelGroup.Offers);
                }
            }

            return result;
        }

        private void CheckCurrentTimeOfferClosing(OfferActionEventArgs e)
        {
            // The stored time offer ends when this display converted, when it has no tray support,
            // or when its time is up; otherwise it stays for the tray icon.
            if (currentTimeOffer != null
                && currentOffer == currentTimeOffer.Offer)
            {
                if ((e.UserAction == 1 && e.Converted == 1)
                    || !currentTimeOffer.TimerData.supportTray || currentTimeOffer.TimeLeft == 0)
                {
                    currentTimeOffer = null;
                    SaveCurrentTimeOffer();
                }
            }
        }

        /// <summary>
        /// Actions look up their UI inside the instantiated view, including inactive children. With
        /// no prefab they get null elements, as ad actions do. One action is created per action
        /// data entry, and AddAction skips null results.
        /// </summary>
        private void CreateActions(GameObject view, OfferUIData offerUI)
        {
            UIElement[] elements = null;
            if (view != null)
            {
                elements = view.GetComponentsInChildren<UIElement>(true);
            }

            foreach (var actionData in offerUI.actionsData)
            {
                AddAction(actionsFactory.GetAction(actionData, elements));
            }
        }

        /// <summary>
        /// Unsupported providers are left out of the map, so later lookups by their key fail.
        /// </summary>
        private void TryAddProvider(string key, IAdProvider adProvider)
        {
            if (adProvider.IsSupported)
            {
                adProviders[key] = adProvider;
            }
        }

        private void CreateAdProviders(ITagConfigProvider tagConfigProvider)
        {
            // One AdTimer, built from the minimum interstitial interval, is shared by the three
            // wrapped providers; TapJoy is added without the wrapper.
            var interstitialInterval = tagConfigProvider.GetObjectByTag<float>("MinInterstitialIntervalMinutes");
            var timer = new AdTimer(interstitialInterval);
            adProviders = new Dictionary<string, IAdProvider>();

            TryAddProvider("AppLovin", new AdProviderWithTimeFilter(new ApplovinManager(), timer));
            TryAddProvider("Chartboost", new AdProviderWithTimeFilter(new ChartboostManager(), timer));
            TryAddProvider("Vungle", new AdProviderWithTimeFilter(new VungleManager(), timer));
            TryAddProvider("TapJoy", new TapJoyManager(this));

            // A provider that throws during Initialize is logged and stays in the map.
            foreach (var pair in adProviders)
            {
                try
                {
                    pair.Value.Initialize();
                }
                catch (Exception e)
                {
                    Logger.LogErrorFormat("Failed to initialize ad Provider {0} error {1}", "AD_PLUGINS", pair.Key, e.Message);
                }
            }
        }

        /// <summary>
        /// Shows a confirm popup for TapJoy's initial reward: at once if TapJoy is initialized, or
        /// else on its Initialized event.
        /// </summary>
        private void CheckTapJoyInitialReward()
        {
            IAdProvider adProvider;
            if (adProviders.TryGetValue("TapJoy", out adProvider))
            {
                // The cast holds because only a TapJoyManager is ever stored under the TapJoy key.
                var tapJoy = (TapJoyManager)adProvider;
                if (tapJoy.IsInitialized)
                {
                    ShowTapJoyReward(tapJoy);
                }
                else
                {
                    tapJoy.Initialized += TapJoyOnInitialized;
                }
            }
        }

        private void TapJoyOnInitialized(object sender, EventArgs eventArgs)
        {
            ShowTapJoyReward(sender as TapJoyManager);
        }

        private void ShowTapJoyReward(TapJoyManager tapJoy)
        {
            var initialReward = tapJoy.InitialReward;
            if (initialReward > 0)
            {
                // Only the first TapJoy offer that has a confirm popup is used.
                foreach (var offer in provider.GetAdOffers("TapJoy"))
                {
                    var offerUI = offer.ui_data;
                    if (offerUI != null && offerUI.confirmPopup != null)
                    {
                        ShowConfirmPopup(offerUI.confirmPopup, initialReward);
                        break;
                    }
                }
            }
        }

        // ASSETS MANAGMENT
        private List<string> CreateAssetBundles()
        {
            var manager = BaseGenericSingleton<ResourcesManager>.Instance.assetsBundlesManager;
            var prefabsData = provider.GetAssetBundlesConfig();
            var bundles = new List<string>(prefabsData.Count);
            foreach (var prefabData in prefabsData)
            {
                bundles.Add(manager.GetAssetBundleNameByUrl(prefabData.aseetBundleUrl,
                    prefabData.aseetBundleVersion));
            }

            return bundles;
        }

        /// <summary>
        /// Reuses the stored time offer when the ids match, so a reshown offer keeps its timer
        /// state while taking the fresh offer data.
        /// </summary>
        private TimeOffer CreateTimeOffer(OfferItem offer)
        {
            TimeOffer timeOffer;
            if (currentTimeOffer != null && currentTimeOffer.Id == offer.Id)
            {
                currentTimeOffer.Offer = offer;
                timeOffer = currentTimeOffer;
            }
            else
            {
                timeOffer = new TimeOffer(offer);
            }

            return timeOffer;
        }

        private void DeleteOffersQueue()
        {
            currentOffersQueue = null;
            currentConfirmUI = null;
            currentOffer = null;
        }

        /// <summary>
        /// Tears down the shown popup. Actions are unsubscribed and disposed, the view is hidden
        /// and destroyed, the bundles of the offer and of any confirm popup are unloaded, and the
        /// timer routine stops. It must finish before the shared template is reused.
        /// </summary>
        private IEnumerator DestroyOffer()
        {
            foreach (var action in actions)
            {
                action.Processed -= Action_Processed;
                action.Dispose();
            }

            actions.Clear();

            if (popupTemplate.view != null)
            {
                popupTemplate.Hide();

                // Waits each frame until the hide animation is done, so the view is not destroyed
                // in the middle of it.
                while (popupTemplate.IsShowing)
                {
                    yield return null;
                }

                Destroy(popupTemplate.view);

                // unload assetbundles for current offer
                // ASSETS MANAGMENT
                if (currentOffer != null && currentOffer.UIData != null && currentOffer.UIData.prefabData != null)
                {
                    assetManager.UnloadBundle(currentOffer.UIData.prefabData.aseetBundleUrl);
                }

                if (currentConfirmUI != null && currentConfirmUI.prefabData != null)
                {
                    assetManager.UnloadBundle(currentConfirmUI.prefabData.aseetBundleUrl);
                }
            }

            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
                timerCoroutine = null;
            }
        }

        /// <summary>
        /// Undoes StartOffersShowing: it hides the wait icon and restores normal time.
        /// </summary>
        private void FinishOffersShowing()
        {
            waitIcon.SetActive(false);
            Time.timeScale = 1;
        }

        /// <summary>
        /// Tries the offer's provider keys in listed order and returns the first registered
        /// provider that can show this ad type now, or null if none can.
        /// </summary>
        private IAdProvider GetAdProvider(AdData data)
        {
            foreach (var adProvider in data.adProviders)
            {
                IAdProvider provider;
                if (adProviders.TryGetValue(adProvider, out provider)
                    && CanShowAd(data, provider))
                {
                    return provider;
                }
            }

            return null;
        }

        /// <summary>
        /// A time offer counts only while time is left and it supports the tray; this check gates
        /// the icon, saving and tray clicks.
        /// </summary>
        private bool HasValidTimeOffer()
        {
            return currentTimeOffer != null && currentTimeOffer.TimeLeft > 0 && currentTimeOffer.IsSupportTray;
        }

        // ASSETS MANAGMENT
        private bool IsOfferAssetBundlePreloaded(OfferUIData uiData)
        {
            // With no UI or prefab data there is nothing to load, so the result is true. Otherwise
            // this bundle and, recursively, the confirm popup's bundle must not need preloading.
            var result = true;
            if (uiData != null && uiData.prefabData != null)
            {
                result = !assetManager.IsNeedToPreloadAssetBundle(uiData.prefabData.aseetBundleUrl);
                if (result)
                {
                    // check confirm popup
                    result = IsOfferAssetBundlePreloaded(uiData.confirmPopup);
                }
            }
            return result;
        }

        private bool IsValidTimeOffer(OfferItem offer)
        {
            return offer.Data.time > 0 && offer.UIData != null && offer.UIData.timerData.supportTray;
        }

        private void LoadCurrentTimeOffer()
        {
            // Restores the saved time offer. Unreadable JSON is ignored, and an expired offer is
            // not kept.
            var timeOfferJson = PersistenceManager.GetString(TIME_OFFER_KEY, string.Empty);
            if (!string.IsNullOrEmpty(timeOfferJson))
            {
                TimeOffer currentTimeOffer = null;
                try
                {
                    var serializer = new JSONDataSerializer();
                    currentTimeOffer = serializer.Deserialize<TimeOffer>(timeOfferJson);
                }
                catch
                {
                }

                if (currentTimeOffer != null && currentTimeOffer.TimeLeft > 0)
                {
                    this.currentTimeOffer = currentTimeOffer;

                    // The icon is shown only when no location queue is running.
                    if (currentOffersQueue == null)
                    {
                        TryToShowTimerIcon();
                    }
                }
            }
        }

        /// <summary>
        /// Handles an action's result. For a regular offer it reports the display, destroys the
        /// popup and updates the time offer. It then shows the confirm popup with the prize,
        /// finishes the offer, or, when the result is not successful, moves to the next queued
        /// offer. When a confirm popup is current, any result finishes the offer.
        /// </summary>
        private IEnumerator NextPopup(OfferActionEventArgs e)
        {
            if (currentConfirmUI == null)
            {
                OnOfferDisplay(e);

                yield return StartCoroutine(DestroyOffer());

                CheckCurrentTimeOfferClosing(e);

                if (e.Succesfull)
                {
                    if (currentOffer.HasConfirmPopup)
                    {
                        ShowConfirmPopup(currentOffer.ConfirmPopup, e.GetPrize());
                    }
                    else
                    {
                        yield return StartCoroutine(ProcessSuccessfulOffer());
                    }
                }
                else
                {
                    SelectNextOffer();
                }
            }
            else
            {
                yield return StartCoroutine(ProcessSuccessfulOffer());
            }
        }

        private void OnOfferDisplay(OfferActionEventArgs e)
        {
            if (currentOffer != null)
            {
                // The reported product is the action's own product, or the offer's only product
                // when it has exactly one; otherwise it is null.
                ProductInfo productInfo = null;
                if (e.Product != null)
                {
                    productInfo = e.Product;
                }
                else if (currentOffer.Products.Count == 1)
                {
                    productInfo = currentOffer.Products[0];
                }

                provider.OnOfferDisplay(currentOffer, currentLocation, productInfo, gameBalance, e.UserAction, e.Converted);
            }
        }

        /// <summary>
        /// Ends the current offer. The category is read before DeleteOffersQueue clears
        /// currentOffer. A monetization offer then enters the SuccessfulPurchase location, unless
        /// it was itself shown there. Showing ends only if that step did not start a new queue.
        /// </summary>
        private IEnumerator ProcessSuccessfulOffer()
        {
            var isMonetizationOffer = currentOffer != null && currentOffer.CategoryType == OfferCategory.MONETIZATION;

            yield return StartCoroutine(DestroyOffer());
            DeleteOffersQueue();

            if (isMonetizationOffer && currentLocation != ScenarioLocation.SuccessfulPurchase)
            {
                EnterToOfferLocation(ScenarioLocation.SuccessfulPurchase);
            }

            if (currentOffersQueue == null)
            {
                FinishOffersShowing();
                TryToShowTimerIcon();
            }
        }

        /// <summary>
        /// Writes the time offer as JSON when it is valid, or else an empty string that
        /// LoadCurrentTimeOffer treats as none, and saves at once.
        /// </summary>
        private void SaveCurrentTimeOffer()
        {
            var timeOfferJson = string.Empty;
            if (HasValidTimeOffer())
            {
                var serializer = new JSONDataSerializer();
                timeOfferJson = serializer.Serialize(currentTimeOffer);
            }

            PersistenceManager.SetString(TIME_OFFER_KEY, timeOfferJson);
            PersistenceManager.Save();
        }

        /// <summary>
        /// Dequeues offers until one passes CanShowOffer, then starts it; each skipped offer
        /// recurses to the next. An empty or missing queue ends the sequence: it clears state,
        /// restores time and may show the timer icon.
        /// </summary>
        private void SelectNextOffer()
        {
            // next popup
            if (currentOffersQueue != null && currentOffersQueue.Count > 0)
            {
                currentOffer = currentOffersQueue.Dequeue();
                if (CanShowOffer(currentOffer))
                {
                    SetOfferTiers(currentOffer);
                    StartOfferCoroutine(currentOffer);
                }
                else
                {
                    SelectNextOffer();
                }
            }
            else
            {
                DeleteOffersQueue();
                FinishOffersShowing();
                TryToShowTimerIcon();
            }
        }

        private void SetOfferTiers(OfferItem offer)
        {
            if (offer.CategoryType == OfferCategory.MONETIZATION)
            {
                provider.SetOfferTiers(offer);
            }
        }

        /// <summary>
        /// Instantiates the prefab under the shared popup template and copies the offer's animation
        /// and sound settings onto the template before Show.
        /// </summary>
        private GameObject SetupPopupTemplate(GameObject prefab, OfferUIData offerUI)
        {
            var view = NGUITools.AddChild(popupTemplate.gameObject, prefab);
            popupTemplate.view = view;

            popupTemplate.animatedComponent = view.GetComponent<Animation>();

            popupTemplate.hideAnimationName = offerUI.hideAnimationName;
            popupTemplate.showAnimationName = offerUI.showAnimationName;

            popupTemplate.soundKeyForHiding = offerUI.soundKeyForHiding;
            popupTemplate.soundKeyForShowing = offerUI.soundKeyForShowing;
            return view;
        }

        private void ShowActions()
        {
            foreach (var action in actions)
            {
                action.Show();
            }
        }

        /// <summary>
        /// Before the UI is built, monetization offers give their products to the factory and ad
        /// offers give the chosen provider, which can be null if none is ready.
        /// </summary>
        private IEnumerator ShowOffer(OfferItem offer)
        {
            gameBalance = GameLogicAdapter.GameBalance;
            var offerUI = offer.UIData;

            switch (offer.CategoryType)
            {
                case OfferCategory.MONETIZATION:
                    actionsFactory.SetProducts(offer.Products);
                    break;
                case OfferCategory.VIDEO_CONTENT:
                    var data = offer.AdData;
                    if (data != null)
                    {
                        actionsFactory.SetAdProvider(GetAdProvider(data));
                    }
                    break;
            }

            yield return StartCoroutine(ShowOfferUI(offerUI));
        }

        /// <summary>
        /// Checks the asset bundle, then loads the prefab from it asynchronously. On error it logs,
        /// stops all of this component's coroutines, including its callers, and moves to the next
        /// offer. UI without a prefab only creates actions.
        /// </summary>
        private IEnumerator ShowOfferUI(OfferUIData offerUI)
        {
            var prefabData = offerUI.prefabData;
            if (prefabData != null)
            {
                var action = new CheckAssetBundleAction(prefabData.aseetBundleUrl, BaseGenericSingleton<ResourcesManager>.Instance);
                action.Execute();
                while (!action.Finished)
                {
                    yield return null;
                }

                if (string.IsNullOrEmpty(action.Error))
                {
                    // loading asset

                    var request = assetManager.LoadAssetFromAssetBundleAsync(prefabData.prefabName,
                        prefabData.aseetBundleUrl, typeof(GameObject));
                    yield return request;

                    ShowPopup((GameObject)request.asset, offerUI);
                }
                else
                {
                    string message = string.Format("Failed to load offer {0} with error {1}", prefabData.aseetBundleUrl, action.Error);
                    Analytic.SendEvent(message);
                    Logger.LogError(message, "OFFERS_PROVIDER");
                    StopAllCoroutines();
                    SelectNextOffer();
                }
            }
            else
            {
                ShowPopup(null, offerUI);
            }
        }

        private void ShowPopup(GameObject prefab, OfferUIData offerUI)
        {
            GameObject view = null;
            if (prefab != null)
            {
                view = SetupPopupTemplate(prefab, offerUI);
                popupTemplate.Show();
            }

            CreateActions(view, offerUI);
            ShowActions();
        }

        /// <summary>
        /// Shows a time offer, then starts its timer only the first time, saves it, and runs the
        /// countdown display.
        /// </summary>
        private IEnumerator ShowTimeOffer(TimeOffer timeOffer)
        {
            currentTimeOffer = timeOffer;
            currentOffer = timeOffer.Offer;
            yield return StartCoroutine(ShowOffer(timeOffer.Offer));

            if (!timeOffer.Started)
            {
                timeOffer.StartTimer();
            }

            SaveCurrentTimeOffer();

            timerCoroutine = StartCoroutine(UpdateTimer(timeOffer));
        }

        private void StartOfferCoroutine(OfferItem offer)
        {
            // Offers with a positive time go through ShowTimeOffer with a new or reused TimeOffer;
            // all others are shown plainly.
            if (offer.Data.time > 0)
            {
                StartCoroutine(ShowTimeOffer(CreateTimeOffer(offer)));
            }
            else
            {
                StartCoroutine(ShowOffer(offer));
            }
        }

        private void StartOffersShowing()
        {
            waitIcon.SetActive(true);
            // A time scale of 0 pauses time-scaled gameplay while offers are shown;
            // FinishOffersShowing sets it back to 1.
            Time.timeScale = 0;
        }

        private void Subscribe()
        {
            applicationManager = ApplicationManager.Instance;
            applicationManager.SessionStart += ApplicationManager_SessionStart;
            applicationManager.SessionEnd += ApplicationManager_SessionEnd;

            var paymentManager = PaymentManager.Instance;
            paymentManager.PurchaseSucceeded += PaymentManager_PurchaseSucceeded;
            paymentManager.PurchaseError += PaymentManager_PurchaseError;
        }

        private void TimeOut()
        {
            foreach (var action in actions)
            {
                action.TimeOut();
            }
        }

        /// <summary>
        /// The icon appears only for a valid time offer, and only in the lobby or a game scene.
        /// </summary>
        private void TryToShowTimerIcon()
        {
            if (HasValidTimeOffer())
            {
                if (scenesManager.IsLobby || scenesManager.IsGame)
                {
                    timerIcon.Show(currentTimeOffer);
                }
            }
        }

        /// <summary>
        /// Counts down in the first action's UI. It swaps the ordinary block for the clock block
        /// and updates the label only when the remaining time changes. When time reaches zero, it
        /// shows the time-up block and calls TimeOut on every action.
        /// </summary>
        private IEnumerator UpdateTimer(TimeOffer timeOffer)
        {
            if (actions.Count > 0)
            {
                var timerData = timeOffer.TimerData;
                var action = actions[0];

                var ordinalBlock = action.GetGameObjectById(timerData.ordinaryBlockId);
                var clockBlock = action.GetGameObjectById(timerData.clockBlockId);
                var clockBlockTimeIsUp = action.GetGameObjectById(timerData.clockBlockTimeIsUpId);
                var label = action.GetUIElementById(timerData.timeLabelId).GetComponentsInChildren<UILabel>(true)[0];
                if (ordinalBlock != null)
                {
                    ordinalBlock.SetActive(false);
                    clockBlock.SetActive(true);
                }

                // Starting at 0 forces the first nonzero value onto the label. If time is already
                // 0, the loop ends after one frame without writing anything.
                var lastTimeLeft = 0;
                int timeLeft;
                do
                {
                    timeLeft = timeOffer.TimeLeft;
                    if (timeLeft != lastTimeLeft)
                    {
                        lastTimeLeft = timeLeft;
                        label.text = timerData.fullFormat ? timeOffer.TimeLeftString(FormatUtility.TimeFormat.HMS) : timeOffer.TimeLeftString();
                    }

                    yield return null;
                } while (timeLeft > 0);

                if (clockBlockTimeIsUp != null)
                {
                    clockBlock.SetActive(false);
                    clockBlockTimeIsUp.SetActive(true);
                }

                TimeOut();
            }
        }
    }

    /// <summary>
    /// Data for one popup action; its name selects the action class in ActionsFactory.GetAction.
    /// </summary>
    public class ActionData
    {
        public Dictionary<string, object> context;
        public string name;
    }
}
