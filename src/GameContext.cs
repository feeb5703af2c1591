/*
 * A static holder for the shared game logic and game flow. The logic is created lazily with
 * glMythicMaiden when read while unset, and setting it to null makes the next read create a new
 * one.
 */
using GameLogic;
using UnityEngine;

public static class GameContext
{
	private static GameLogicWrapper gameLogic;

	public static GameLogicWrapper GameLogic
	{
		get
		{
			if (gameLogic == null)
			{
				gameLogic = new GameLogicWrapper(GameLogicList.glMythicMaiden);
			}
			return gameLogic;
		}
		set
		{
			gameLogic = value;
		}
	}

	public static Slots.GameFlow.GameFlow GameFlow { get; set; }
}
