using System;

/// <summary>
/// A store purchase with the product's price, as revenue analytics need it.
/// </summary>
public class PurchasedProductEventArgs : EventArgs
{
    public PurchasedProductEventArgs(string productId, string currencyCode, float price)
    {
        ProductId = productId;
        CurrencyCode = currencyCode;
        Price = price;
    }

    public string ProductId { get; private set; }

    public string CurrencyCode { get; private set; }

    public float Price { get; private set; }
}
