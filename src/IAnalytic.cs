/// <summary>
/// One analytics service that Analytic forwards every event to.
/// </summary>
public interface IAnalytic
{
    void SendOfferEvent(string cat, string act, string ev, int val);

    void SendEvent(string eventName, long optInfo = 0);

    void SendPurchase(string eventName, string currency, string revenue, string productId);
}
