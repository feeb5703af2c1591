/*
 * Decides when a bet ad is due from a stored threshold. The threshold is a diamond level plus a
 * progress fraction within that level, and it is kept in PersistenceManager so it survives
 * restarts. It is created on first use and pushed one level past the current one by
 * RegenerateBetAd.
 */
using GameLogic;
using UnityEngine;

public class BetAdProvider
{
	private int nextLevelBetAd;
	private float nextLevelProgressBetAd;

	public BetAdProvider()
	{
		ReadBetAdParams();
	}

	/// <summary>
	/// Due once the player is past the threshold level, or on it with at least the threshold
	/// progress. With threshold level 3 and progress 0.4, level 3 at 0.5 gives true, and level 4
	/// gives true at any progress.
	/// </summary>
	public bool IsNeedToShowBetAd()
	{
		var diamonds = GameContext.GameLogic.Diamonds;

		if (nextLevelBetAd < diamonds.CurrentLevel)
		{
			return true;
		}

		if (nextLevelBetAd == diamonds.CurrentLevel && nextLevelProgressBetAd <= diamonds.LevelProgress)
		{
			return true;
		}

		return false;
	}

	private void ReadBetAdParams()
	{
		nextLevelBetAd = PersistenceManager.GetInt("NextLevelBetAd", -1);
		nextLevelProgressBetAd = PersistenceManager.GetFloat("NextLevelProgressBetAd", 0);

		// A stored level of -1 means no threshold has been saved yet. It starts at the current
		// level when above 1, otherwise at level 2, with a random progress between 0.1 and 0.9.
		if (nextLevelBetAd == -1 && GameContext.GameLogic != null)
		{
			var diamonds = GameContext.GameLogic.Diamonds;

			if (diamonds.CurrentLevel > 1)
			{
				nextLevelBetAd = diamonds.CurrentLevel;
			}
			else
			{
				nextLevelBetAd = 2;
			}

			nextLevelProgressBetAd = Random.Range(0.1f, 0.9f);

			PersistenceManager.SetInt("NextLevelBetAd", nextLevelBetAd);
			PersistenceManager.SetFloat("NextLevelProgressBetAd", nextLevelProgressBetAd);
		}
	}

	public void RegenerateBetAd()
	{
		var diamonds = GameContext.GameLogic.Diamonds;

		// The next ad waits for the following level, at a fresh random progress point, and is
		// persisted at once.
		nextLevelBetAd = diamonds.CurrentLevel + 1;
		nextLevelProgressBetAd = Random.Range(0.1f, 0.9f);
		PersistenceManager.SetInt("NextLevelBetAd", nextLevelBetAd);
		PersistenceManager.SetFloat("NextLevelProgressBetAd", nextLevelProgressBetAd);
	}
}
