/*
 * Wraps a GameManager and exposes the bet level, its limits and the bet value. It raises
 * LevelChanged after each step up or down.
 */
using System;
using GameLogic;

public class Bet {

    public event Action LevelChanged;

    public long MaxBet {
        get { return manager.get_MaxBetlevelOfLevel(); }
    }

    public long BetLevel {
        get { return manager.getBetLevel(); }
    }

    public long CrystalPrice {
        get { return manager.getCurrentCrystalPriceExp(); }
    }

	public bool IsAllowNextBetLevel {
		get { return manager.is_allow_NextBetLevel(); }
	}

    public bool IsAllowPrevBetLevel {
        get { return manager.is_allow_PrevBetLevel(); }
    }

	public long Value {
		get { return manager.getBetValue(); }
	}

	public Bet(GameManager manager) {
		this.manager = manager;
    }

	/// <summary>
	/// LevelChanged fires after every call, whether or not the manager actually moved the level.
	/// The manager's returned value is passed through.
	/// </summary>
	public long SetNextLevel() {
        long newValue = manager.setNextBetLevel();
        OnLevelChanged();
		return newValue;
    }

    public long SetPrevLevel() {
        long newValue = manager.setPrevBetLevel();
        OnLevelChanged();
        return newValue;
    }

    private void OnLevelChanged() {
        Action action = LevelChanged;
        if (action != null) {
            action();
        }
    }

	private readonly GameManager manager;
}
