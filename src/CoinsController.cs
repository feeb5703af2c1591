using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DoubleGame;
using GameLogic;
using UnityEngine;

/// <summary>
/// Coins panel of the slot scene: the balance, the last win, the gift timer and the double button.
/// The balance shows the logic's display ledger, which takes each spin's bet when the view is next
/// updated and each win when its coins have flown in.
/// </summary>
public class CoinsController : MonoBehaviour
{
	[SerializeField]
	protected UILabel coinsLabel;

	[SerializeField]
	protected UILabel winLabel;

	[SerializeField]
	protected UIButton doubleButton;

	[SerializeField]
	protected DoubleGameController doubleGame;

	[SerializeField]
	protected UIButton giftButton;

	[SerializeField]
	protected UILabel giftLabel;

	[SerializeField]
	protected float coinsMovingTime = 1;

	private Coins coins;
	private LevelPopup levelPopup;
	private int processedTurn;
	private int winTurn;
	private int winOperation = -1;

	public static CoinsController Instance { get; private set; }

	public void Initialize(Coins coins)
	{
		this.coins = coins;
		// The fee was just reset, so the last turn is already in the balance.
		processedTurn = winTurn = GameContext.GameLogic.Turn;
		winOperation = -1;
		winLabel.text = "0";
		if (levelPopup == null)
		{
			levelPopup = PopupsManager.Instance.inGamePopups.levelPopup;
			levelPopup.CoinsChanged += UpdateView;
		}

		UpdateView();
	}

	/// <summary>
	/// buy books the coins as bought (debug top-up); otherwise they are added as a reward.
	/// </summary>
	public void AddCoins(long value, bool buy)
	{
		if (buy)
		{
			coins.Buy(value);
		}
		else
		{
			coins.Add(value);
		}

		UpdateView();
	}

	public void UpdateView()
	{
		// Only a single new spin is taken here; after spins that bypassed this view the ledger was
		// reset to the logic, so they are already in it.
		var turn = GameContext.GameLogic.Turn;
		if (turn == processedTurn + 1)
		{
			coins.ProcessTurn();
		}

		processedTurn = turn;

		coinsLabel.text = coins.Value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The double button is enabled with the spin button, and only when the last win was not yet
	/// doubled.
	/// </summary>
	public void TryEnableDoubleButton(bool enable)
	{
		doubleButton.isEnabled = enable && doubleGame != null && coins.CurrentWin > 0 && !coins.DoubleGamePlayed;
	}

	public ExecutingAction GetShowCoinsMovingAction(List<GameWinRecord> totalWin)
	{
		if (totalWin.Count == 0 || coins.CurrentWin <= 0)
		{
			return ExecutingAction.Empty;
		}

		return new CoroutineAction(this, MoveCoins());
	}

	/// <summary>
	/// Shows the last spin's win and puts it into the balance, unless its coins already flew in.
	/// </summary>
	public void UpdateWinResult()
	{
		var turn = GameContext.GameLogic.Turn;
		if (winTurn != turn)
		{
			winTurn = turn;
			coins.FinishOperation(coins.StartCoinsWin());
		}
		else if (winOperation >= 0)
		{
			coins.FinishOperation(winOperation);
			winOperation = -1;
		}

		winLabel.text = coins.CurrentWin.ToString(CultureInfo.InvariantCulture);
		UpdateView();
	}

	protected void Awake()
	{
		Instance = this;
	}

	protected void Start()
	{
		EventDelegate.Set(doubleButton.onClick, StartDoubleGame);
		if (giftButton != null)
		{
			EventDelegate.Set(giftButton.onClick, TakeGift);
		}
	}

	protected void Update()
	{
		if (giftButton != null && coins != null)
		{
			giftButton.isEnabled = coins.IsGiftCoins;
			giftLabel.text = coins.GiftTimeString;
		}
	}

	protected void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}

		if (levelPopup != null)
		{
			levelPopup.CoinsChanged -= UpdateView;
		}
	}

	private IEnumerator MoveCoins()
	{
		var turn = GameContext.GameLogic.Turn;
		if (winTurn != turn)
		{
			winTurn = turn;
			winOperation = coins.StartCoinsWin();
			winLabel.text = coins.CurrentWin.ToString(CultureInfo.InvariantCulture);
			var operation = winOperation;
			yield return new WaitForSeconds(coinsMovingTime);
			if (winOperation == operation)
			{
				coins.FinishOperation(operation);
				winOperation = -1;
				UpdateView();
			}
		}
	}

	private void TakeGift()
	{
		if (coins.IsGiftCoins)
		{
			coins.TakeGiftCoins();
			UpdateView();
		}
	}

	/// <summary>
	/// Stakes the last win in the double game; the slot view hides until the game returns its coins.
	/// </summary>
	private void StartDoubleGame()
	{
		var stake = coins.CurrentWin;
		if (stake <= 0 || coins.DoubleGamePlayed)
		{
			return;
		}

		doubleButton.isEnabled = false;
		coins.StartDoublerGame();
		UpdateView();
		UIBridge.Instance.Hide();
		doubleGame.gameObject.SetActive(true);
		doubleGame.Finish += DoubleGame_Finish;
		doubleGame.StartGame(stake, 0);
	}

	private void DoubleGame_Finish(object sender, MiniGameFinishEventArgs e)
	{
		doubleGame.Finish -= DoubleGame_Finish;
		doubleGame.gameObject.SetActive(false);
		UIBridge.Instance.Show();
		coins.FinishDoublerGame(e.Coins);
		UpdateView();
	}
}
