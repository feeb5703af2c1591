using System;

/// <summary>
/// A platform store as PaymentManager drives it; products are named by native SKU.
/// </summary>
public interface IPurchaseManager
{
    event EventHandler<PurchaseErrorArgs> Error;
    event EventHandler<PurchasedProductEventArgs> PurchasedProduct;

    string DozerCoins1 { get; }
    string DozerCoins2 { get; }
    string DozerCoins3 { get; }
    string DozerCoins4 { get; }

    string FruitTime1 { get; }
    string FruitTime2 { get; }
    string FruitTime3 { get; }

    bool IsInited { get; }

    void Start();

    string GetProductPriceById(string sku);

    void Purchase(string sku);
}
