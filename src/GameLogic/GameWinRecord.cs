namespace GameLogic
{
    /// <summary>
    /// One win of a spin: a pay line (one cell per reel) or the cells of special symbols.
    /// </summary>
    public class GameWinRecord
    {
        public GameWinCellRecord[] cells;
        public GameTypeWin type;
        public GameClassWin classWin;
        public long value;
        public GameWinSideLine lineSide;
        public int betline_id;

        public GameWinRecord(GameTypeWin type, GameClassWin classWin, long value, GameWinCellRecord[] cells)
        {
            this.type = type;
            this.classWin = classWin;
            this.value = value;
            this.cells = cells;
        }
    }
}
