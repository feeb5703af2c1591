/*
 * Waits for a spin press. On entry it refreshes the bet view and enables the spin button. Each
 * update it clears a pending press and finishes.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class Idle : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        
        betController.UpdateView();
        spinButtonController.IsButtonEnable = true;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (spinButtonController.Pressed)
        {
            spinButtonController.Pressed = false;
            FinishState();
        }
    }
}
