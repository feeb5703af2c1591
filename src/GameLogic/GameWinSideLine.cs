namespace GameLogic
{
    /// <summary>
    /// The side a pay line is counted from.
    /// </summary>
    public enum GameWinSideLine
    {
        slLeft,
        slRight
    }
}
