using System;
using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// The displayed coins and experience, lagging their source (a GameManager or a GameDoubler).
    /// Each start* opens an operation holding its delta, taken when it is called; stop(id) applies
    /// it to the displayed values.
    /// </summary>
    public class GameFeeAsync
    {
        private readonly GameManager manager;
        private readonly GameDoubler doubler;
        private readonly Dictionary<int, long[]> operations = new Dictionary<int, long[]>();
        private int lastId;
        private long coins;
        private long exp;

        public GameFeeAsync(GameManager manager)
        {
            this.manager = manager;
            reset();
        }

        public GameFeeAsync(GameDoubler doubler)
        {
            this.doubler = doubler;
            reset();
        }

        public long getCoins()
        {
            return coins;
        }

        public long getExp()
        {
            return exp;
        }

        public int getLevel()
        {
            return manager.exp.getLevelOfExp(exp);
        }

        public double getPartLevel()
        {
            int level = getLevel();
            return Math.Min(1.0, (double)(exp - manager.exp.getEdgeExpOfLevel(level)) / manager.exp.getExpOfLevel(level));
        }

        public int startCoins(long delta)
        {
            return Start(delta, 0);
        }

        public int startCoinsWin()
        {
            return Start(manager != null ? manager.getCurrentWin() : doubler.getCurrentWin(), 0);
        }

        /// <summary>
        /// The stake of the last turn: the spin's bet (0 when free) or the doubler's lost stake.
        /// </summary>
        public int startCoinsLoss()
        {
            return Start(-(manager != null ? manager.getLastBet() : doubler.getLastLoss()), 0);
        }

        public int startExpSpin()
        {
            return Start(0, manager.getSpinExp());
        }

        public int startExpDiamond()
        {
            return Start(0, manager.getDiamondExp());
        }

        public void stop(int id)
        {
            long[] delta;
            if (operations.TryGetValue(id, out delta))
            {
                coins += delta[0];
                exp += delta[1];
                operations.Remove(id);
            }
        }

        public void reset()
        {
            coins = manager != null ? manager.getCoins() : doubler.getCoins();
            exp = manager != null ? manager.getExp() : 0;
            operations.Clear();
        }

        private int Start(long coinsDelta, long expDelta)
        {
            operations[++lastId] = new[] { coinsDelta, expDelta };
            return lastId;
        }
    }
}
