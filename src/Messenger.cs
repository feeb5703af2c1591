//------------------------------------------------------------------

using System.Collections.Generic;

/// <summary>
/// Parameterless handlers are stored as combined Callback delegates, one entry per event name. The
/// generic classes below hold the same table from MessengerInternal, so adding a second signature
/// under the same name fails at the cast.
/// </summary>
public static class Messenger
{
    #region Internal variables

    //Disable the unused variable warning
    #pragma warning disable 414

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    #pragma warning restore 414

    #endregion

    #region Public functions

    //No parameters
    public static void AddListener(string eventType, Callback handler)
    {
        // The indexer read on the next line throws KeyNotFoundException when eventType has no
        // entry, so an entry must exist by the time that line runs.
        MessengerInternal.OnListenerAdding(eventType, handler);
        // A null entry casts to null, and null plus handler yields just handler. An entry of
        // another delegate type throws InvalidCastException. Adding the same handler twice makes
        // it run twice per broadcast.
        eventTable[eventType] = ((Callback)eventTable[eventType]) + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        // Subtraction removes the last matching occurrence of handler, and removing the only one
        // stores null under the key.
        eventTable[eventType] = ((Callback)eventTable[eventType]) - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void RemoveAllListeners()
    {
        // Clearing the shared dictionary drops the listeners of every Messenger class that holds
        // it, whatever their parameter count.
        eventTable.Clear();
    }

    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        System.Delegate d;
        // A broadcast for an event with no entry does nothing.
        if (eventTable.TryGetValue(eventType, out d))
        {
            // The as operator gives null both for a null entry and for a delegate of another
            // signature, and both cases reach the exception below.
            var callback = d as Callback;

            if (callback != null)
            {
                // Handlers run in the order they were added. If one throws, the ones after it are
                // skipped for this broadcast.
                callback.Invoke();
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

    #endregion
}

//------------------------------------------------------------------

public static class Messenger<T>
{
    #region Internal variables

    //Disable the unused variable warning
    #pragma warning disable 414

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    #pragma warning restore 414

    #endregion

    #region Public functions

    //Single parameter
    public static void AddListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The same rules as the parameterless version apply, so an entry created through another
        // arity makes this cast throw.
        eventTable[eventType] = ((Callback<T>)eventTable[eventType]) + handler;
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = ((Callback<T>)eventTable[eventType]) - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // An event name registered with another arity lands here and throws, so each name must
            // be broadcast with the arity it was registered with.
            var callback = d as Callback<T>;

            if (callback != null)
            {
                // The same arg1 is passed to every combined handler.
                callback.Invoke(arg1);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

    #endregion
}

//------------------------------------------------------------------

public static class Messenger<T, U>
{
    #region Internal variables

    //Disable the unused variable warning
    #pragma warning disable 414

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    #pragma warning restore 414

    #endregion

    #region Public functions

    //Two parameters
    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // A Callback<T, U> entry can only be combined with another Callback<T, U>. Any other
        // stored type throws at the cast.
        eventTable[eventType] = ((Callback<T, U>)eventTable[eventType]) + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = ((Callback<T, U>)eventTable[eventType]) - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // A null entry left after all handlers were removed also fails this test and throws.
            var callback = d as Callback<T, U>;

            if (callback != null)
            {
                callback.Invoke(arg1, arg2);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

    #endregion
}

//------------------------------------------------------------------

public static class Messenger<T, U, V>
{
    #region Internal variables

    //Disable the unused variable warning
    #pragma warning disable 414

    private static Dictionary<string, System.Delegate> eventTable = MessengerInternal.eventTable;

    #pragma warning restore 414

    #endregion

    #region Public functions

    //Three parameters
    public static void AddListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // As with the other arities, a duplicate handler is added again rather than ignored.
        eventTable[eventType] = ((Callback<T, U, V>)eventTable[eventType]) + handler;
    }

    public static void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        MessengerInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = ((Callback<T, U, V>)eventTable[eventType]) - handler;
        MessengerInternal.OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Only an exact Callback<T, U, V> match passes this test.
            var callback = d as Callback<T, U, V>;

            if (callback != null)
            {
                callback.Invoke(arg1, arg2, arg3);
            }
            else
            {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }

    #endregion
}
