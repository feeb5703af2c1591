using System.Collections.Generic;

namespace GameLogic
{
    /// <summary>
    /// Everything one spin produced: the reel screen, its pay lines, the classified wins and the
    /// special lines (null when absent). It stays unchanged until the next spin.
    /// </summary>
    public class SpinResult
    {
        private bool specialActionComplete;

        public SlotColumn[] Columns { get; set; }
        public GameLogicList CurrentGameLogic { get; set; }
        public bool NeedToPlayDramaticAnimation { get; set; }
        public int ColumnNumberWithSecondScatter { get; set; }
        public GameWinRecord ExperienceForSpinLine { get; set; }
        public List<GameWinRecord> AllSimpleLines { get; set; }
        public List<GameWinRecord> TotalWin { get; set; }
        public long CurrentWin { get; set; }
        public GameWinRecord FreezeLine { get; set; }
        public GameWinRecord FreespinLine { get; set; }
        public GameWinRecord BonusGameLine { get; set; }
        public GameWinRecord DiamondsLine { get; set; }
        public GameWinRecord AdvertiseLine { get; set; }

        public SpinResult()
        {
            AllSimpleLines = new List<GameWinRecord>();
            TotalWin = new List<GameWinRecord>();
        }

        /// <summary>
        /// Any classified win: coins, five of a kind, free spins or a bonus game.
        /// </summary>
        public bool IsWin()
        {
            return TotalWin.Count > 0;
        }

        public bool IsCompleteSpecialAction()
        {
            return specialActionComplete;
        }

        public void CompleteSpecialAction()
        {
            specialActionComplete = true;
        }
    }
}
