/*
 * Provides the fixtures the tests share. PosDatabase writes rows straight into the MariaDB tables
 * that ClMySql reads. TurnoverService starts the turnover service as a Mono process and writes the
 * registry settings that point the program at that database and service. Because every test shares
 * these, tests run one at a time.
 */
using System.Diagnostics;
using MySql.Data.MySqlClient;
using RenraNia.RegEdit;
using Xunit;

// The tests share the registry settings, the database and the service's port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenraNia.Tests;

/// <summary>The MariaDB database that .ci/run creates and loads with 003's schema.</summary>
public static class PosDatabase
{
    public const string Host = "127.0.0.1", DataBase = "renrania", UserName = "renvatra", Password = "renvatra";
    public const int Port = 3306;

    private static void Execute(string sql, out long lastInsertedId, params object?[] values)
    {
        using var connection = new MySqlConnection($"server={Host};port={Port};user={UserName};password={Password};database={DataBase}");
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        for (var i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue($"@p{i}", values[i]);
        command.ExecuteNonQuery();
        lastInsertedId = command.LastInsertedId;
    }

    /// <summary>
    /// Empties sales lines, then sales, then groups, so each test starts with no rows.
    /// </summary>
    public static void Clear() => Execute("DELETE FROM saleslinesall; DELETE FROM SaleAll; DELETE FROM gruppe;", out _);

    public static void AddGroup(int id, string description) =>
        Execute("INSERT INTO gruppe (ID, description) VALUES (@p0, @p1)", out _, id, description);

    public static int AddSale(int bonId)
    {
        // Terminal 3, the fixed time and GuId sale-{bonId} come back in the tests as
        // CashRegister3, the transaction time and the UniqueId.
        Execute("INSERT INTO SaleAll (BonId, TerminalId, datotid, GuId) VALUES (@p0, 3, '2026-12-01 10:30:00', @p1)",
            out var id, bonId, $"sale-{bonId}");
        // Returns the row id, not the BonId, because AddLine needs this id as its SaleId.
        return (int)id;
    }

    public static void AddLine(int saleId, decimal price, decimal rabat, decimal tax, string? guId, int grId) =>
        Execute("INSERT INTO saleslinesall (SaleId, price, rabat, tax, GuId, Antal, barcode, Description, GrId) " +
            "VALUES (@p0, @p1, @p2, @p3, @p4, 2, '5701234', 'Shirt', @p5)", out _, saleId, price, rabat, tax, guId, grId);
}

/// <summary>The stand-in turnover service from stubs/, run under Mono for as long as the instance lives.</summary>
public sealed class TurnoverService : IDisposable
{
    public const string Address = "127.0.0.1:8765";
    private readonly Process process;

    public TurnoverService()
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TurnoverService.exe");
        // Redirecting standard output is what lets the constructor read from the process.
        process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {Address}") { UseShellExecute = false, RedirectStandardOutput = true })!;
        // The service prints its first line once it listens.
        process.StandardOutput.ReadLine();
    }

    /// <summary>Points the program's settings at the test database and this service.</summary>
    public static void WriteSettings(string authorizationKey, int lastReceiptId)
    {
        ClRegEdit.WriteStringValue("DataBase", PosDatabase.DataBase);
        ClRegEdit.WriteStringValue("UserName", PosDatabase.UserName);
        ClRegEdit.WriteStringValue("Password", PosDatabase.Password);
        ClRegEdit.WriteStringValue("Host", PosDatabase.Host);
        ClRegEdit.WriteIntegerValue("Port", PosDatabase.Port);
        ClRegEdit.WriteStringValue("TestMode", "true");
        ClRegEdit.WriteStringValue("BaseUrlTest", $"http://{Address}/api/v1/");
        ClRegEdit.WriteStringValue("AuthorizationKey", authorizationKey);
        ClRegEdit.WriteIntegerValue("LastReceiptId", lastReceiptId);
    }

    public void Dispose()
    {
        // Waits for the process to exit, so no service outlives the test that started it.
        process.Kill();
        process.WaitForExit();
    }
}
