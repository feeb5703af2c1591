/*
 * Checks Messenger's static event registry. Two listeners added for an event that takes a string
 * both receive one broadcast, in the order they were added. A listener or broadcast with no
 * argument, under the same event name, then throws. Listeners are removed at the start and at the
 * end, because the registry outlives the test.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MessengerTests
{
    [Fact]
    public void ListenersGetABroadcastAndAnotherSignatureThrows()
    {
        Messenger.RemoveAllListeners();
        var got = new List<string>();
        Messenger<string>.AddListener("test-event", s => got.Add("first " + s));
        Messenger<string>.AddListener("test-event", s => got.Add("second " + s));

        Messenger<string>.Broadcast("test-event", "hello");

        // Listeners run in the order they were added.
        Assert.Equal(new[] { "first hello", "second hello" }, got);
        Assert.ThrowsAny<Exception>(() => Messenger.AddListener("test-event", () => got.Add("none")));
        Assert.ThrowsAny<Exception>(() => Messenger.Broadcast("test-event"));
        Messenger.RemoveAllListeners();
    }
}
