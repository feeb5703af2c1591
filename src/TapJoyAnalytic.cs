/*
 * Passes the shared analytics calls on to the Tapjoy SDK. Levels go to SetUserLevel and purchases
 * to TrackPurchase.
 */
using TapjoyUnity;

public class TapJoyAnalytic : IAnalytic
{
  public void SendOfferEvent(string cat, string act, string ev, int val)
  {
    Tapjoy.TrackEvent(string.Format("offer_cat_{0}_act_{1}_ev_{2}_val_{3}", cat, act, ev, val), 0);
  }

  public void SendUserLevel(int level)
  {
    Tapjoy.SetUserLevel(level);
  }

  public void SendEvent(string eventName, long optInfo = 0)
  {
    // optInfo is not passed on; the tracked value is always 0.
    Tapjoy.TrackEvent(eventName, 0);
  }

  public void SendPurchase(string eventName, string currency, string revenue, string productId)
  {
    double result;
    // Parsing uses the current culture; if revenue does not parse as a double, no purchase is
    // sent.
    if (double.TryParse(revenue, out result))
    {
      Tapjoy.TrackPurchase(productId, currency, result);
    }
  }
}
