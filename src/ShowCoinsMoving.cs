/*
 * Like ShowCoinsAnimation, but it wraps the coins action in a LinearMultyAction before running it.
 * It also finishes without waiting for the animation.
 */
#region

using GameLogic;

using HutongGames.PlayMaker;

#endregion

[ActionCategory("Multi slot")]
public class ShowCoinsMoving : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();
 
        var spinResult = GameLogic.SpinResult;
        var showCoinsMoving = new LinearMultyAction(coinsController.GetShowCoinsMovingAction(spinResult.TotalWin));

        showCoinsMoving.Execute();

        FinishState();
    }
}
