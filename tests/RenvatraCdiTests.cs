/*
 * Runs the whole program against the test database and service, then checks its output and the
 * stored LastReceiptId.
 */
using RenraNia.RegEdit;
using RenraNia.RENVATRA;
using Xunit;

namespace RenraNia.Tests;

public class RenvatraCdiTests
{
    /// <summary>
    /// Captures what the program writes and restores the real console even if the constructor
    /// throws.
    /// </summary>
    private static string Run()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { new ClRenvatraCdi(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    private static void AddTwoReceipts()
    {
        PosDatabase.Clear();
        PosDatabase.AddGroup(12, "Shirts");
        PosDatabase.AddLine(PosDatabase.AddSale(41), 125m, 0m, 25m, "line-41", 12);
        PosDatabase.AddLine(PosDatabase.AddSale(42), 250m, 0m, 25m, "line-42", 12);
    }

    [Fact]
    public void RunPostsNewReceiptsOnceAndStoresTheLastReceiptId()
    {
        AddTwoReceipts();
        TurnoverService.WriteSettings("test-key", 0);
        using var service = new TurnoverService();

        Assert.Contains("SalesAdded        : 2", Run());
        Assert.Equal(42, ClRegEdit.ReadIntegerValue("LastReceiptId", 0));

        // LastReceiptId is now 42, so the second run finds no newer receipts and posts nothing.
        Assert.DoesNotContain("Posting json", Run());
        Assert.Equal(42, ClRegEdit.ReadIntegerValue("LastReceiptId", 0));
    }

    [Fact]
    public void FailedSendLeavesTheLastReceiptId()
    {
        AddTwoReceipts();
        // No service is started, so the post fails and LastReceiptId keeps its value of 7.
        TurnoverService.WriteSettings("test-key", 7);

        Assert.Contains("Fejl : Ikke muligt at sende data.", Run());
        Assert.Equal(7, ClRegEdit.ReadIntegerValue("LastReceiptId", 0));
    }
}
