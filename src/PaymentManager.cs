/*
 * Wraps a store purchase manager as a singleton service. UniqueAwake creates a
 * StorePurchaseManager, subscribes to its events and starts it. The SKU, price and Purchase
 * members read that manager, so they need UniqueAwake to have run first. Purchase logs the start
 * and forwards the SKU. A completed purchase bumps a persisted counter, sends revenue analytics
 * and raises PurchaseSucceeded with the coins found for the SKU. Store errors are passed on as
 * PurchaseError.
 */
using System;
using System.Globalization;

/// <summary>
/// The purchase service every buyer calls: wraps the platform store (a PurchaseManager), counts
/// completed purchases and reports them with native SKUs. Dozer packs credit dozerCoins.
/// </summary>
public class PaymentManager : BaseGenericSingleton<PaymentManager>
{
    private const string PURCHASE_COUNT_KEY = "PurchaseCount";

    /// <summary>
    /// Coins bought by the four dozer packs, in order.
    /// </summary>
    public long[] dozerCoins = { 50, 150, 400, 1000 };

    private IPurchaseManager purchaseManager;

    public event EventHandler<PurchaseArgs> PurchaseSucceeded;
    public event EventHandler<PurchaseErrorArgs> PurchaseError;

    public bool IsInitialized
    {
        // Stays false until the store reports a successful load, because IsInited comes from the
        // manager.
        get { return purchaseManager != null && purchaseManager.IsInited; }
    }

    public int PurchaseCount
    {
        get { return PersistenceManager.GetInt(PURCHASE_COUNT_KEY); }
    }

    public string DozerCoins1 { get { return purchaseManager.DozerCoins1; } }
    public string DozerCoins2 { get { return purchaseManager.DozerCoins2; } }
    public string DozerCoins3 { get { return purchaseManager.DozerCoins3; } }
    public string DozerCoins4 { get { return purchaseManager.DozerCoins4; } }

    public string FruitTime1 { get { return purchaseManager.FruitTime1; } }
    public string FruitTime2 { get { return purchaseManager.FruitTime2; } }
    public string FruitTime3 { get { return purchaseManager.FruitTime3; } }

    public void Purchase(string sku, PurchaseSource source)
    {
        Analytic.SendEventFormat("purchase_start_{0}_{1}", source, sku);
        purchaseManager.Purchase(sku);
    }

    public string GetProductPriceById(string sku)
    {
        return purchaseManager.GetProductPriceById(sku);
    }

    /// <summary>
    /// Store SKU of a config product id, e.g. "tier_5" gives "&lt;bundleIdentifier&gt;.tier_5".
    /// </summary>
    public string GetNativeSku(string productId)
    {
        return string.Format("{0}.{1}", Configuration.Instance.bundleIdentifier, productId);
    }

    protected override void UniqueAwake()
    {
        base.UniqueAwake();
        purchaseManager = new StorePurchaseManager(this);
        purchaseManager.Error += PurchaseManager_Error;
        purchaseManager.PurchasedProduct += PurchaseManager_PurchasedProduct;
        purchaseManager.Start();
    }

    protected void OnDestroy()
    {
        // The check covers a destroy that happens before UniqueAwake set the manager.
        if (purchaseManager != null)
        {
            purchaseManager.Error -= PurchaseManager_Error;
            purchaseManager.PurchasedProduct -= PurchaseManager_PurchasedProduct;
        }
    }

    private long GetCoins(string sku)
    {
        // Matches the SKU against the four dozer SKUs by position, so dozerCoins must list its
        // amounts in the same order. For example, the third SKU gives 400, and any other SKU, such
        // as a fruit-time one, gives 0.
        string[] dozerSkus = { DozerCoins1, DozerCoins2, DozerCoins3, DozerCoins4 };
        int index = Array.IndexOf(dozerSkus, sku);
        return index >= 0 ? dozerCoins[index] : 0;
    }

    private void PurchaseManager_Error(object sender, PurchaseErrorArgs e)
    {
        var handler = PurchaseError;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    private void PurchaseManager_PurchasedProduct(object sender, PurchasedProductEventArgs e)
    {
        // Counts and saves before raising the event, so a handler that reads PurchaseCount already
        // sees this purchase.
        PersistenceManager.SetInt(PURCHASE_COUNT_KEY, PurchaseCount + 1);
        PersistenceManager.Save();
        // The price is written in invariant culture, so the decimal point does not depend on the
        // device locale.
        Analytic.SendPurchase("purchase", e.CurrencyCode, e.Price.ToString(CultureInfo.InvariantCulture), e.ProductId);

        var handler = PurchaseSucceeded;
        if (handler != null)
        {
            handler(this, new PurchaseArgs { ProductId = e.ProductId, Coins = GetCoins(e.ProductId) });
        }
    }
}
