namespace GameLogic
{
    /// <summary>
    /// The slot mechanics. The scenes store the value as an int, in this order.
    /// </summary>
    public enum GameLogicList
    {
        glMythicMaiden,
        glAngler,
        glStarburst
    }
}
