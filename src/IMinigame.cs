using System;

/// <summary>
/// A mini-game started with the player's coins; Finish carries the coins it returns.
/// </summary>
public interface IMinigame
{
	event EventHandler<MiniGameFinishEventArgs> Finish;

	void StartGame(long coins, int betLevel);

	void AddCoins(long coins);
}
