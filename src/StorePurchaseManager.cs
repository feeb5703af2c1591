using UnityEngine;

/// <summary>
/// Purchases through the in-app store plug-in. Init connects to the store; a failed connection is
/// retried once the device is online. Prices are the store's localized texts.
/// </summary>
public class StorePurchaseManager : PurchaseManager
{
    private readonly IOSInAppPurchaseManager store = IOSInAppPurchaseManager.Instance;

    public StorePurchaseManager(MonoBehaviour contextBehaviour)
        : base(contextBehaviour)
    {
        store.StoreLoaded += Store_StoreLoaded;
        store.PurchaseSucceeded += OnPurchasedProduct;
        store.PurchaseFailed += Store_PurchaseFailed;
    }

    public override string GetProductPriceById(string sku)
    {
        return store.GetProductById(sku).localizedPrice;
    }

    public override void Purchase(string sku)
    {
        store.BuyProduct(sku);
    }

    protected override void Init()
    {
        store.LoadStore();
    }

    private void Store_StoreLoaded(bool loaded)
    {
        IsInited = loaded;
        if (!loaded)
        {
            OnInitFailed();
        }
    }

    private void Store_PurchaseFailed(string sku, string reason)
    {
        OnError(sku);
    }
}
