/*
 * Event data holding the coin total a minigame reports when it finishes.
 */
using System;

public class MiniGameFinishEventArgs : EventArgs
{
    #region Properties

    public long Coins { get; set; }

    #endregion
}
