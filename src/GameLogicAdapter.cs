/*
 * A static facade over the shared game logic for balance, max bet, level and coin grants. AddCoins
 * goes through CoinsController when one exists, otherwise DoubleGameController, and only as a last
 * resort adds straight to the logic's coin store.
 */
using DoubleGame;
using UnityEngine;

public static class GameLogicAdapter
{
	public static long GameBalance
	{
		get
		{
			return GameContext.GameLogic.Coins.Value;
		}
	}

	public static long PrizeMultiplayer
	{
		get
		{
			return GameContext.GameLogic.MaxBet;
		}
	}

	public static void AddCoins(long coins)
	{
		if (CoinsController.Instance != null)
		{
			// The second argument passed here is false.
			CoinsController.Instance.AddCoins(coins, false);
		}
		else if (DoubleGameController.Instance != null)
		{
			DoubleGameController.Instance.AddCoins(coins);
		}
		else
		{
			GameContext.GameLogic.Coins.Add(coins);
		}
	}

	public static bool IsInitialized
	{
		get
		{
			return GameContext.GameLogic != null;
		}
	}

	public static int CurrentLevel
	{
		get
		{
			return GameContext.GameLogic.CurrentLevel;
		}
	}
}
