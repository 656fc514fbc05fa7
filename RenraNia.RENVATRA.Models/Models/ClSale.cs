/*
 * One sale with shop and POS identifiers, unique id, receipt number, timestamp and an optional
 * list of lines.
 */
using System;
using System.Collections.Generic;

namespace RenraNia.RENVATRA.Models;

public class ClSale
{
    public string? ShopId { get; set; }
    public string? PosNumber { get; set; }

    public string? UniqueId { get; set; }

    public DateTime TransactionDateTime { get; set; }

    public string? ReceiptNumber { get; set; }

    
    public List<ClSalesLines>? SalesLines { get; set; }
}
