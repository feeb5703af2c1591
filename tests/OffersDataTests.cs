/*
 * Checks OffersUtils helpers: Compare with its operators, and parsing of the tier number. The
 * assembly-wide attribute here runs every test class one at a time, since they share the engine's
 * static state.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OffersDataTests
{
    [Fact]
    public void CompareFollowsItsOperatorsAndRefusesOthers()
    {
        Assert.True(OffersUtils.Compare("<=", 3, 3));
        Assert.False(OffersUtils.Compare(">", 2, 3));
        Assert.True(OffersUtils.Compare("!=", "a", "b"));
        // "=>" is not one of Compare's operators, so it throws.
        Assert.Throws<ArgumentException>(() => OffersUtils.Compare("=>", 1, 1));
    }

    [Fact]
    public void TierNumberIsTheTailAfterTheLastUnderscore()
    {
        Assert.Equal(5, OffersUtils.GetTierNum("price_tier_5"));
        // A tail that is not a number gives 0, and null gives -1.
        Assert.Equal(0, OffersUtils.GetTierNum("tier_x"));
        Assert.Equal(-1, OffersUtils.GetTierNum(null));
    }
}
