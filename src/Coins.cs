/*
 * Combines GameManager, which changes the balance, handles gifts and saves, with GameFeeAsync,
 * whose operations are started and stopped by id. Most balance changes start a fee operation and
 * stop it at once, then update the manager and save. The doubler flag is set by StartDoublerGame
 * and cleared by ProcessTurn.
 */
using GameLogic;

public class Coins {

    public long CurrentWin {
        get { return manager.getCurrentWin(); }
    }

    public bool DoubleGamePlayed { get; private set; }

	public int GiftTime {
		get { return manager.getGiftTimeSec(); }
	}

	public string GiftTimeString {
		get { return manager.getGiftTimeStr(); }
	}

	public bool IsGiftCoins {
		get { return manager.isGiftCoins(); }
	}

	/// <summary>
	/// Negative fee balances are reported as 0. For example, -50 reads as 0.
	/// </summary>
	public long Value { get {
            var current = fee.getCoins();
            if (current < 0) {
                current = 0;
            }
            return current;
        } }

    public Coins(GameManager gameManager, GameFeeAsync fee) {
		manager = gameManager;
		this.fee = fee;
	}

	public void Buy(long coins) {
		fee.stop(fee.startCoins(coins));
		manager.buyCoins(coins);
		Save();
	}

    /// <summary>
    /// A zero amount does nothing: no fee operation and no save.
    /// </summary>
    public void Add(long coins) {
		if (coins != 0) {
			fee.stop(fee.startCoins(coins));
			manager.addCoins(coins);
			Save();
		}
    }

    public void FinishDoublerGame(long coins) {
        Add(coins);
    }

	public void FinishOperation(int id) {
		fee.stop(id);
    }

    public void ProcessTurn() {
        DoubleGamePlayed = false;
        fee.stop(fee.startCoinsLoss());
    }

    /// <summary>
    /// Returns an operation id. The caller later passes that id to FinishOperation, which stops the
    /// operation.
    /// </summary>
    public int StartCoinsWin() {
        return fee.startCoinsWin();
    }

    /// <summary>
    /// Subtracts the current win from the balance, which adds a negative amount. A zero win
    /// therefore changes nothing but the flag.
    /// </summary>
    public void StartDoublerGame() {
        DoubleGamePlayed = true;
        Add(-CurrentWin);
    }

    public void Save() {
        manager.save();
    }

	public long TakeGiftCoins() {
		var gift =  manager.takeGiftCoins();
        Save();
        fee.stop(fee.startCoins(gift));
		return gift;
	}

	private readonly GameFeeAsync fee;
	private readonly GameManager manager;
}
