// Stand-in for the airport's turnover service, which cannot be reached from here. It listens on
// the loopback address and port given as its argument (for example 127.0.0.1:8765) and serves
// POST /api/v1/turnover as ClWebService uses it: it keeps the UniqueIds of the sales and lines it
// has added while it runs, and answers a ClResponse with what it added and ignored.
using System.Net;
using Newtonsoft.Json;
using RenraNia.RENVATRA.Data;
using RenraNia.RENVATRA.Models;

var listener = new HttpListener();
listener.Prefixes.Add($"http://{args[0]}/api/v1/");
listener.Start();
Console.WriteLine($"Turnover service stand-in listening on http://{args[0]}/api/v1/");

var saleIds = new HashSet<string>();
var lineIds = new HashSet<string>();
while (true)
{
    var context = listener.GetContext();
    string body;
    using (var reader = new StreamReader(context.Request.InputStream))
        body = reader.ReadToEnd();
    var (status, reply) = Answer(context.Request, body);
    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath}: {status}, {reply}");
    context.Response.StatusCode = status;
    context.Response.ContentType = "application/json";
    using var writer = new StreamWriter(context.Response.OutputStream);
    writer.Write(reply);
}

(int, string) Answer(HttpListenerRequest request, string body)
{
    if (string.IsNullOrEmpty(request.Headers["Authorization"]))
        return (401, "{\"Message\":\"Missing authorization key\"}");

    ClTurnOver? turnOver;
    try
    {
        turnOver = JsonConvert.DeserializeObject<ClTurnOver>(body);
    }
    catch (JsonException)
    {
        turnOver = null;
    }
    if (turnOver == null)
        return (400, "{\"Message\":\"Body is not a turnover\"}");

    var response = new ClResponse();
    foreach (var sale in turnOver.Sales ?? new List<ClSale>())
    {
        if (Store(saleIds, sale.UniqueId)) response.SalesAdded++; else response.SalesIgnored++;
        foreach (var line in sale.SalesLines ?? new List<ClSalesLines>())
            if (Store(lineIds, line.UniqueId)) response.SalesLinesAdded++; else response.SalesLinesIgnored++;
    }
    response.Message = $"Received {turnOver.Sales?.Count ?? 0} sales, sum {turnOver.SumOfTotalPriceDKKExVAT} DKK ex VAT";
    return (200, JsonConvert.SerializeObject(response));
}

static bool Store(HashSet<string> ids, string? id) => !string.IsNullOrEmpty(id) && ids.Add(id!);
