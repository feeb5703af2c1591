/*
 * Adds events to the base bonus popup: show, close and install each send an event named with the
 * current turn, after the base behavior runs. Example: install on turn 7 sends "Wheel_Ad_Click_7";
 * close and install both pass 9 as the second argument.
 */
using UnityEngine;

public class WheelOfFortuneBonusGamePopup : BonusGamePopup
{
    #region Overrides of BonusGamePopup

    protected override void OnCloseButtonClick()
    {
        base.OnCloseButtonClick();
        int spin = GameContext.GameLogic.Turn;
        Analytic.SendEvent(string.Format("Wheel_Ad_Cancel_{0}", spin), 9);
    }

    protected override void OnInstallButtonClick()
    {
        base.OnInstallButtonClick();
        int spin = GameContext.GameLogic.Turn;
        Analytic.SendEvent(string.Format("Wheel_Ad_Click_{0}", spin), 9);
    }

    #endregion

    #region IPopup implementation

    public override void Show()
    {
        base.Show();
        int spin = GameContext.GameLogic.Turn;
        Analytic.SendEvent(string.Format("Wheel_Ad_Show_{0}", spin), 8);
    }

    #endregion
}
