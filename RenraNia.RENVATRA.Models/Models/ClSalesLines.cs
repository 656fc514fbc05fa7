/*
 * One line of a sale: item and group identifiers, a quantity, and DKK amounts stored as doubles.
 */
namespace RenraNia.RENVATRA.Models;

public class ClSalesLines
{
    public string? UniqueId { get; set; }
    public string? TransactionId { get; set; }

    public string? ItemNumber { get; set; }
    public string? ItemName { get; set; }
    public string? ItemGroupNumber { get; set; }

    public string? ItemGroupName { get; set; }

    public string? ContractTurnoverGroup { get; set; }
    /// <summary>
    /// Signed: a return uses a negative quantity and negative amounts, as in the test data.
    /// </summary>
    public int Quantity { get; set; }
    public double TotalPriceDKKExVAT { get; set; }
    public double TotalDiscountDKKExVAT { get; set; }
    public double VATDKK { get; set; }
}
