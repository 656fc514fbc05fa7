/*
 * Holds a result message and counts of sales and sales lines added or ignored.
 */
namespace RenraNia.RENVATRA.Data;

public class ClResponse
{
    public string? Message { get; set; }
    
    public int SalesAdded { get; set; }

    public int SalesIgnored { get; set; }

    public int SalesLinesAdded  { get; set; }

    public int SalesLinesIgnored { get; set; }
}
