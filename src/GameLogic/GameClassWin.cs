namespace GameLogic
{
    /// <summary>
    /// Class of a win record. cwNormal is a coin win below the big-win threshold.
    /// </summary>
    public enum GameClassWin
    {
        cwNormal,
        cwBig,
        cwExtraBig,
        cwUltraBig,
        cw5OfKind,
        cwFreeSpin,
        cwAdvertise
    }
}
