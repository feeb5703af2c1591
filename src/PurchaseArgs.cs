using System;

/// <summary>
/// A completed purchase: the native SKU and the coins it bought (0 when the buyer grants its own).
/// </summary>
public class PurchaseArgs : EventArgs
{
    public string ProductId { get; set; }

    public long Coins { get; set; }
}
