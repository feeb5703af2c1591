/*
 * Serves as the base for store-specific purchase managers: subclasses supply Init, prices and
 * Purchase, and report results through OnError and OnPurchasedProduct, which raise the Error and
 * PurchasedProduct events. Start runs Init once and, if it throws, only sends an analytic event. A
 * subclass that calls OnInitFailed starts a coroutine on the context behaviour that waits for
 * connectivity and then runs Init again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public abstract class PurchaseManager : IPurchaseManager
{
    private MonoBehaviour contextBehaviour;

    /// <summary>
    /// contextBehaviour hosts the retry coroutine, so it must stay active and alive for a retry to
    /// run.
    /// </summary>
    protected PurchaseManager(MonoBehaviour contextBehaviour)
    {
        this.contextBehaviour = contextBehaviour;

        DozerCoins1 = "dozer_coins_1";
        DozerCoins2 = "dozer_coins_2";
        DozerCoins3 = "dozer_coins_3";
        DozerCoins4 = "dozer_coins_4";

        FruitTime1 = "fruit_time_1";
        FruitTime2 = "fruit_time_2";
        FruitTime3 = "fruit_time_3";
    }

    public event EventHandler<PurchaseErrorArgs> Error;
    public event EventHandler<PurchasedProductEventArgs> PurchasedProduct;

    public abstract string GetProductPriceById(string sku);

    public abstract void Purchase(string sku);

    #region Configure

    public virtual void Start()
    {
        try
        {
            Init();
        }
        catch
        {
            Analytic.SendEvent("Error during payment manager initialization", 104);
        }
    }

    #region Product ids

    public string DozerCoins1 { get; protected set; }
    public string DozerCoins2 { get; protected set; }
    public string DozerCoins3 { get; protected set; }
    public string DozerCoins4 { get; protected set; }

    public string FruitTime1 { get; protected set; }
    public string FruitTime2 { get; protected set; }
    public string FruitTime3 { get; protected set; }

    #endregion

    public bool IsInited { get; protected set; }

    protected abstract void Init();

    protected void OnInitFailed()
    {
        contextBehaviour.StartCoroutine(ReInitCoroutine());
    }

    private IEnumerator ReInitCoroutine()
    {
        // Polls every 2 seconds while there is no network; an exception from this second Init is
        // not caught here.
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return new WaitForSeconds(2);
        }

        Init();
    }

    protected void OnError(string id)
    {
        var handler = Error;
        if (handler != null)
        {
            var args = new PurchaseErrorArgs { ProductId = id };
            handler(this, args);
        }
        
    }

    protected void OnPurchasedProduct(string id)
    {
        var handler = PurchasedProduct;
        // The product is looked up even when no handler is attached, and its currency code and
        // price go into the event args.
        IOSProductTemplate appleProduct = IOSInAppPurchaseManager.Instance.GetProductById(id);
        if (handler != null)
        {
            handler(this, new PurchasedProductEventArgs(id, appleProduct.currencyCode, appleProduct.price));
        }
    }
    #endregion
}
