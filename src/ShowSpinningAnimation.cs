/*
 * Runs one spin. Enter checks that a spin is affordable, then starts the logic spin and the reel
 * animation, may show a bet ad, and enters the every-spin offer location. When a spin is not
 * affordable it enters the out-of-coins offer location, sends noCoins and finishes. Otherwise the
 * state finishes when the slots controller raises AnimationFinish. A spin press during the
 * animation stops the reels early.
 */
using GameLogic;

using HutongGames.PlayMaker;

using Offers;

[ActionCategory("Multi slot")]
public class ShowSpinningAnimation : GameStateFsmAction
{
    public FsmEvent noCoins;
	
	private static BetAdProvider betAdProvider;

	public static BetAdProvider BetAdProvider
	{
		get
		{
			if (betAdProvider == null)
			{
				betAdProvider = new BetAdProvider();
			}

			return betAdProvider;
		}
	}

    private void FireEvent(FsmEvent fsmEvent)
    {
        if (fsmEvent != null)
        {
            Fsm.Event(fsmEvent);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Enter();
    }

    private OffersManager offersManager;
    /// <summary>
    /// While false, a spin press in OnUpdate stops the reels. Enter clears it, and Stop or the
    /// no-coins branch sets it again, so each spin can be stopped only once.
    /// </summary>
    protected bool precessPressed = true;

    protected virtual void Enter()
    {
        precessPressed = false;

        var hasMoney = GameLogic.CheckSpinOpportunity();
        betController.UpdateView();

        if (hasMoney)
        {
            Spin();

            var adPopup = PopupsManager.Instance.adPopups.adPopupBetSection;
	        // The bet ad is skipped when IfNeedToBlockButton.Check reports the result needs its
	        // own presentation. It also requires the provider's decision and synced popup data.
	        if (!IfNeedToBlockButton.Check(GameLogic) && BetAdProvider.IsNeedToShowBetAd() && adPopup.IsSyncDataReady())
	        {
		        BetAdProvider.RegenerateBetAd();
		        adPopup.Show(true, AdPopup.AdShowingMode.Bet, true);
	        }

            // offersManager is cached in Awake, while the no-coins branch reads
            // OffersManager.Instance directly.
            offersManager.EnterToEverySpinLocation();
        }
        else
        {
            OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.OutOfCoinsSpin, 0);
            precessPressed = true;
            
            FireEvent(noCoins);
            FinishState();
        }

        // Cleared after the spin starts, so the press that led into this state is not read by
        // OnUpdate as a stop request.
        spinButtonController.Pressed = false;
    }

    protected SpinResult Spin()
    {
        var spinResult = GameLogic.Spin();

        // The handler removes itself when it runs, so each Spin call adds one subscription and the
        // animation's finish removes it.
        slotsController.AnimationFinish += SlotsController_AnimationFinish;

        if (spinResult.NeedToPlayDramaticAnimation)
        {
            slotsController.AnimateDramatically(spinResult.Columns, spinResult.ColumnNumberWithSecondScatter);
        }
        else
        {
            slotsController.Animate(spinResult.Columns);
        }

        diamondsController.ShowDiamondsMovingFromSpinButton(spinResult.ExperienceForSpinLine);
        coinsController.UpdateView();
        return spinResult;
    }

    private void Stop()
    {
        precessPressed = true;
        slotsController.Stop();

        spinButtonController.Pressed = false;
        spinButtonController.IsButtonEnable = false;
    }

    public override void Awake()
    {
        base.Awake();
        offersManager = OffersManager.Instance;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (spinButtonController.Pressed && !precessPressed)
        {
            Stop();
        }
    }

    protected void SlotsController_AnimationFinish()
    {
        slotsController.AnimationFinish -= SlotsController_AnimationFinish;
        FinishState();
    }
}
