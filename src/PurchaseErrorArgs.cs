using System;

/// <summary>
/// A failed or cancelled purchase of the native SKU ProductId.
/// </summary>
public class PurchaseErrorArgs : EventArgs
{
    public string ProductId { get; set; }
}
