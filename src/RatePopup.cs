/*
 * Two-step rating prompt. The first panel asks whether the player likes the game: yes hides this
 * popup and then opens RateUsPopup, while no swaps to a "what to change" panel by replaying the
 * hide and show clips. That panel either tries to send mail or closes. MissionComplete is a saved
 * flag, read once on first use and cached in a static field.
 */
using System.Collections;
using UnityEngine;

public class RatePopup : AnimatedPopup
{
    [SerializeField]
    protected UIButton buttonYes;

    [SerializeField]
    protected UIButton buttonNo;

    [SerializeField]
    protected GameObject rate;

    [SerializeField]
    protected RateUsPopup rateUsPopup;

    [SerializeField]
    protected GameObject whatChange;

    [SerializeField]
    protected UIButton whatChangeNoButton;

    [SerializeField]
    protected UIButton whatChangeSubmitButton;

    /// <summary>
    /// Null until the saved value is first read.
    /// </summary>
    private static bool? missionComplete;

    public static bool MissionComplete
    {
        get
        {
            if (!missionComplete.HasValue)
            {
                // Saved as an int under "Launch Rater"; any positive value counts as done, and a
                // missing key reads as 0, giving false.
                missionComplete = PersistenceManager.GetInt("Launch Rater", 0) > 0;
            }

            return missionComplete.Value;
        }
        set
        {
            missionComplete = value;

            // Only true is saved; setting false changes the cache alone, so the saved value comes
            // back after a restart.
            if (value)
            {
                PersistenceManager.SetInt("Launch Rater", 1);
                PersistenceManager.Save();
            }
        }
    }

    #region IPopup implementation in the base class

    public override bool IsShowing
    {
        get
        {
            // Still counts as showing while the store popup is open, even after this popup has
            // hidden.
            return base.IsShowing || this.rateUsPopup.IsShowing;
        }
    }

    #endregion

    protected override void Start()
    {
        base.Start();
        EventDelegate.Set(this.buttonYes.onClick, this.GoodAnswer);
        EventDelegate.Set(this.buttonNo.onClick, this.BadAnswer);

        EventDelegate.Set(this.whatChangeSubmitButton.onClick, this.Mail);
        EventDelegate.Set(this.whatChangeNoButton.onClick, this.No);
    }

    public override void Show()
    {
        base.Show();
        // Each showing starts on the first panel, even if an earlier showing ended on the
        // what-to-change panel.
        this.rate.SetActive(true);
        this.whatChange.SetActive(false);
    }

    private void Mail()
    {
        Analytic.SendEvent("rate_popup_mail_mail", 0);
        // Any exception from EMail.SendFix is swallowed, and the popup hides either way.
        try
        {
            EMail.SendFix();
        }
        catch
        {
            // ignored
        }
        finally
        {
            this.Hide();
        }
    }

    private void BadAnswer()
    {
        Analytic.SendEvent("like_game_no", 0);
        this.StartCoroutine(this.ShowWhatChangePopup());
    }

    private void GoodAnswer()
    {
        Analytic.SendEvent("like_game_yes", 0);
        this.StartCoroutine(this.ShowRateUsPopup());
    }

    private void No()
    {
        Analytic.SendEvent("rate_popup_mail_close", 0);
        this.Hide();
    }

    private IEnumerator ShowRateUsPopup()
    {
        yield return this.StartCoroutine(this.HideCoroutine());
        
        this.rateUsPopup.Show();
        // IsShowing is cleared only after the store popup is shown, and the override still reports
        // true through rateUsPopup.
        this.IsShowing = false;
    }

    private IEnumerator ShowWhatChangePopup()
    {
        // Plays the base hide clip, switches panels, then plays the show clip, so the popup stays
        // active and only its content changes.
        float time = this.animatedComponent[this.hideAnimationName].clip.length;

        this.animatedComponent.Play(this.hideAnimationName);

        yield return new WaitForSeconds(time);
        this.rate.SetActive(false);
        this.whatChange.SetActive(true);

        this.animatedComponent.Play(this.showAnimationName);
    }
}
