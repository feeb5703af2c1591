/*
 * Sets the spin button's enabled flag from enable. Only when the flag actually changes does it
 * pass the same value on to the coins controller's double button.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class EnableSpinButton : GameStateFsmAction
{
    public FsmBool enable;

    public override void OnEnter()
    {
        base.OnEnter();

        if (spinButtonController.IsButtonEnable != enable.Value)
        {
            spinButtonController.IsButtonEnable = enable.Value;
            coinsController.TryEnableDoubleButton(enable.Value);
        }

        FinishState();
    }
}
