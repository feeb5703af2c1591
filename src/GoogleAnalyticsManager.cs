/// <summary>
/// Passes the shared analytics calls on to SlibBridge, turning levels and purchases into named
/// tracked events.
/// </summary>
public class GoogleAnalyticsManager : IAnalytic
{
  public void SendOfferEvent(string cat, string act, string ev, int val)
  {
    SlibBridge.SendOfferEvent(cat, act, ev, val);
  }

  public void SendUserLevel(int level)
  {
    // For level 7 the event is "level_7" with value 7.
    SlibBridge.TrackEvent(string.Format("level_{0}", level), level);
  }

  public void SendEvent(string eventName, long optInfo = 0)
  {
    SlibBridge.TrackEvent(eventName, optInfo);
  }

  public void SendPurchase(string eventName, string currency, string revenue, string productId)
  {
    // For example, "buy", "USD" and "0.99" give the event "buy_USD_0.99" with value 0; productId
    // is not sent.
    SlibBridge.TrackEvent(string.Format("{0}_{1}_{2}", eventName, currency, revenue), 0);
  }
}
