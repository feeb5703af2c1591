/*
 * A state action run after a spin to handle level-ups. It refreshes the diamonds view and, on a
 * new level, waits for the level popup to hide. Then it routes to a portal offer when new games
 * unlock, or else shows at most one of the rate and Google+ popups. In the popup case OnUpdate
 * polls until the popup closes before entering the level-unlocked offer location and finishing.
 */
using HutongGames.PlayMaker;
using Offers;
using UnityEngine;

[ActionCategory("Multi slot")]
public class CheckNextLevel : GameStateFsmAction
{
	private const int GOOGLE_PLUS_POPUP_LEVEL = 7;
	private bool launchRatePopup;
	private bool launchGooglePlusPopup;
	private GooglePlusPopup googlePlusPopup;

	public override void OnEnter()
	{
		base.OnEnter();
		// Flags are cleared on each entry so a popup from an earlier level-up does not keep
		// OnUpdate waiting.
		launchRatePopup = launchGooglePlusPopup = false;
		GameStateFsmAction.diamondsController.UpdateView();

		if (GameStateFsmAction.diamondsController.CheckNewLevel())
		{
			GameStateFsmAction.levelPopup.Hided += LevelPopupOnHided;
		}
		else
		{
			FinishState();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// Only one of the two flags can be set per entry, because a shown rate popup
		// short-circuits the Google+ check.
		if (!needFinish)
		{
			if (launchRatePopup && !GameStateFsmAction.ratePopup.IsShowing)
			{
				OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.LevelUnlocked, 0);
				FinishState();
			}

			if(launchGooglePlusPopup && !googlePlusPopup.IsShowing)
			{
				OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.LevelUnlocked, 0);
				FinishState();
			}
		}
	}

	private void LevelPopupOnHided()
	{
		GameStateFsmAction.levelPopup.Hided -= LevelPopupOnHided;

		// Unlocking a game takes precedence and skips both popups.
		if (UnlockNewGame())
		{
			OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.LevelUnlockedPortal, 0);
			FinishState();
		}
		else
		{
			// With neither popup shown, the offer location is entered and the state ends right
			// away instead of waiting in OnUpdate.
			if (!CheckRatePopup() && !CheckGooglePlusPopup())
			{
				OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.LevelUnlocked, 0);
				FinishState();
			}
		}
	}

	bool CheckGooglePlusPopup()
	{
		// Shown from level 7 onward, once ever, and only with some network reachability.
		if (GameLogic.Diamonds.CurrentLevel >= GOOGLE_PLUS_POPUP_LEVEL && !PopupWasShown("googlePlusPopup") && Application.internetReachability != NetworkReachability.NotReachable)
		{
			launchGooglePlusPopup = true;
			googlePlusPopup = PopupsManager.Instance.googlePlusPopup;
			googlePlusPopup.Show();
			ShowPopup("googlePlusPopup");
			return true;
		}

		return false;
	}

	private bool CheckRatePopup()
	{
		// Shown from level 5 onward, once ever, and only while the rating mission is not complete.
		if (GameLogic.Diamonds.CurrentLevel >= 5 && !RatePopup.MissionComplete && !PopupWasShown("ratePopup"))
		{
			launchRatePopup = true;
			GameStateFsmAction.ratePopup.Show();
			ShowPopup("ratePopup");
			return true;
		}

		return false;
	}

	private bool PopupWasShown(string popupName)
	{
		// A missing key reads as -1, so only a value above 0 counts as shown.
		return PersistenceManager.GetInt(popupName, -1) > 0;
	}

	private void ShowPopup(string popupName)
	{
		// Saves immediately so the popup is not shown again even if the app quits before the next
		// save.
		PersistenceManager.SetInt(popupName, 1);
		PersistenceManager.Save();
	}

	private bool UnlockNewGame()
	{
		var currentLevel = GameLogic.CurrentLevel;
		var gameFlow = GameContext.GameFlow;
		// New games unlock when the game flow lists any game for the current level.
		return gameFlow.GetGamesWithLevel(currentLevel).Count > 0;
	}
}
