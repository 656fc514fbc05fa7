/*
 * Sales plus a count and an ex-VAT price total that are stored, not computed.
 */
using System.Collections.Generic;

namespace RenraNia.RENVATRA.Models;

public class ClTurnOver
{
    public List<ClSale>? Sales { get; set; }
    public double? NumberOfSales { get; set; }
    public double? SumOfTotalPriceDKKExVAT { get; set; }
}
