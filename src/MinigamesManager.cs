using System;
using System.Collections.Generic;
using Slots.GameFlow;
using UnityEngine;

/// <summary>
/// Runs the bonus games of the slot scene. A bonus game is one of the game flow's mini-games (a
/// prefab asset named after its scene, holding a MinigameController), followed by a bonus popup:
/// the prize variant adds the advertiser coins and shows them in the notification popup; the ad
/// variant shows the wheel popup advertising the promoted game when its data is ready. The slot
/// view hides meanwhile; BonusGameFinished is raised once it is back.
/// </summary>
public class MinigamesManager : MonoBehaviour
{
	[SerializeField]
	protected NotificationPopup notificationPopup;

	[SerializeField]
	protected WheelOfFortuneBonusGamePopup wheelOfFortunePopup;

	private GameObject minigameView;
	private BonusGamePopup shownPopup;
	private bool withAds;

	public static MinigamesManager Instance { get; private set; }

	public event Action BonusGameFinished;

	public void ShowBonusGameWithPrize()
	{
		StartBonusGame(false);
	}

	public void ShowBonusGameWithAd()
	{
		StartBonusGame(true);
	}

	protected void Awake()
	{
		Instance = this;
	}

	protected void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	private void StartBonusGame(bool withAds)
	{
		this.withAds = withAds;
		UIBridge.Instance.Hide();
		var prefab = SelectMinigame();
		if (prefab == null)
		{
			ShowBonusPopup(0);
			return;
		}

		minigameView = Instantiate(prefab);
		var controller = minigameView.GetComponentsInChildren<MinigameController>(true)[0];
		controller.Finish += Minigame_Finish;
		if (withAds)
		{
			controller.StartMiniGameWithAds();
		}
		else
		{
			controller.StartMiniGameWithoutAds();
		}
	}

	private GameObject SelectMinigame()
	{
		var prefabs = new List<GameObject>();
		var gameFlow = GameContext.GameFlow;
		if (gameFlow != null)
		{
			foreach (Minigame minigame in gameFlow.Minigames)
			{
				var prefab = Resources.Load(minigame.Scene.Name) as GameObject;
				if (prefab != null && prefab.GetComponentsInChildren<MinigameController>(true).Length > 0)
				{
					prefabs.Add(prefab);
				}
			}
		}

		return prefabs.Count > 0 ? prefabs[UnityEngine.Random.Range(0, prefabs.Count)] : null;
	}

	private void Minigame_Finish(object sender, MiniGameFinishEventArgs e)
	{
		((MinigameController)sender).Finish -= Minigame_Finish;
		Destroy(minigameView);
		ShowBonusPopup(e.Coins);
	}

	private void ShowBonusPopup(long coins)
	{
		if (withAds)
		{
			GameLogicAdapter.AddCoins(coins);
			if (BaseGenericSingleton<SlibBridge>.Instance.IsSyncDataReady())
			{
				WaitFor(wheelOfFortunePopup);
				wheelOfFortunePopup.Show();
			}
			else
			{
				Finish();
			}
		}
		else
		{
			var prize = GameContext.GameLogic.LastAdvertiserCoins;
			GameLogicAdapter.AddCoins(coins + prize);
			WaitFor(notificationPopup);
			notificationPopup.Show(coins + prize, prize);
		}
	}

	private void WaitFor(BonusGamePopup popup)
	{
		shownPopup = popup;
		popup.Hided += Popup_Hided;
	}

	private void Popup_Hided()
	{
		shownPopup.Hided -= Popup_Hided;
		Finish();
	}

	private void Finish()
	{
		UIBridge.Instance.Show();
		var handler = BonusGameFinished;
		if (handler != null)
		{
			handler();
		}
	}
}
