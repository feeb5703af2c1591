/*
 * Starts the coins-moving animation for the spin's total win. It finishes on the next update
 * without waiting for the animation to end.
 */
#region

using GameLogic;

using HutongGames.PlayMaker;

#endregion

[ActionCategory("Multi slot")]
public class ShowCoinsAnimation : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        var spinResult = GameContext.GameLogic.SpinResult;
        coinsController.GetShowCoinsMovingAction(spinResult.TotalWin).Execute();

        FinishState();
    }
}
