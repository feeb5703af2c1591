namespace GameLogic
{
    /// <summary>
    /// What a win record pays: coins on a pay line, experience, free spins, or a bonus game.
    /// </summary>
    public enum GameTypeWin
    {
        wtLine,
        wtExperience,
        wtFreespin,
        wtBonus
    }
}
