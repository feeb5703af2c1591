using System;

namespace GameLogic
{
    /// <summary>
    /// The double game: each turn either doubles the stake or loses it, with the "doubler" chance
    /// of the game config.
    /// </summary>
    public class GameDoubler
    {
        private readonly double chance;
        private readonly Random random;
        private long coins;
        private long currentWin;
        private long lastLoss;

        public GameDoubler(IIOService io)
            : this(io, new Random())
        {
        }

        public GameDoubler(IIOService io, Random random)
        {
            chance = GameManager.ReadConfig(io, "game").Value<double>("doubler");
            this.random = random;
        }

        public void setCoins(long coins)
        {
            this.coins = coins;
        }

        /// <summary>
        /// A win adds the stake again (getCurrentWin is the gain); a loss leaves nothing.
        /// </summary>
        public void turn()
        {
            bool won = random.NextDouble() < chance;
            currentWin = won ? coins : 0;
            lastLoss = won ? 0 : coins;
            coins = won ? coins * 2 : 0;
        }

        public long getCurrentWin()
        {
            return currentWin;
        }

        public long getCoins()
        {
            return coins;
        }

        internal long getLastLoss()
        {
            return lastLoss;
        }
    }
}
