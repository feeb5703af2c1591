using System.Collections.Generic;
using Xunit;

public class ActionsTests
{
    [Fact]
    public void LinearChainWaitsForItsJoinAndBreakingTheConnectionStopsIt()
    {
        var log = new List<string>();
        var join = new CounterAction(2);
        var chain = new LinearMultyAction(new FunctionalityAction(() => log.Add("first")), join, new FunctionalityAction(() => log.Add("second")));
        chain.NextAction = new FunctionalityAction(() => log.Add("after"));

        chain.Execute();
        Assert.Equal(new[] { "first" }, log);
        join.Execute();
        Assert.Equal(new[] { "first", "second", "after" }, log);

        var waiting = new CounterAction(2);
        new LinearMultyAction(waiting, new FunctionalityAction(() => log.Add("stopped"))).Execute();
        waiting.BreakConnections();
        waiting.Execute();
        Assert.DoesNotContain("stopped", log);
    }

    [Fact]
    public void ParallelActionsContinueOnceAllHaveFinished()
    {
        var log = new List<string>();
        var slow = new CounterAction(2);
        var parallel = new ParallelMultyAction(new FunctionalityAction(() => log.Add("fast")), slow);
        parallel.NextAction = new FunctionalityAction(() => log.Add("joined"));

        parallel.Execute();
        Assert.Equal(new[] { "fast" }, log);
        slow.Execute();
        Assert.Equal(new[] { "fast", "joined" }, log);
    }
}
