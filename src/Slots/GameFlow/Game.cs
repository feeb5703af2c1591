using HybridLobby;

namespace Slots.GameFlow
{
    /// <summary>
    /// A slot game of the flow: its scene, the level that unlocks it and its portal state.
    /// </summary>
    public class Game
    {
        public string Name { get; set; }

        public Scene Scene { get; set; }

        public int UnlockLevel { get; set; }

        public PortalType PortalType { get; set; }

        public string ImageAsetBundle { get; set; }

        public Splash Splash { get; set; }

        /// <summary>
        /// Free coins for unlocking, in max bets: RewardBets 10 with a max bet of 500 gives 5000.
        /// </summary>
        public long RewardBets { get; set; }

        public long GetReward(long maxBet)
        {
            return RewardBets * maxBet;
        }
    }
}
