/*
 * Checks the sample turnover from ClData.BuildTestData: one sale with three lines, summing 783.2
 * DKK ex VAT.
 */
using RenraNia.RENVATRA.Data;
using Xunit;

namespace RenraNia.Tests;

public class DataTests
{
    [Fact]
    public void SampleTurnoverHoldsOneSaleWithThreeLines()
    {
        var turnOver = ClData.BuildTestData();

        Assert.Equal(1, turnOver.NumberOfSales);
        Assert.Equal(3, Assert.Single(turnOver.Sales).SalesLines!.Count);
        Assert.Equal(783.2, turnOver.SumOfTotalPriceDKKExVAT!.Value, 6);
    }
}
