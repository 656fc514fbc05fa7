/*
 * Builds a fixed in-memory turnover for testing: one sale holding three lines. The two totals are
 * then derived from the sale list rather than typed in, so they stay consistent with the lines.
 */
using RenraNia.RENVATRA.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenraNia.RENVATRA.Data;

public static class ClData
{
    public static ClTurnOver BuildTestData()
    {
        var turnOver = new ClTurnOver
        {
            Sales = new List<ClSale>
            {
                new ClSale
                {
                    UniqueId = "20171223163300-2273828342", ShopId = "CASC T3", PosNumber = "3",
                    TransactionDateTime = new DateTime(2017, 6, 30, 15, 1, 22),
                    ReceiptNumber = "20170630002784",
                    SalesLines = new List<ClSalesLines>
                    {
                        new ClSalesLines
                        {
                            // Line ids extend the sale id with a running suffix. The second line
                            // is a return, with negative quantity, price and VAT.
                            UniqueId = "20171223163300-2273828342-1", TransactionId = "1",  
                            ItemGroupNumber = "012", ItemGroupName = "Shirts", Quantity = 2, TotalPriceDKKExVAT = 160,
                            TotalDiscountDKKExVAT = 32, VATDKK = 40
                        },
                        new ClSalesLines
                        {
                            UniqueId = "20171223163300-2273828342-2", TransactionId = "2",  
                            ItemGroupNumber = "012", ItemGroupName = "Shirts", Quantity = -1, TotalPriceDKKExVAT = -96,
                            TotalDiscountDKKExVAT = 0, VATDKK = -24
                        },
                        new ClSalesLines
                        {
                            UniqueId = "20171223163300-2273828342-3", TransactionId = "3",  
                            ItemGroupNumber = "022", ItemGroupName = "Jeans", Quantity = 1, TotalPriceDKKExVAT = 719.20,
                            TotalDiscountDKKExVAT = 0, VATDKK = 179.80
                        }
                    }
                }
            },

        };
        // Counts sales, not lines, so this is 1 here.
        turnOver.NumberOfSales = turnOver.Sales.Count;
        // Adds only the ex-VAT prices of all lines, without netting in discounts or VAT: 160 - 96
        // + 719.20 = 783.20.
        turnOver.SumOfTotalPriceDKKExVAT = turnOver.Sales.Sum(s => s.SalesLines.Sum(sl => sl.TotalPriceDKKExVAT));
        return turnOver;
    }
}
