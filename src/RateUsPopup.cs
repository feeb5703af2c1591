/*
 * Store rating prompt opened by RatePopup. Start fills both labels with the store name. Yes sends
 * an event, saves RatePopup.MissionComplete as true and launches the rater before hiding; No only
 * sends an event and hides, so the flag keeps its value.
 */
using UnityEngine;

public class RateUsPopup : AnimatedPopup
{
    [SerializeField]
    protected UIButton buttonNo;

    [SerializeField]
    protected UIButton buttonYes;

    [SerializeField]
    protected UILabel mainTextLabel;

    [SerializeField]
    protected UILabel buttonTextLabel;

    protected override void Start()
    {
        base.Start();
        EventDelegate.Set(this.buttonYes.onClick, this.Yes);
        EventDelegate.Set(this.buttonNo.onClick, this.No);

        this.InitializeTexts();
    }

    private void InitializeTexts()
    {
        const string STORE_NAME = "Google Play";
        const string STORE_SPECIFIC_NAME = "GOOGLE";
        this.mainTextLabel.text = string.Format("Please share your rating on {0} to help us achieve even better player experience for you!", STORE_NAME);
        this.buttonTextLabel.text = string.Format("RATE ON {0}", STORE_SPECIFIC_NAME);
    }

    private void No()
    {
        Analytic.SendEvent("rate_in_store_no", 0);
        this.Hide();
    }

    private void Yes()
    {
        Analytic.SendEvent("rate_in_store_yes", 0);
        RatePopup.MissionComplete = true;
        SlibBridge.LaunchRater();
        this.Hide();
    }
}
