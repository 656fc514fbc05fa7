/*
 * Runs ClMySql against rows that PosDatabase writes. GetData reads receipts whose BonId is above
 * the given checkpoint and turns gross prices into net prices with VAT. It takes at most 250
 * receipts per batch and reports the last BonId it took, so passing that back reads the rest. A
 * line that cannot be read ends the batch before its receipt.
 */
using RenraNia.Mysql;
using Xunit;

namespace RenraNia.Tests;

public class MySqlTests
{
    /// <summary>
    /// Asserts that the connection opened, so a database problem fails here instead of showing up
    /// later as a data mismatch.
    /// </summary>
    private static ClMySql Connect()
    {
        var mySql = new ClMySql();
        Assert.True(mySql.Connect(PosDatabase.Host, PosDatabase.Port, PosDatabase.UserName, PosDatabase.Password, PosDatabase.DataBase));
        return mySql;
    }

    [Fact]
    public void GetDataReadsNewerReceiptsWithNetPricesAndVat()
    {
        PosDatabase.Clear();
        PosDatabase.AddGroup(12, "Shirts");
        // BonIds go in as 10, 30, 20. Checkpoint 10 drops the first, and the result lists 20
        // before 30 even though 30 was inserted first.
        PosDatabase.AddSale(10);
        var third = PosDatabase.AddSale(30);
        var second = PosDatabase.AddSale(20);
        PosDatabase.AddLine(second, 125m, 12.5m, 25m, "line-1", 12);
        // This line has no GuId, and the read gives it an empty UniqueId, as asserted below.
        PosDatabase.AddLine(second, 50m, 5m, 0m, null, 12);
        PosDatabase.AddLine(third, 80m, 0m, 25m, "line-3", 12);
        var mySql = Connect();

        var turnOver = mySql.GetData(10, "Shop T3", out var newReceiptId);
        mySql.DisConnect();

        Assert.Equal(2, turnOver.NumberOfSales);
        Assert.Equal(30, newReceiptId);
        Assert.Equal(new[] { "20", "30" }, turnOver.Sales!.Select(s => s.ReceiptNumber));
        var sale = turnOver.Sales![0];
        Assert.Equal(("Shop T3", "CashRegister3", "sale-20"), (sale.ShopId, sale.PosNumber, sale.UniqueId));
        Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0), sale.TransactionDateTime);

        var taxed = sale.SalesLines![0];
        // Price 125 with 25% tax gives 125 / 1.25 = 100 ex VAT and 25 VAT, and the rabat 12.5
        // becomes -12.5 / 1.25 = -10.
        Assert.Equal((100d, 25d, -10d), (taxed.TotalPriceDKKExVAT, taxed.VATDKK, taxed.TotalDiscountDKKExVAT));
        Assert.Equal(("line-1", "12", "Shirts", "5701234", 2), (taxed.UniqueId, taxed.ItemGroupNumber, taxed.ItemGroupName, taxed.ItemNumber, taxed.Quantity));
        var untaxed = sale.SalesLines[1];
        Assert.Equal((50d, 0d, -5d, ""), (untaxed.TotalPriceDKKExVAT, untaxed.VATDKK, untaxed.TotalDiscountDKKExVAT, untaxed.UniqueId));
        // The third receipt's 80 at 25% adds 64, so the sum spans both receipts: 100 + 50 + 64.
        Assert.Equal(100d + 50d + 64d, turnOver.SumOfTotalPriceDKKExVAT!.Value, 3);
    }

    [Fact]
    public void BatchHoldsAtMost250ReceiptsAndTheNextCallFetchesTheRest()
    {
        PosDatabase.Clear();
        for (var bonId = 1; bonId <= 260; bonId++)
            PosDatabase.AddSale(bonId);
        var mySql = Connect();

        var first = mySql.GetData(0, "Shop", out var checkpoint);
        var rest = mySql.GetData(checkpoint, "Shop", out var lastCheckpoint);
        var none = mySql.GetData(lastCheckpoint, "Shop", out var unchanged);
        mySql.DisConnect();

        // Receipts 1 to 250 fill the first batch and 251 to 260 the second. A third call returns
        // nothing and keeps 260.
        Assert.Equal((250d, 250), (first.NumberOfSales!.Value, checkpoint));
        Assert.Equal((10d, 260), (rest.NumberOfSales!.Value, lastCheckpoint));
        Assert.Equal((0d, 260), (none.NumberOfSales!.Value, unchanged));
    }

    [Fact]
    public void AFailedLineReadStopsTheBatchBeforeThatReceiptAndTheNextCallReadsIt()
    {
        PosDatabase.Clear();
        PosDatabase.AddGroup(12, "Shirts");
        PosDatabase.AddLine(PosDatabase.AddSale(20), 100m, 0m, 0m, "line-20", 12);
        // Group 99 does not exist yet, so reading receipt 30's line fails and the batch stops at
        // 20.
        PosDatabase.AddLine(PosDatabase.AddSale(30), 100m, 0m, 0m, "line-30", 99);
        PosDatabase.AddLine(PosDatabase.AddSale(40), 100m, 0m, 0m, "line-40", 12);
        var mySql = Connect();

        var stopped = mySql.GetData(10, "Shop", out var checkpoint);
        // With the group added, the call from checkpoint 20 reads receipts 30 and 40.
        PosDatabase.AddGroup(99, "Hats");
        var rest = mySql.GetData(checkpoint, "Shop", out var lastCheckpoint);
        mySql.DisConnect();

        Assert.Equal((1d, 20, 1), (stopped.NumberOfSales!.Value, checkpoint, stopped.Sales![0].SalesLines!.Count));
        Assert.Equal((2d, 40), (rest.NumberOfSales!.Value, lastCheckpoint));
        Assert.All(rest.Sales!, sale => Assert.Single(sale.SalesLines!));
    }

    [Fact]
    public void ConnectFailsOnAWrongPassword()
    {
        Assert.False(new ClMySql().Connect(PosDatabase.Host, PosDatabase.Port, PosDatabase.UserName, "wrong", PosDatabase.DataBase));
    }
}
