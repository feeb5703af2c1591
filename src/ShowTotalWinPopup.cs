/*
 * Builds and runs the post-spin presentation chain in this order: five of a kind, win size, rate
 * popup, bonus game. FinishState comes last, so the state ends only after the final step hands
 * over. Each step is an ExecutingAction that calls InvokeNextActions when its popup or game ends.
 * ShowPopupAction also enters an offer location for the big win classes when its popup hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GameLogic;

using HutongGames.PlayMaker;

using Offers;

[ActionCategory("Multi slot")]
public class ShowTotalWinPopup : GameStateFsmAction
{
    private LinearMultyAction action;

    public override void OnEnter()
    {
        base.OnEnter();

        var spinResult = GameLogic.SpinResult;

        var actions = new List<ExecutingAction>();

        // bigWinCount is reloaded from persistence on every entry, so the counter runs across
        // spins. AddRate updates and saves it.
        bigWinCount = PersistenceManager.GetInt("BigWinCount", 0);

        AddFiveOfKind(actions, spinResult);
        AddWinSize(actions, spinResult);
        AddRate(actions, spinResult);
        AddMinigame(actions, spinResult);

        // finish must be last in composite action
        actions.Add(new FunctionalityAction(FinishState));

        action = new LinearMultyAction(actions.ToArray());

        action.Execute();
    }

    /// <summary>
    /// Counts at most one big win per spin, because of the break after the first big-class record,
    /// and only while the rate mission is incomplete. For example, a stored 19 and a cwExtraBig
    /// spin reach 20, which queues the rate popup and saves 0. A stored 5 saves 6 and queues
    /// nothing.
    /// </summary>
    private void AddRate(ICollection<ExecutingAction> actions, SpinResult spinResult)
    {
        if (!RatePopup.MissionComplete)
        {
            foreach (var record in spinResult.TotalWin)
            {
                if (record.classWin == GameClassWin.cwBig ||
                    record.classWin == GameClassWin.cwExtraBig ||
                    record.classWin == GameClassWin.cwUltraBig)
                {
                    bigWinCount++;
                    if (bigWinCount == 20)
                    {
                        bigWinCount = 0;
                        actions.Add(new ShowRatePopupAction(ratePopup));
                    }

                    PersistenceManager.SetInt("BigWinCount", bigWinCount);
                    PersistenceManager.Save();
                    break;
                }
            }
        }
    }

    private void AddMinigame(ICollection<ExecutingAction> actions, SpinResult spinResult)
    {
        var checkBonusGame = CheckBonusGame(spinResult);
        if (checkBonusGame != null)
        {
            actions.Add(checkBonusGame);
        }
    }

    private void AddFiveOfKind(List<ExecutingAction> actions, SpinResult spinResult)
    {
        var checkFiveOfKind = CheckFiveOfKind(spinResult);
        // Only a cwBig record suppresses the five-of-a-kind popup; cwExtraBig and cwUltraBig do
        // not.
        if (checkFiveOfKind != null && !HasBigWin(spinResult))
        {
            actions.Add(checkFiveOfKind);
        }
    }

    private void AddWinSize(List<ExecutingAction> actions, SpinResult spinResult)
    {
        var winSize = CheckWinSize(spinResult);
        if (winSize != null)
        {
            actions.Add(winSize);
        }
    }
    
    /// <summary>
    /// Only the first cwAdvertise record matters. If LastAdvertiserCoins is above zero, the bonus
    /// game runs in prize mode; otherwise it runs in ad mode.
    /// </summary>
    private ExecutingAction CheckBonusGame(SpinResult spinResult)
    {
        foreach (var record in spinResult.TotalWin)
        {
            if (record.classWin == GameClassWin.cwAdvertise)
            {
                if (GameLogic.LastAdvertiserCoins > 0)
                {
                    return new ShowBonusGameAction(minigamesManager, ShowBonusGameAction.Mode.Coins);
                }

                return new ShowBonusGameAction(minigamesManager, ShowBonusGameAction.Mode.Game);
            }
        }

        return null;
    }

    private ExecutingAction CheckFiveOfKind(SpinResult spinResult)
    {
        // The excluded mechanic never gets a five-of-a-kind popup. Otherwise the first cw5OfKind
        // record's value is shown.
        if (game.gameMechanic != GameLogicList.glStarburst)
        {
            foreach (var record in spinResult.TotalWin)
            {
                if (record.classWin == GameClassWin.cw5OfKind)
                {
                    return new ShowPopupAction(winPopup, record.classWin, record.value);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Only the first big-class record yields a popup, so a spin gets at most one win-size popup.
    /// </summary>
    private ExecutingAction CheckWinSize(SpinResult spinResult)
    {
        foreach (var record in spinResult.TotalWin)
        {
            if (record.classWin == GameClassWin.cwBig ||
                record.classWin == GameClassWin.cwExtraBig ||
                record.classWin == GameClassWin.cwUltraBig)
            {
                return new ShowPopupAction(winPopup, record.classWin, record.value);
            }
        }

        return null;
    }

    private bool HasBigWin(SpinResult spinResult)
    {
        foreach (var record in spinResult.TotalWin)
        {
            if (record.classWin == GameClassWin.cwBig)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs a minigame and continues the chain when the manager raises BonusGameFinished. The
    /// handler unsubscribes itself, so one finished game advances the chain once.
    /// </summary>
    private class ShowBonusGameAction : ExecutingAction
    {
        private readonly Mode currentMode;
        private readonly MinigamesManager manager;

        public ShowBonusGameAction(MinigamesManager manager, Mode mode)
        {
            this.manager = manager;
            currentMode = mode;
        }

        public override void Execute()
        {
            // Subscribing before the show call means a finish raised during that call is still
            // caught.
            manager.BonusGameFinished += Manager_BonusGameFinished;
            switch (currentMode)
            {
                case Mode.Coins:
                    manager.ShowBonusGameWithPrize();
                    break;
                case Mode.Game:
                    manager.ShowBonusGameWithAd();
                    break;
                default:
                    // Reachable only with a value cast outside Coins and Game.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Manager_BonusGameFinished()
        {
            manager.BonusGameFinished -= Manager_BonusGameFinished;
            InvokeNextActions();
        }

        public enum Mode
        {
            Coins,

            Game
        }
    }

    private int bigWinCount;
}

/// <summary>
/// Shows the rate popup and completes once it is no longer showing.
/// </summary>
public class ShowRatePopupAction : CoroutineAction
{
    private RatePopup popup;

    /// <summary>
    /// The popup is passed to the base constructor together with the ShowPopup coroutine that shows
    /// it and then waits.
    /// </summary>
    public ShowRatePopupAction(RatePopup popup)
        : base(popup, ShowPopup(popup))
    {
    }

    private static IEnumerator ShowPopup(RatePopup popup)
    {
        popup.Show();
        while (popup.IsShowing)
        {
            yield return null;
        }
    }
}

/// <summary>
/// Shows the win popup for one win class and amount. It resumes the chain only when the popup
/// reports hiding that same class.
/// </summary>
public class ShowPopupAction : ExecutingAction
{
    private readonly GameClassWin classWin;

    private readonly long value;

    private readonly WinPopup winPopup;

    public ShowPopupAction(WinPopup winPopup, GameClassWin classWin, long value)
    {
        this.winPopup = winPopup;
        this.classWin = classWin;
        this.value = value;
    }

    public override void Execute()
    {
        winPopup.HideWinPopup += WinPopup_Hided;
        winPopup.Show(classWin, value);
    }

    private void WinPopup_Hided(object sender, WinPopup.HideWinPopupArgs e)
    {
        // Several ShowPopupAction instances may be subscribed to the same popup. A hide for
        // another class is ignored and leaves this handler in place, so a waiting cw5OfKind action
        // ignores a cwBig hide.
        if (e.ClassWin != classWin)
        {
            return;
        }
        
        winPopup.HideWinPopup -= WinPopup_Hided;

        // Offers are entered before the chain continues. Classes other than the three big ones,
        // such as cw5OfKind or cwFreeSpin, enter no offer location.
        CheckOffers();
        InvokeNextActions();

    }

    private void CheckOffers()
    {
        var offersManager = OffersManager.Instance;
        switch (classWin)
        {
            case GameClassWin.cwBig:
                // cwBig maps to BigWin, cwExtraBig to MegaWin and cwUltraBig to UltraWin, each
                // passing the won value.
                offersManager.EnterToOfferLocation(ScenarioLocation.BigWin, value);
                break;
            case GameClassWin.cwExtraBig:
                offersManager.EnterToOfferLocation(ScenarioLocation.MegaWin, value);
                break;
            case GameClassWin.cwUltraBig:
                offersManager.EnterToOfferLocation(ScenarioLocation.UltraWin, value);
                break;
        }
    }
}
