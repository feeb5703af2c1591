// Stand-in for the Vungle ad SDK: static calls, events raised at the next frame; an advert is available as on a device unless the host takes it away.
using System;
using System.Collections.Generic;

public static class Vungle
{
	/// <summary>Host side (tests): while true (the default) an advert is available and plays when asked.</summary>
	public static bool AdvertAvailable = true;
	/// <summary>Host side (tests): a played advert reports its call to action as clicked.</summary>
	public static bool ClickOnShow;

	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;
	public static event Action<string> onLogEvent;

	/// <summary>Host side: back to the start state (an advert available, no click, no listeners).</summary>
	public static void Reset()
	{
		AdvertAvailable = true;
		ClickOnShow = false;
		onAdFinishedEvent = null;
		adPlayableEvent = null;
		onLogEvent = null;
	}

	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
		bool playable = AdvertAvailable;
		NativeCallbacks.Post(delegate
		{
			if (adPlayableEvent != null) adPlayableEvent(playable);
		});
	}

	public static void setLogEnable(bool enable)
	{
	}

	public static void onPause()
	{
	}

	public static void onResume()
	{
	}

	public static bool isAdvertAvailable()
	{
		return AdvertAvailable;
	}

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		bool played = AdvertAvailable;
		AdFinishedEventArgs finished = new AdFinishedEventArgs { WasCallToActionClicked = ClickOnShow };
		NativeCallbacks.Post(delegate
		{
			if (!played)
			{
				if (onLogEvent != null) onLogEvent("no advert available");
			}
			else if (onAdFinishedEvent != null) onAdFinishedEvent(finished);
		});
	}
}

public class AdFinishedEventArgs : EventArgs
{
	public bool WasCallToActionClicked { get; set; }
}

public enum VungleAdOrientation
{
	Portrait
}
