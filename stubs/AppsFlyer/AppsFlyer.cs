// Stand-in for the AppsFlyer analytics SDK: keeps what it was sent.
using System.Collections.Generic;

public static class AppsFlyer
{
	/// <summary>Host side: the dev key, app id and launch count it was given.</summary>
	public static string DevKey;
	public static string AppId;
	public static int Launches;
	/// <summary>Host side: every tracked event, in order, with its value ("" for plain events).</summary>
	public static readonly List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();
	/// <summary>Host side: every rich event, in order, with its values.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> RichEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	/// <summary>Host side: forgets what it was sent.</summary>
	public static void Reset()
	{
		DevKey = AppId = null;
		Launches = 0;
		Events.Clear();
		RichEvents.Clear();
	}

	public static void init(string devKey)
	{
		DevKey = devKey;
	}

	public static void setAppID(string appId)
	{
		AppId = appId;
	}

	public static void trackAppLaunch()
	{
		Launches++;
	}

	public static void trackEvent(string eventName, string eventValue)
	{
		Events.Add(new KeyValuePair<string, string>(eventName, eventValue));
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		RichEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
	}
}
