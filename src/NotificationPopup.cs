/*
 * Bonus notification built on BonusGamePopup. Show opens the "you got bonus" panel and counts the
 * odometer up to the coin total over three seconds, with the OK button hidden. It also sends a
 * show event tagged with the current turn. OK raises OkButtonClick, then either hides or, when
 * sync data is ready, closes the bonus panel and opens the tryNewSlot panel. Close and install
 * clicks send their own events after the base behavior runs.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class NotificationPopup : BonusGamePopup
{
    [SerializeField]
    protected UILabel additionalCoins;

    [SerializeField]
    protected ResizebleOdometer coinsOdometer;

    [SerializeField]
    protected UIButton okButton;

    [SerializeField]
    protected Animation youGotBonus;

    public event Action OkButtonClick;

    protected void FireOkButtonClickEvent()
    {
        Action handler = this.OkButtonClick;
        if (handler != null) handler();
    }

    protected override void Start()
    {
        base.Start();
        GameObjectUtility.SetEventDelegate(this.okButton, this.OnOkButtonClick);
    }

    private IEnumerator ShowOdometer(long coins)
    {
        this.okButton.gameObject.SetActive(false);
        // The animation time and the wait both use 3 seconds, so OK reappears as the count
        // finishes; change them together.
        this.coinsOdometer.AnimationTime = 3;
        this.coinsOdometer.ShowNumber(coins);

        yield return new WaitForSeconds(3);
        this.okButton.gameObject.SetActive(true);
    }

    #region IPopup implementation

    public void Show(long coins, long bonusCoins)
    {
        this.gameObject.SetActive(true);
        this.StartCoroutine(this.AnimateAndShow(this.youGotBonus, "Open"));
        // The tryNewSlot panel starts hidden; Rotate opens it later.
        this.tryNewSlot.gameObject.SetActive(false);
        this.additionalCoins.text = bonusCoins.ToString(CultureInfo.InvariantCulture);
        this.StartCoroutine(this.ShowOdometer(coins));

        AudioManager.PlaySound("win-long_4");

        int spin = GameContext.GameLogic.Turn;
        // Example: on turn 12 the event name is "Notif_Ad_Show_12".
        Analytic.SendEvent(string.Format("Notif_Ad_Show_{0}", spin), 4);
    }

    #endregion

    protected override void OnCloseButtonClick()
    {
        base.OnCloseButtonClick();
        int spin = GameContext.GameLogic.Turn;
        Analytic.SendEvent(string.Format("Notif_Ad_Cancel_{0}", spin), 6);
    }

    protected override void OnInstallButtonClick()
    {
        base.OnInstallButtonClick();
        int spin = GameContext.GameLogic.Turn;
        Analytic.SendEvent(string.Format("Notif_Ad_Click_{0}", spin), 5);
    }

    private bool NeedToShowAd()
    {
        return BaseGenericSingleton<SlibBridge>.Instance.IsSyncDataReady(false, false);
    }

    private void OnOkButtonClick()
    {
        // OkButtonClick fires on both paths, before the decision is made.
        this.FireOkButtonClickEvent();
        if (this.NeedToShowAd())
        {
            this.StartCoroutine(this.Rotate());
        }
        else
        {
            this.Hide();
        }
    }

    private IEnumerator Rotate()
    {
        // Each step waits for the nested coroutine, so the close finishes before the sync info is
        // set and the panel opens, and the second show event is sent only after the open
        // completes.
        yield return this.StartCoroutine(this.AnimateAndHide(this.youGotBonus, "Close"));
        this.SetSyncInfo();
        AudioManager.PlaySound("win-med_4");
        yield return this.StartCoroutine(this.AnimateAndShow(this.tryNewSlot, "Open"));

        int spin = GameContext.GameLogic.Turn;
        Analytic.SendEvent(string.Format("Notif_Ad_Show_Second_{0}", spin), 7);
    }
}
