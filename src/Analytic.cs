/// <summary>
/// Sends each analytics call to every backend in a shared static array, so callers report an event
/// once and each provider gets it. StartApplication must run first to build the array; until then
/// SendOfferEvent and SendEvent do nothing.
/// </summary>
public static class Analytic
{
  private static IAnalytic[] analitics;

  public static void SendOfferEvent(string cat, string act, string ev, int val)
  {
    if (analitics != null)
      for (var i = 0; i < analitics.Length; ++i)
      {
        analitics[i].SendOfferEvent(cat, act, ev, val);
      }
  }

  public static void SendEvent(string name, long optInfo = 0)
  {
    if (analitics != null)
      for (var i = 0; i < analitics.Length; ++i)
      {
        analitics[i].SendEvent(name, optInfo);
      }
  }

  public static void SendEventFormat(string name, params object[] arguments)
  {
    // The formatted text becomes the event name, and optInfo stays 0.
    SendEvent(string.Format(name, arguments));
  }

  public static void StartApplication()
  {
    // Creating the AppsFlyer backend starts that SDK and tracks a launch, so each call does both
    // again.
    analitics = new IAnalytic[] {new AppsflyerAnalytic(), new GoogleAnalyticsManager(), new TapJoyAnalytic()};
  }

  public static void SendPurchase(string eventName, string currency, string revenue, string productId)
  {
    for (var i = 0; i < analitics.Length; ++i)
    {
      analitics[i].SendPurchase(eventName, currency, revenue, productId);
    }
  }
}
