// Stand-in for NGUI: EventDelegate, a callback kept in lists such as UIButton.onClick and UITweener.onFinished.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback callback;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	/// <summary>Delegates are equal when they call the same method on the same target.</summary>
	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		return other != null && object.Equals(callback, other.callback);
	}

	public override int GetHashCode()
	{
		return callback == null ? 0 : callback.GetHashCode();
	}

	public void Execute()
	{
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>Replaces the list's contents with the callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	/// <summary>Appends the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		if (!list.Contains(del))
		{
			list.Add(del);
		}
		return del;
	}

	/// <summary>Runs each delegate of the list as it stands; one removed by an earlier one is skipped, one added waits for the next run.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			if (list.Contains(del))
			{
				del.Execute();
			}
		}
	}
}
