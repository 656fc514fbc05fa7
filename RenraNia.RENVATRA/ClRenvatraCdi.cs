/*
 * Sends shop sales turnover from a MySQL database to a web service in batches, and all the work
 * runs inside the constructor. Connection details, the last sent receipt id, the shop description,
 * the key and the test flag come from the registry. Each pass fetches turnover after the stored
 * receipt id and posts it. The id is saved only after a successful post. The loop ends on an empty
 * batch or a failed post, then the database is disconnected.
 */
using RenraNia.RENVATRA.Data;
using RenraNia.RENVATRA.Models;
using RenraNia.RENVATRA.WebService;
using RenraNia.Mysql;
using RenraNia.RegEdit;

namespace RenraNia.RENVATRA
{
    public class ClRenvatraCdi
    {
        private static ClMySql? MySql;

        private int LastReceiptId { get; set; }
        private string ShopDescription { get; set; }
        private string AuthorizationKey { get; set; }

        public bool TestMode { get; set; }

        public ClRenvatraCdi()
        {
            // If the connection fails, the constructor returns at once, leaving the settings
            // unread and nothing to disconnect.
            if (!ConnectMySql()) return;

            // Defaults to 0 when no receipt id has been stored yet.
            LastReceiptId = ClRegEdit.ReadIntegerValue("LastReceiptId", 0);
            ShopDescription = ClRegEdit.ReadStringValue("ShopDescription", "Shop location description");
            AuthorizationKey = ClRegEdit.ReadStringValue("AuthorizationKey", "");
            // Upper-casing makes "true", "True" and "TRUE" all enable test mode; any other value
            // means live mode.
            TestMode = ClRegEdit.ReadStringValue("TestMode", "false").ToUpper() == "TRUE";

            var lastReceiptId = 0;

            while (true)
            {
                // The out value is the receipt id to resume from after this batch. It is kept
                // apart from LastReceiptId so that a failed post leaves the saved position
                // unchanged and the same batch is fetched again on the next run.
                var turnOver = MySql!.GetData(LastReceiptId, ShopDescription, out lastReceiptId);
                // A batch with zero sales means nothing is left to send, which is the normal way
                // out of the loop.
                if (!(turnOver.NumberOfSales > 0)) break;

                var webService = new ClWebService(AuthorizationKey);
                if (webService.PostTurnoverJson(turnOver, TestMode, out var response))
                {
                    Console.WriteLine($"Message           : {response!.Message}");
                    Console.WriteLine($"SalesAdded        : {response.SalesAdded}");
                    Console.WriteLine($"SalesLinesAdded   : {response.SalesLinesAdded}");
                    Console.WriteLine($"SalesLinesIgnored : {response.SalesLinesIgnored}");
                    Console.WriteLine($"SalesIgnored      : {response.SalesIgnored}");

                    // Advancing and saving before the next pass makes the next GetData call start
                    // after this batch, so the batch is not posted twice.
                    LastReceiptId = lastReceiptId;
                    ClRegEdit.WriteIntegerValue("LastReceiptId", LastReceiptId);
                    Console.WriteLine($"Gem last receipt id : {lastReceiptId}");
                }
                else
                {
                    Console.WriteLine("Fejl : Ikke muligt at sende data.");
                    break;
                }
            }

            MySql.DisConnect();
            Console.WriteLine("Afslutter program.");
        }


        /// <summary>
        /// Forbind til MySQL database.
        /// </summary>
        /// <returns>
        /// True, hvis det er muligt at forbinde til databasen
        /// </returns>
        private static bool ConnectMySql()
        {
            var database = ClRegEdit.ReadStringValue("DataBase", "renrania");
            var user = ClRegEdit.ReadStringValue("UserName", "sa");
            var password = ClRegEdit.ReadStringValue("Password", "<db-password>");
            var host = ClRegEdit.ReadStringValue("Host", "Localhost");
            var port = ClRegEdit.ReadIntegerValue("Port", 3306);

            // The static field is set here so the constructor can use it after a true return,
            // which the null-forgiving access in the loop relies on.
            MySql = new ClMySql();

            return MySql.Connect(host, port, user, password, database);
        }
    }
}
