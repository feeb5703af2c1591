/*
 * Passes the shared analytics calls on to the AppsFlyer SDK, tracking each event by name with an
 * empty value string.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppsflyerAnalytic : IAnalytic
{
  /// <summary>
  /// Starts the SDK with the dev key and bundle identifier from Configuration.Instance, then
  /// records an app launch.
  /// </summary>
  public AppsflyerAnalytic()
  {
    Configuration configuration = Configuration.Instance;
    string devKey = configuration.appsFlyerDevKey;
    AppsFlyer.init(devKey);
    AppsFlyer.setAppID(configuration.bundleIdentifier);
    AppsFlyer.trackAppLaunch();
  }

  public void SendOfferEvent(string cat, string act, string ev, int val)
  {
    // For example, cat "a", act "b", ev "c" and val 2 give the event name
    // "offer_cat_a_act_b_ev_c_val_2".
    AppsFlyer.trackEvent(string.Format("offer_cat_{0}_act_{1}_ev_{2}_val_{3}", cat, act, ev, val), string.Empty);
  }

  public void SendUserLevel(int level)
  {
    AppsFlyer.trackEvent(string.Format("level_{0}", level), string.Empty);
  }

  /// <summary>
  /// optInfo is not passed on; only the name is tracked.
  /// </summary>
  public void SendEvent(string eventName, long optInfo = 0)
  {
    AppsFlyer.trackEvent(eventName, string.Empty);
  }

  /// <summary>
  /// eventName and productId are not used; only revenue and currency go into the af_purchase event.
  /// </summary>
  public void SendPurchase(string eventName, string currency, string revenue, string productId)
  {
    Dictionary<string, string> eventValues = new Dictionary<string, string>();
    eventValues.Add("af_revenue", revenue);
    eventValues.Add("af_currency", currency);
    AppsFlyer.trackRichEvent("af_purchase", eventValues);
  }
}
