/*
 * A debug UI panel. The last instance to run Awake becomes the static Instance. Start wires its
 * buttons to add coins, show the bonus game, or push play until level 200. Print appends to a
 * rolling log that is 20 lines long.
 */
using UnityEngine;
using System.Text;
using GameLogic;

public class DebugPanel : MonoBehaviour {

    public static DebugPanel Instance { get; private set; }

    public UILabel textLabel;
    public UIButton nextLevelButton;
    public UIButton addCoinsButton;
    public UIButton bonusButton;
    private string[] messages = new string[20];

    protected void Awake() {
        Instance = this;
    }

    protected void Start() {
        EventDelegate.Set(nextLevelButton.onClick, NextLevel);
        EventDelegate.Set(addCoinsButton.onClick, AddCoins);
        EventDelegate.Set(bonusButton.onClick, Bonus);
    }

    /// <summary>
    /// The group argument is not used. If no panel exists, the call does nothing.
    /// </summary>
    public static void Print(string message, DebugPanelGroup group) {
        if (Instance != null) {
            Instance.PrintText(message);
        }
    }

    private void AddCoins() {
		CoinsController coins = FindObjectOfType<CoinsController>();
		if (coins != null) {
			coins.AddCoins(10000, true);
		}
    }

    private void Bonus() {
        MinigamesManager.Instance.ShowBonusGameWithPrize();
    }

    /// <summary>
    /// Keeps spinning while the level is still the starting one or below 200. It stops once the
    /// level has changed and is at least 200, or after 1000 spins. When coins fall under four bets
    /// it buys nine bets' worth; for example, with a bet of 100 and 350 coins it buys 900.
    /// Afterwards it resets the fee and refreshes both views.
    /// </summary>
    private void NextLevel() {
		GameLogicWrapper manager = GameContext.GameLogic;
		if (manager != null) {
            Diamonds diamonds = manager.Diamonds;
            Coins coins = manager.Coins;
			int level = diamonds.CurrentLevel;
            int safetyCounter = 0;
            while (diamonds.CurrentLevel == level || diamonds.CurrentLevel < 200) {
                if (coins.Value < 4 * manager.Bet.Value) {
                    coins.Buy(manager.Bet.Value * 9);
                }
                safetyCounter++;
                if (safetyCounter > 1000) {
                    break;
                }
                manager.Spin();
            }
			manager.Fee.reset();
			DiamondsController diamondsController = FindObjectOfType<DiamondsController>();
			if (diamondsController != null) {
				diamondsController.UpdateView();
			}

			CoinsController coinsController = FindObjectOfType<CoinsController>();
			if (coinsController != null) {
				coinsController.UpdateView();
			}
		}
    }

    /// <summary>
    /// Shifts every slot one place toward the front, dropping the oldest, and writes the new
    /// message last. Empty slots are skipped, so early messages show without blank lines.
    /// </summary>
    private void PrintText(string message) {
        for (int i = 0; i < messages.Length - 1; ++i) {
            messages[i] = messages[i + 1];
        }
        messages[messages.Length - 1] = message;
        StringBuilder builder = new StringBuilder();
        foreach (var text in messages) {
            if (!string.IsNullOrEmpty(text)) {
                builder.AppendLine(text);
            }
        }
        textLabel.text = builder.ToString();
    }
}
