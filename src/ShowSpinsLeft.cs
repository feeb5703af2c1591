/*
 * Shows the spins-left popup and finishes on the next update without waiting for it.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowSpinsLeft : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        spinLeftPopup.Show();

        FinishState();
    }
}
