namespace GameLogic
{
    /// <summary>
    /// Mode of a spin: normal play or a free spin.
    /// </summary>
    public enum GameState
    {
        gsNormal,
        gsFreespin
    }
}
