/*
 * Animated confirmation popup whose yes button, wired after the base Start has run, quits the
 * application.
 */
using UnityEngine;

public class ExitConfirmationPopup : AnimatedPopup
{
    [SerializeField]
    protected UIButton yesButton;

    protected override void Start()
    {
        base.Start();
        EventDelegate.Set(this.yesButton.onClick, this.YesButtonClick);
    }

    private void YesButtonClick()
    {
        Application.Quit();
    }
}
