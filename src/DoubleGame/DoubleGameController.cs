/*
 * Runs a heads-or-tails doubling minigame. StartGame seeds a GameDoubler with the player's coins,
 * wires the four buttons and keeps them disabled through an intro animation. Each pick calls the
 * doubler's turn. A positive current win shows the chosen face, doubles the displayed multiplier
 * and re-enables the buttons. A loss shows the other face, plays loss effects, visits an offer
 * location and ends the game. Both exit buttons and a loss raise Finish with the doubler's coins
 * plus any coins given through AddCoins.
 */
using GameLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DoubleGame
{
    public class DoubleGameController : MonoBehaviour, IMinigame
    {
        #region Static Fields

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened
        /// controller, or is null after that controller is destroyed.
        /// </summary>
        public static DoubleGameController Instance { get; private set; }

        #endregion

        #region Constants

        /// <summary>
        /// Intro clip that Idle plays while the buttons are disabled.
        /// </summary>
        private const string IDLE_ANIMATION_NAME = "Intro";

        #endregion

        #region Events

        /// <summary>
        /// Raised through OnFinish by both exit buttons and at the end of a loss.
        /// </summary>
        public event EventHandler<MiniGameFinishEventArgs> Finish;

        #endregion

        #region Fields

        [SerializeField]
        protected UIButton backButton;

        [SerializeField]
        protected UILabel betLabel;
		
        [SerializeField]
        protected UIButton getCoinsButton;
		
        [SerializeField]
        protected UIButton headsButton;

        [SerializeField]
        protected ParticleSystem headsLostParticleSystem;

        [SerializeField]
        protected ParticleSystem headsSelection;

        [SerializeField]
        protected Transform krone;

        [SerializeField]
        protected UILabel labelMultiplier;

        [SerializeField]
        protected ParticleSystem lostParticleSystem;

        [SerializeField]
        protected UIButton tailsButton;

        [SerializeField]
        protected ParticleSystem tailsLostParticleSystem;

        [SerializeField]
        protected ParticleSystem tailsSelection;

        [SerializeField]
        protected UILabel winLabel;

        /// <summary>
        /// Set by AddCoins, which replaces rather than adds to the value; it is added to the payout
        /// in FinishMinigame.
        /// </summary>
        private long additionalCoins;
		
        /// <summary>
        /// Stake shown on the bet label; it is set once from the starting coins.
        /// </summary>
        private long currentBet;
		
        /// <summary>
        /// Displayed multiplier; it starts at 2 and doubles on each win: 2x, 4x, 8x.
        /// </summary>
        private int currentMultiplayer;
		
        private GameDoubler doubler;
		
        private GameFeeAsync feeDoubler;
		
        /// <summary>
        /// Starting coins, passed to the offers manager after a loss.
        /// </summary>
        private long startCoins;

        #endregion

        #region Public Methods

        public void StartGame(long coins, int betLevel)
        {
            this.startCoins = coins;
            // InitializeLogic must run before Initialize, because the label updates read the
            // doubler it creates.
            this.InitializeLogic(coins);
            this.Initialize();
            this.UpdateWinLabel();
            this.UpdateMultipleLabel();
            this.UpdateBetLabel();

            AudioManager.PlaySound(@"Doubler-intro");

            this.StartCoroutine(this.Idle());
        }

        #endregion

        #region Methods

        protected void Awake()
        {
            Instance = this;
        }
		
        protected void OnDestroy()
        {
            Instance = null;
        }

        public void AddCoins(long coins)
        {
            this.additionalCoins = coins;
        }
		
        private void EnableButtons(bool enable)
        {
            this.headsButton.isEnabled = enable;
            this.tailsButton.isEnabled = enable;
            this.getCoinsButton.isEnabled = enable;
            this.backButton.isEnabled = enable;
        }
		
        /// <summary>
        /// Stops the fee started under feeId and clears both selection effects. On a loss the
        /// buttons stay disabled, because LostAnimation ends the game.
        /// </summary>
        private void FinishAnimation(int feeId, bool isWin)
        {
            this.feeDoubler.stop(feeId);
            this.headsSelection.Clear();
            this.tailsSelection.Clear();
			
            if (isWin)
            {
                this.EnableButtons(true);
                this.currentMultiplayer *= 2;
                this.UpdateMultipleLabel();
            }
			
            this.UpdateWinLabel();
        }
		
        private void FinishMinigame()
        {
            // Payout is the doubler's current coins plus additionalCoins; for example, 400 and 50
            // give 450.
            this.OnFinish(new MiniGameFinishEventArgs { Coins = this.doubler.getCoins() + this.additionalCoins });
        }
		
        private Coin GetOtherSide(Coin coin)
        {
            switch (coin)
            {
                case Coin.Heads:
                    return Coin.Tails;
					
                case Coin.Tails:
                    return Coin.Heads;
					
                default:
                    throw new ArgumentOutOfRangeException("coin");
            }
        }
		
        private void Initialize()
        {
            GameObjectUtility.SetEventDelegate(this.tailsButton, this.OnTailsButtonClick);
            GameObjectUtility.SetEventDelegate(this.headsButton, this.OnHeadsButtonClick);
            GameObjectUtility.SetEventDelegate(this.backButton, this.OnBackButtonClick);
            GameObjectUtility.SetEventDelegate(this.getCoinsButton, this.OnGetCoinsButtonClick);
            // Reactivates the back button, which Turn hides for the rest of the game.
            this.backButton.gameObject.SetActive(true);
			
            this.UpdateWinLabel();
            this.UpdateMultipleLabel();
            this.UpdateBetLabel();
        }
		
        private void InitializeLogic(long coins)
        {
            var configFactory = new UnityConfigProviderFactory();
            var provider = configFactory.CreateProvider();
            this.doubler = new GameDoubler(provider);
            this.feeDoubler = new GameFeeAsync(this.doubler);
            this.doubler.setCoins(coins);
            // Starts a fee for the initial coins and stops it at once, using the same start/stop
            // pairing as the win and loss animations.
            this.feeDoubler.stop(this.feeDoubler.startCoins(coins));
            this.currentMultiplayer = 2;
            this.currentBet = coins;
        }

        private IEnumerator Loss(Coin coin)
        {
            AudioManager.PlaySound(@"Doubler-loose");

            int feeId = this.feeDoubler.startCoinsLoss();

            // Shows the face the player did not choose, so the coin reads as landing on the other
            // side.
            this.SetCoinRotation(this.GetOtherSide(coin));
            // Runs alongside the Lost clip without being awaited; it is LostAnimation, not Loss,
            // that ends the minigame.
            this.StartCoroutine(this.LostAnimation(coin));
            yield return this.StartCoroutine(this.PlayAnimation(this.GetComponent<Animation>(), "Lost"));
            this.FinishAnimation(feeId, false);
        }

        private IEnumerator LostAnimation(Coin coin)
        {
            // After 1.7 s the selection effects stop and the chosen side's lost effect plays.
            // After 3.5 s more the offer location opens, and 0.1 s later the game finishes,
            // roughly 5.3 s in all.
            yield return new WaitForSeconds(1.7f);
			
            this.headsSelection.Stop();
            this.tailsSelection.Stop();

            switch (coin)
            {
                case Coin.Heads:
                    this.headsLostParticleSystem.Play();
                    break;
					
                case Coin.Tails:
                    this.tailsLostParticleSystem.Play();
                    break;
					
                default:
                    throw new ArgumentOutOfRangeException("coin");
            }
			
            yield return new WaitForSeconds(3.5f);
            BaseGenericSingleton<Offers.OffersManager>.Instance.EnterToOfferLocation(ScenarioLocation.DoublerLost, this.startCoins);
            yield return new WaitForSeconds(0.1f);
            this.FinishMinigame();
        }
        
        private IEnumerator Idle()
        {
            // Buttons stay disabled until the intro clip has run its full length.
            this.EnableButtons(false);
			
            yield return this.StartCoroutine(this.PlayAnimation(this.GetComponent<Animation>(), IDLE_ANIMATION_NAME));
			
            this.EnableButtons(true);
        }
		
        private void OnGetCoinsButtonClick()
        {
            this.FinishMinigame();
        }
		
        private void OnBackButtonClick()
        {
            this.FinishMinigame();
        }
		
        private void OnFinish(MiniGameFinishEventArgs e)
        {
            // Copying the handler to a local keeps it from becoming null between the check and the
            // call if a listener unsubscribes.
            var handler = this.Finish;
            if (handler != null)
            {
                handler.Invoke(this, e);
            }
        }
		
        private void OnHeadsButtonClick()
        {
            this.tailsSelection.Stop();
            this.headsSelection.Play();
            this.Turn(Coin.Heads);
        }
		
        private void OnTailsButtonClick()
        {
            this.headsSelection.Stop();
            this.tailsSelection.Play();
            this.Turn(Coin.Tails);
        }

        private IEnumerator PlayAnimation(Animation component, string animationName)
        {
            component.Play(animationName);
            // Waits for the clip's length in seconds; it does not poll whether the clip is still
            // playing.
            yield return new WaitForSeconds(component[animationName].length);
        }

        private void SetCoinRotation(Coin coin)
        {
            switch (coin)
            {
                case Coin.Heads:
                    this.krone.localRotation = Quaternion.Euler(-90f, 0, 0);
                    break;
					
                case Coin.Tails:
                    this.krone.localRotation = Quaternion.Euler(90f, 180f, 0);
                    break;
					
                default:
                    throw new ArgumentOutOfRangeException("coin");
            }
        }
		
        private void Turn(Coin coin)
        {
            this.EnableButtons(false);
            // The back button stays hidden after the first pick; only the get-coins button remains
            // as an exit.
            this.backButton.gameObject.SetActive(false);
			
            // If the doubler holds no coins, no animation starts and the buttons stay disabled.
            if (this.doubler.getCoins() > 0)
            {
                this.doubler.turn();
				
                // The doubler decides the outcome; the side the player picked only chooses which
                // face and effects are shown.
                if (this.doubler.getCurrentWin() > 0)
                {
                    this.StartCoroutine(this.Win(coin));
                }
                else
                {
                    this.StartCoroutine(this.Loss(coin));
                }
            }
        }
		
        private void UpdateBetLabel()
        {
            // The invariant culture makes the text independent of the device locale.
            this.betLabel.text = this.currentBet.ToString(CultureInfo.InvariantCulture);
        }
		
        private void UpdateMultipleLabel()
        {
            // For example, a multiplier of 4 shows as "4x".
            this.labelMultiplier.text = string.Format("{0}x", this.currentMultiplayer);
        }
		
        private void UpdateWinLabel()
        {
            this.winLabel.text = this.doubler.getCoins().ToString(CultureInfo.InvariantCulture);
        }
		
        private IEnumerator Win(Coin coin)
        {
            AudioManager.PlaySound(@"Doubler-win");

            int feeId = this.feeDoubler.startCoinsWin();
			
            // Shows the chosen face, so a win reads as the coin landing on the player's pick.
            this.SetCoinRotation(coin);
            this.headsSelection.Stop();
            this.tailsSelection.Stop();
			
            yield return this.StartCoroutine(this.PlayAnimation(this.GetComponent<Animation>(), "Win"));

            this.FinishAnimation(feeId, true);
        }

        #endregion
    }
}
