/*
 * A state action that runs when free spins end, that is when the current mode is free spins and
 * the next mode is normal. It switches the slots and bet controllers out of free-spin mode. If the
 * free spins won anything, it shows the outro popup and finishes only after the popup hides;
 * otherwise it finishes at once.
 */
using GameLogic;
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class CheckExitFromFreeSpinMode : GameStateFsmAction
{
	public override void OnEnter()
	{
		base.OnEnter();
		if (GameLogic.NextGameMode == GameState.gsNormal && GameLogic.GameMode == GameState.gsFreespin)
		{
			slotsController.SetFreeSpinMode(false);
			betController.SetFreeSpinMode(false);
			if (GameLogic.SubTotalWin > 0)
			{
				// The chained actions run in order, so FinishState waits for the popup's hide
				// event.
				var multyAction = new LinearMultyAction(new ShowFinishFreeSpinPopupAction(winPopup, GameLogic.SubTotalWin),
				                                        new FunctionalityAction(FinishState));
				multyAction.Execute();
			}
			else
			{
				FinishState();
			}
		}
		else
		{
			FinishState();
		}
	}

	class ShowFinishFreeSpinPopupAction : ExecutingAction
	{
		private readonly WinPopup popup;
		private readonly long coins;

		public ShowFinishFreeSpinPopupAction(WinPopup popup, long coins)
		{
			this.popup = popup;
			this.coins = coins;
		}

		public override void Execute()
		{
			// Subscribes before showing the outro and unsubscribes in the handler, so the next
			// action fires once per popup.
			popup.HideWinPopup += Popup_Hided;
			popup.FreeSpinsOutro(coins);
		}

		private void Popup_Hided(object sender, WinPopup.HideWinPopupArgs hideWinPopupArgs)
		{
			popup.HideWinPopup -= Popup_Hided;
			InvokeNextActions();
		}
	}
}
