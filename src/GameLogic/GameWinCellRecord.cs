namespace GameLogic
{
    /// <summary>
    /// One reel cell: column, visible row (0 is the bottom) and whether it is part of the win.
    /// </summary>
    public struct GameWinCellRecord
    {
        public int col;
        public int row;
        public bool win;

        public GameWinCellRecord(int col, int row, bool win)
        {
            this.col = col;
            this.row = row;
            this.win = win;
        }
    }
}
