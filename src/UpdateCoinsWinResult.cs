/*
 * Calls the coins controller's UpdateWinResult and finishes on the next update.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class UpdateCoinsWinResult : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        coinsController.UpdateWinResult();
        FinishState();
    }
}
