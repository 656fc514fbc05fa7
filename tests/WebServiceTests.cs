/*
 * Posts ClData's sample turnover through ClWebService to the turnover service and checks success,
 * counts and failures.
 */
using RenraNia.RENVATRA.Data;
using RenraNia.RENVATRA.WebService;
using Xunit;

namespace RenraNia.Tests;

public class WebServiceTests
{
    [Fact]
    public void PostTurnoverJsonReturnsTheServiceCounts()
    {
        TurnoverService.WriteSettings("test-key", 0);
        using var service = new TurnoverService();

        // A new service process has seen no ids yet, so the sample's one sale and three lines all
        // count as added.
        Assert.True(new ClWebService("test-key").PostTurnoverJson(ClData.BuildTestData(), true, out var response));
        Assert.Equal((1, 3, 0, 0), (response!.SalesAdded, response.SalesLinesAdded, response.SalesIgnored, response.SalesLinesIgnored));
    }

    [Fact]
    public void PostTurnoverJsonFailsWhenRefusedOrNothingListens()
    {
        // With an empty key, the service refuses the post with 401, so PostTurnoverJson returns
        // false.
        TurnoverService.WriteSettings("", 0);
        using (new TurnoverService())
            Assert.False(new ClWebService("").PostTurnoverJson(ClData.BuildTestData(), true, out _));

        Assert.False(new ClWebService("test-key").PostTurnoverJson(ClData.BuildTestData(), true, out _));
    }
}
