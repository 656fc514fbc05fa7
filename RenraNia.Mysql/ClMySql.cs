/*
 * Reads point-of-sale receipts and their lines from a MySQL database in batches and maps them into
 * a turnover object, with prices converted to amounts excluding VAT. Connect must run first. It
 * opens two connections so the receipt reader on one can stay open while each receipt's line query
 * runs on the other. GetData passes the last processed receipt id to getSales, which calls
 * getSalesLines per receipt and sums the ex-VAT prices. The highest receipt id read is returned
 * for the caller to pass in next time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using RenraNia.RENVATRA.Models;
using RenraNia.RENVATRA.Data;
using MySql.Data.MySqlClient;

namespace RenraNia.Mysql
{
    public class ClMySql
    {
        /// <summary>
        /// Connect fills the placeholders in the order host, user, database, port, password, which
        /// must match its string.Format argument order.
        /// </summary>
        const string ConnStr = "server={0};user={1};database={2};port={3};password={4}";
        private MySqlConnection connSale = null;
        private MySqlConnection connSaleslines = null;

        /// <summary>
        /// Returns true only when both connections open; otherwise the exception is written to the
        /// console and false is returned.
        /// </summary>
        public bool Connect(string aHost, int aPort, string aUserName, string aPassword, string aDataBase)
        {
            connSale = new MySqlConnection(string.Format(ConnStr,aHost, aUserName, aDataBase, aPort, aPassword));
            connSaleslines = new MySqlConnection(string.Format(ConnStr, aHost, aUserName, aDataBase, aPort, aPassword));
            try
            {
                connSale.Open();
                connSaleslines.Open();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Errors, including a null field when Connect was never called, are written to the console
        /// rather than thrown.
        /// </summary>
        public void DisConnect()
        {
            try
            {
                connSale.Close();
                connSaleslines.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }


        /// <summary>
        /// The total sums the ex-VAT line prices of the returned receipts, without discounts or
        /// VAT. With no new receipts, aNewReceiptId equals aLastReceiptId and the list is empty.
        /// </summary>
        public ClTurnOver GetData(int aLastReceiptId, string aShopDescription, out int aNewReceiptId)
        {
            int numberOfSales;
            double totalTurnOver;
            List<ClSale> sales = getSales(aLastReceiptId, aShopDescription, out aNewReceiptId, out numberOfSales, out totalTurnOver);

            return new ClTurnOver()
            {
                SumOfTotalPriceDKKExVAT = totalTurnOver,
                NumberOfSales = numberOfSales,
                Sales = sales,
            };
        }


        /// <summary>
        /// An exception while reading, including one rethrown from getSalesLines, is logged and
        /// ends the loop. The receipts already added are still returned, and aNewLastReceiptId
        /// covers only those, so the failing receipt is fetched again on the next call.
        /// </summary>
        private List<ClSale> getSales(int aLastReceiptId, string aShopDescription, out int aNewLastReceiptId, out int aNumberOfSales, out double aTotalSaleExTax)
        {
            aNumberOfSales = 0;
            aTotalSaleExTax = 0;
            aNewLastReceiptId = aLastReceiptId;
            List<ClSale> lSales = new List<ClSale>();
            try
            {
                // Receipts come in ascending BonId order, at most 250 per call, so later ones are
                // picked up by the next call with the new checkpoint.
                string query = "select * from SaleAll WHERE BonId>" + aLastReceiptId + " order by BonId LIMIT 250;";
                MySqlCommand command = new MySqlCommand(query, connSale);
                using MySqlDataReader dataReader = command.ExecuteReader();
                if (dataReader.HasRows)
                {
                    while (dataReader.Read())
                    {
                        int iBonId = dataReader.GetInt32(dataReader.GetOrdinal("BonId"));
                        // PosNumber is built from the terminal id, so terminal 3 becomes
                        // CashRegister3.
                        ClSale sale = new ClSale()
                        {
                            ReceiptNumber = dataReader.GetString(dataReader.GetOrdinal("BonId")),
                            PosNumber = $"CashRegister{dataReader.GetInt32(dataReader.GetOrdinal("TerminalId"))}",
                            TransactionDateTime = dataReader.GetDateTime(dataReader.GetOrdinal("datotid")),
                            UniqueId = dataReader.GetString(dataReader.GetOrdinal("GuId")),
                            ShopId = aShopDescription,
                            SalesLines = getSalesLines(dataReader.GetInt32(dataReader.GetOrdinal("Id")), out float fTotal),
                        };
                        // Keeps the largest BonId seen, which with ascending order is the last row
                        // read.
                        if (iBonId > aNewLastReceiptId)
                            aNewLastReceiptId = iBonId;
                        aTotalSaleExTax += fTotal;
                        aNumberOfSales++;
                        lSales.Add(sale);
                        Console.WriteLine($"BonId = {iBonId}, antal = {aNumberOfSales}");
                    }
                }
                // Always call Close when done reading.
                dataReader.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return lSales;
        }



        private List<ClSalesLines> getSalesLines(int aSaleId, out float aTotalSale)
        {
            aTotalSale = 0;
            List<ClSalesLines> lSalesLines = new List<ClSalesLines>();
            try
            {
                // IFNULL turns a missing GuId into an empty string so GetString can read it, and
                // the subquery looks up the group name in gruppe by GrID.
                string query = @"select Id,price,rabat,tax,IFNULL(GuId,"""") as GuId,Antal,barcode,Description,grid,(select description from gruppe g where g.ID =sl.GrID ) as GroupName " +
                    "from saleslinesall sl " +
                    $"WHERE SaleId={aSaleId};";

                MySqlCommand command = new MySqlCommand(query, connSaleslines);
                using MySqlDataReader dataReader = command.ExecuteReader();
                if (dataReader.HasRows)
                {
                    while (dataReader.Read())
                    {
                        float fPrice = dataReader.GetFloat(dataReader.GetOrdinal("Price"));
                        // The stored discount is negated, so a rabat of 10 becomes -10.
                        float fDiscount = -dataReader.GetFloat(dataReader.GetOrdinal("rabat"));
                        float fTax = dataReader.GetFloat(dataReader.GetOrdinal("Tax"));
                        float fVAT = 0;
                        // Price is treated as including VAT and tax as a percentage. With tax 25
                        // and price 125, VAT is 125 - 125/1.25 = 25 and the price becomes 100; a
                        // discount of -10 becomes -8. A tax of 0 leaves price and discount
                        // unchanged with VAT 0.
                        if (fTax != 0)
                        {
                            fVAT = fPrice - (float)(fPrice / (fTax / 100d + 1));
                            fPrice -= fVAT;
                            if (fDiscount != 0)
                                fDiscount = (float)(fDiscount / (fTax / 100d + 1));
                        }

                        ClSalesLines line = new ClSalesLines()
                        {
                            UniqueId = dataReader.GetString(dataReader.GetOrdinal("GuId")),
                            TransactionId = dataReader.GetString(dataReader.GetOrdinal("Id")),
                            ItemNumber = dataReader.GetString(dataReader.GetOrdinal("Barcode")),
                            ItemName = dataReader.GetString(dataReader.GetOrdinal("Description")),
                            ItemGroupNumber = dataReader.GetString(dataReader.GetOrdinal("GrId")),
                            ItemGroupName = dataReader.GetString(dataReader.GetOrdinal("GroupName")),
                            ContractTurnoverGroup = "",
                            Quantity = dataReader.GetInt32(dataReader.GetOrdinal("Antal")),
                            TotalPriceDKKExVAT = fPrice,
                            TotalDiscountDKKExVAT = fDiscount,
                            VATDKK = fVAT
                        };
                        // Only the ex-VAT price feeds the receipt total.
                        aTotalSale += fPrice;
                        lSalesLines.Add(line);
                    }
                }
                // Always call Close when done reading.
                dataReader.Close();
            }
            catch (Exception ex)
            {
                // A receipt whose lines cannot all be read fails as a whole, so it is not sent
                // without them and the checkpoint stays before it.
                Console.WriteLine(ex.ToString());
                throw;
            }
            return lSalesLines;
        }

    }
}
