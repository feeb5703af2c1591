/*
 * Wraps GameManager and GameFeeAsync to report experience, level and bet ratios. Values are read
 * from whichever of the two holds them. Experience operations are started by id and later stopped
 * through FinishOperation.
 */
using System.Collections.Generic;
using GameLogic;

public class Diamonds {

    /// <summary>
    /// The manager's level starts at zero, so one is added. A manager level of 0 shows as 1.
    /// </summary>
    public int CurrentLevel {
        get { return manager.getCurrentLevel() + 1; }
    }

    public bool IsMoveToNextLevel {
        get { return manager.is_move_to_next_level(); }
    }

    public double LevelProgress {
        get { return fee.getPartLevel(); }
    }

    public long MaxBet {
        get { return manager.get_MaxBetlevelOfLevel(); }
    }

    public List<GameBonusRecord> NextLevelBonus {
        get {
            return manager.getBonus();
        }
    }

    /// <summary>
    /// The next threshold is the edge experience of the fee's current level plus that level's
    /// experience.
    /// </summary>
    public long NextLevelValue {
        get {
            var exp = manager.exp;
			int level = fee.getLevel();
			return exp.getEdgeExpOfLevel(level) + exp.getExpOfLevel(level);
        }
    }

    public float RateForDiamond {
        get { return (float)manager.getCurrentBetLevel2MaxBetLevel(); }
    }

    public float RateForSpin {
        get { return (float)manager.getCurrentBetLevel2MaxBetLevel(); }
    }

    public long Value {
		get { return fee.getExp(); }
	}

	public Diamonds(GameManager gameManager, GameFeeAsync fee) {
		manager = gameManager;
		this.fee = fee;
	}

	/// <summary>
	/// After stopping the operation, logs an error when the fee reports more experience than the
	/// manager.
	/// </summary>
	public void FinishOperation(int id) {
		fee.stop(id);
		if (fee.getExp() > manager.getExp()) {
			Logger.LogErrorFormat("Problem manager/fee exp {0}:{1}", "GameLogic", manager.getExp(), fee.getExp());
		}
	}

	public int StartExpFromCards() {
		return fee.startExpDiamond();
	}

	public int StartExpFromSpin() {
		return fee.startExpSpin();
	}

    /// <summary>
    /// Only bonuses of type cbCoins produce a fee coin operation here. Other bonus types are
    /// ignored.
    /// </summary>
    public void TakeBonus() {
        foreach (var bonus in NextLevelBonus) {
            if (bonus.type == GameClassBonus.cbCoins) {
                fee.stop(fee.startCoins(bonus.value));
            }
        }
	}

	private readonly GameFeeAsync fee;
	private readonly GameManager manager;
}
