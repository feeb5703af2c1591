/*
 * Drives the Tapjoy SDK as a provider for a single offer-wall placement; interstitials and
 * rewarded videos are not supported. InitializeAction connects to Tapjoy, and
 * InitializeAction_Finish then stores any currency collected during connect as InitialReward,
 * raises Initialized and requests the placement's content. OfferWallAction shows that placement
 * and, once it is dismissed, collects newly earned currency, which OfferWallAction_Finish passes
 * out through CloseOfferWall. Both actions share TapJoyAction's flow: read the currency balance,
 * spend all of it and record the spent amount as Reward.
 */
using System;
using System.Collections;
using TapjoyUnity;
using UnityEngine;

namespace Offers
{
    public class TapJoyManager : IAdProvider
    {
        private const float RECONECT_DELAY = 60f;
        /// <summary>
        /// MonoBehaviour that hosts the connect coroutines, since this class is not one itself.
        /// </summary>
        private readonly MonoBehaviour contextBehaviour;
        /// <summary>
        /// Stays null until initialization finishes, so the offer wall can be shown only after
        /// that.
        /// </summary>
        private TJPlacement offerwallPlacement;

        public event EventHandler Initialized;
        public event EventHandler<AdClosedEventArgs> CloseAd;
        public event EventHandler<OfferWallClosedEventArgs> CloseOfferWall;

        public TapJoyManager(MonoBehaviour contextBehaviour)
        {
            this.contextBehaviour = contextBehaviour;
        }

        public int InitialReward { get; private set; }
        public bool IsInitialized { get; private set; }
        public bool IsSupported { get { return true; } }
        public string StateMassage { get; private set; }

        public bool CanShowInterstitial()
        {
            return false;
        }

        public bool CanShowRewardedVideo()
        {
            return false;
        }

        public bool CanShowOfferWall()
        {
            // False before initialization, while the placement is still null, and false until the
            // SDK reports its content ready.
            bool canShow = offerwallPlacement != null && offerwallPlacement.IsContentReady();
            this.LogMessage(String.Format("TapJoy: canShowOfferWall {0}", canShow));
            return canShow;
        }

        public void Initialize()
        {
            this.LogMessage("TapJoy: Initialize");

            // A new action is created on each call; its Finish handler removes itself when it
            // runs.
            var action = new InitializeAction(this.contextBehaviour, this);
            action.Finish += this.InitializeAction_Finish;
            action.Execute();
        }

        public void OnApplicationPause(bool pauseStatus)
        {

        }

        public void ShowInterstitial()
        {
            throw new NotSupportedException();
        }

        public void ShowRewardedVideo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Callers should check CanShowOfferWall first: the action is given the placement as it is
        /// now, which is null before initialization.
        /// </summary>
        public void ShowOfferWall()
        {
            this.LogMessage("TapJoy: ShowOfferWall");

			var action = new OfferWallAction(this, offerwallPlacement);
			action.Finish += this.OfferWallAction_Finish;
			action.Execute();
        }

        private void InitializeAction_Finish(object sender, EventArgs e)
        {
            this.LogMessage("TapJoy: InitializeAction_Finish");

            var action = (TapJoyAction)sender;
            action.Finish -= this.InitializeAction_Finish;

            // Reward is whatever balance the action spent during connect, or 0 when the balance
            // was empty or a balance or spend request failed.
            this.InitialReward = action.Reward;
            this.IsInitialized = true;
            this.OnInitialized();

            // Content is requested only once initialization is done; a request failure is logged
            // but not retried here.
            this.PreloadAd();
        }

        private void OfferWallAction_Finish(object sender, EventArgs e)
        {
            this.LogMessage("TapJoy: OfferWallAction_Finish");

            var action = (TapJoyAction)sender;
            action.Finish -= this.OfferWallAction_Finish;

            // RewardCoins carries the balance spent after the wall closed; for example, a balance
            // of 40 is spent and reported as RewardCoins 40.
            this.OnCloseOfferWall(new OfferWallClosedEventArgs() { RewardCoins = action.Reward });
        }

        private void PreloadAd()
        {
            this.LogMessage("TapJoy: PreloadAd");
			
			// The failure handler is attached to a static SDK event, so it hears failures from any
			// placement.
			TJPlacement.OnRequestFailure += this.HandlePlacementRequestFailure;
			// The placement is created and its content requested here; CanShowOfferWall turns true
			// once that content is ready.
			this.offerwallPlacement = TJPlacement.CreatePlacement("GetCoins");
			this.offerwallPlacement.RequestContent();
		}
		
		private void HandlePlacementRequestFailure(TJPlacement placement, string error)
		{
			this.LogMessage("TapJoy: HandlePlacementRequestFailure" + error);
        }

        protected void LogMessage(string message)
        {
            // StateMassage holds the latest message from this manager or any of its actions.
            this.StateMassage = message;
            Logger.Log(message, "TAP_JOY");
        }

        private void OnInitialized()
        {
            var handler = this.Initialized;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void OnCloseOfferWall(OfferWallClosedEventArgs e)
        {
            var handler = CloseOfferWall;
            if (handler != null) handler(this, e);
        }

        protected void OnCloseAd(AdClosedEventArgs e)
        {
            var handler = CloseAd;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Connects to Tapjoy if needed and then collects the currency balance through the shared
        /// TapJoyAction steps.
        /// </summary>
        class InitializeAction : TapJoyAction
        {
            private readonly MonoBehaviour contextBehaviour;

            public InitializeAction(MonoBehaviour contextBehaviour, TapJoyManager manager) : base(manager)
            {
                this.contextBehaviour = contextBehaviour;
            }

            protected override string Name { get { return "InitializeAction"; } }

            public override void Execute()
            {
                // Subscribing before connecting means the connect and currency callbacks have
                // handlers when they arrive.
                base.Execute();

                if (Tapjoy.IsConnected)
                {
                    this.LogMessage("TapJoy: IsConnected");
                    this.GetReward();
                }
                else
                {
                    this.LogMessage("TapJoy: StartCoroutine(Connect)");
                    // A delay of 0 means the first attempt waits only for the network, not for a
                    // timer.
                    this.contextBehaviour.StartCoroutine(Connect(0f));
                }
            }

            protected override void Subscribe()
            {
                base.Subscribe();

                Tapjoy.OnConnectSuccess += this.Tapjoy_OnConnectSuccess;
                Tapjoy.OnConnectFailure += this.Tapjoy_OnConnectFailure;
            }

            protected override void Unsubscribe()
            {
                base.Unsubscribe();

                Tapjoy.OnConnectSuccess -= this.Tapjoy_OnConnectSuccess;
                Tapjoy.OnConnectFailure -= this.Tapjoy_OnConnectFailure;
            }

            /// <summary>
            /// With no network it polls each frame until reachability changes, then connects with
            /// no extra delay. With network it first waits delaySeconds when positive, e.g. 60
            /// after a failure, then calls Tapjoy.Connect.
            /// </summary>
            private IEnumerator Connect(float delaySeconds)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    while (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        yield return null;
                    }
                }
                else if (delaySeconds > 0f)
                {
                    yield return new WaitForSeconds(delaySeconds);
                }

                Tapjoy.Connect();
            }

            private void Tapjoy_OnConnectFailure()
            {
                this.LogMessage("TapJoy: ConnectFailure");
                // A retry is scheduled only when still not connected, each after RECONECT_DELAY
                // seconds, and every further failure schedules another.
                if (!Tapjoy.IsConnected)
                {
                    this.contextBehaviour.StartCoroutine(this.Connect(RECONECT_DELAY));
                }
            }

            private void Tapjoy_OnConnectSuccess()
            {
                this.GetReward();
            }
        }

        /// <summary>
        /// Shared steps for an action. Execute subscribes to the static currency events, GetReward
        /// asks for the balance, and FinishAction unsubscribes, raises Finish and calls
        /// InvokeNextActions.
        /// </summary>
        abstract class TapJoyAction : ExecutingAction
        {
            private readonly TapJoyManager manager;
            public event EventHandler Finish;

            public int Reward { get; private set; }

            protected TapJoyAction(TapJoyManager manager)
            {
                this.manager = manager;
            }

            public override void Execute()
            {
                this.Subscribe();
            }

            protected void GetReward()
            {
                this.LogMessage("TapJoy: GetReward");
                Tapjoy.GetCurrencyBalance();
            }

            /// <summary>
            /// Handlers sit on static SDK events, so an action reacts to every currency response
            /// until FinishAction removes them.
            /// </summary>
            protected virtual void Unsubscribe()
            {
                Tapjoy.OnSpendCurrencyResponse -= this.HandleSpendCurrencyResponse;
                Tapjoy.OnSpendCurrencyResponseFailure -= this.HandleSpendCurrencyResponseFailure;
                Tapjoy.OnGetCurrencyBalanceResponse -= this.HandleGetCurrencyBalanceResponse;
                Tapjoy.OnGetCurrencyBalanceResponseFailure -= this.HandleGetCurrencyBalanceResponseFailure;
            }

            protected virtual void Subscribe()
            {
                Tapjoy.OnSpendCurrencyResponse += this.HandleSpendCurrencyResponse;
                Tapjoy.OnSpendCurrencyResponseFailure += this.HandleSpendCurrencyResponseFailure;
                Tapjoy.OnGetCurrencyBalanceResponse += this.HandleGetCurrencyBalanceResponse;
                Tapjoy.OnGetCurrencyBalanceResponseFailure += this.HandleGetCurrencyBalanceResponseFailure;
            }

            private void HandleGetCurrencyBalanceResponseFailure(string errormessage)
            {
                this.LogMessage("TapJoy: HandleGetCurrencyBalanceResponseFailure");
                this.Reward = 0;
                this.FinishAction();
            }

            /// <summary>
            /// A positive balance is spent in full and recorded as Reward, and finishing then waits
            /// for the spend response; e.g. balance 25 gives SpendCurrency(25) and Reward 25. A
            /// balance of 0 or less finishes at once with Reward unchanged.
            /// </summary>
            private void HandleGetCurrencyBalanceResponse(string currencyname, int balance)
            {
                this.LogMessage(String.Format("TapJoy: HandleGetCurrencyBalanceResponse currencyname - {0} balance - {1}", currencyname, balance));
                if (balance > 0)
                {
                    Tapjoy.SpendCurrency(balance);
                    this.Reward = balance;
                }
                else
                {
                    this.FinishAction();
                }
            }

            private void HandleSpendCurrencyResponseFailure(string errormessage)
            {
                this.LogMessage("TapJoy: HandleSpendCurrencyResponseFailure");
                // A failed spend clears Reward so the amount is not reported as earned.
                this.Reward = 0;
                this.FinishAction();
            }

            private void HandleSpendCurrencyResponse(string currencyname, int balance)
            {
                this.LogMessage(String.Format("TapJoy: HandleSpendCurrencyResponse currencyname - {0} balance - {1}", currencyname, balance));
                // The balance passed here is not read; Reward was already set when the spend was
                // requested.
                this.FinishAction();
            }

            protected void LogMessage(string message)
            {
                // Messages are prefixed with the action's Name directly, with no separator.
                manager.LogMessage(this.Name + message);
            }

            private void FinishAction()
            {
                // Unsubscribing first means no further SDK responses reach this action once Finish
                // subscribers run.
                this.Unsubscribe();
                this.OnFinish();
                this.InvokeNextActions();
            }

            private void OnFinish()
            {
                var handler = Finish;
                if (handler != null) handler(this, EventArgs.Empty);
            }

            protected abstract string Name { get; }
        }

        /// <summary>
        /// Shows the offer-wall placement and, after it is dismissed, collects any currency earned
        /// through the shared TapJoyAction steps.
        /// </summary>
        class OfferWallAction : TapJoyAction
        {
            private readonly TJPlacement offerwallPlacement;

            public OfferWallAction(TapJoyManager manager, TJPlacement offerwallPlacement) : base(manager)
            {
                this.offerwallPlacement = offerwallPlacement;
            }

            protected override string Name { get { return "OfferWallAction"; } }

            public override void Execute()
            {
                base.Execute();

                // base.Execute runs the overridden Subscribe, so placement and currency handlers
                // are attached before the content is shown.
                offerwallPlacement.ShowContent();
            }

            protected override void Unsubscribe()
            {
                base.Unsubscribe();

                TJPlacement.OnVideoStart -= this.HandleVideoStart;
                TJPlacement.OnVideoError -= this.HandleVideoError;
                TJPlacement.OnVideoComplete -= this.HandleVideoComplete;

                TJPlacement.OnContentShow -= this.HandlePlacementContentShow;
                TJPlacement.OnContentDismiss -= this.HandlePlacementContentDismiss;
            }

            protected override void Subscribe()
            {
                base.Subscribe();

                TJPlacement.OnVideoStart += this.HandleVideoStart;
                TJPlacement.OnVideoError += this.HandleVideoError;
                TJPlacement.OnVideoComplete += this.HandleVideoComplete;

                TJPlacement.OnContentShow += this.HandlePlacementContentShow;
                TJPlacement.OnContentDismiss += this.HandlePlacementContentDismiss;
            }

            /// <summary>
            /// Video complete and video error both restore quit-on-pause and sound, undoing
            /// HandleVideoStart.
            /// </summary>
            private void HandleVideoComplete(TJPlacement placement)
            {
                this.LogMessage("TapJoy: HandleVideoComplete");
                ApplicationManager.CanQuitOnPause = true;
                AudioManager.RestoreSound();
            }

            private void HandleVideoError(TJPlacement placement, string errormessage)
            {
                this.LogMessage("TapJoy: HandleVideoError");
                ApplicationManager.CanQuitOnPause = true;
                AudioManager.RestoreSound();
            }

            private void HandleVideoStart(TJPlacement placement)
            {
                this.LogMessage("TapJoy: HandleVideoStart");
                ApplicationManager.CanQuitOnPause = false;
                AudioManager.PauseSound();
            }

            private void HandlePlacementContentDismiss(TJPlacement placement)
            {
                this.LogMessage("TapJoy: HandlePlacementContentDismiss");
                // A fresh request is made only when the placement has no ready content left, so
                // CanShowOfferWall can turn true again later.
                if (!placement.IsContentReady())
                {
                    placement.RequestContent();
                }
                // Dismissal starts collecting the reward; the action finishes only once the
                // balance and spend responses arrive.
                this.GetReward();
            }

            private void HandlePlacementContentShow(TJPlacement placement)
            {
                this.LogMessage("TapJoy: HandlePlacementContentShow");
            }
        }
    }
}
