using System;
using System.Collections.Generic;

/// <summary>
/// The one event table every Messenger arity shares, and its checks: an event name keeps one
/// delegate signature, and entries left empty by a removal are dropped.
/// </summary>
public static class MessengerInternal
{
    public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    public static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d))
        {
            eventTable.Add(eventType, null);
        }
        else if (d != null && d.GetType() != listenerBeingAdded.GetType())
        {
            throw new InvalidOperationException(string.Format("Listener of event type {0} has type {2}, but its listeners have type {1}", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
        }
    }

    /// <summary>
    /// Removing from an event with no entry is allowed (the entry is made empty and then dropped).
    /// </summary>
    public static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
    {
        OnListenerAdding(eventType, listenerBeingRemoved);
    }

    public static void OnListenerRemoved(string eventType)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d) && d == null)
        {
            eventTable.Remove(eventType);
        }
    }

    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new InvalidOperationException(string.Format("Broadcasting message {0} but no listener found.", eventType));
        }
    }

    public static Exception CreateBroadcastSignatureException(string eventType)
    {
        return new InvalidOperationException(string.Format("Broadcasting message {0} but listeners have a different signature than the broadcaster.", eventType));
    }
}
