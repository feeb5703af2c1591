/*
 * Checks PaymentManager purchases. A purchase with no payment raises PurchaseError. One with
 * IOSInAppPurchaseManager.PayNext set raises PurchaseSucceeded with the coins, counts the purchase
 * and reports it to AppsFlyer and Tapjoy.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests
{
    [Fact]
    public void UnpaidPurchaseFailsAndAPaidOneSucceedsWithItsCoinsCountedAndReported()
    {
        TestGame.Start(TestGame.NewDataFolder());
        var payments = PaymentManager.Instance;
        PurchaseErrorArgs error = null;
        PurchaseArgs bought = null;
        payments.PurchaseError += (s, e) => error = e;
        payments.PurchaseSucceeded += (s, e) => bought = e;
        Assert.True(payments.IsInitialized);

        payments.Purchase(payments.DozerCoins2, PurchaseSource.Dozer);
        // Results are only checked after an engine frame runs.
        EngineHost.Frame();
        Assert.Equal("dozer_coins_2", error.ProductId);
        Assert.Null(bought);

        IOSInAppPurchaseManager.PayNext = true;
        payments.Purchase(payments.DozerCoins2, PurchaseSource.Dozer);
        EngineHost.Frame();
        // The product gives 150 coins, and the count counts only the successful purchase.
        Assert.Equal(150, bought.Coins);
        Assert.Equal(1, payments.PurchaseCount);
        Assert.Contains(AppsFlyer.RichEvents, e => e.Key == "af_purchase" && e.Value["af_revenue"] == "0.99");
        Assert.Contains(TapjoyUnity.Tapjoy.Purchases, p => p[0] == "dozer_coins_2");
    }
}
