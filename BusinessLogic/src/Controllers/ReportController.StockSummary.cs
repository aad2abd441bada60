/*
 * Builds stock reports from the StocksBooks table and returns each one as a JSON HTTP response.
 * Two endpoints total each item's stock up to a closing date. A third lists one item's movements
 * voucher by voucher, headed by an opening balance. Each method opens its own SQL connection from
 * the request, turns Godown, item group and variant arguments into SQL conditions, and runs Dapper
 * queries with item, group and godown values bound as parameters. It then sorts the rows and
 * serializes them with Json.NET; the methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web;
using System.IO.Compression;
using Dapper;
using RestSharp;
using System.Web.Http.Cors;
using Newtonsoft.Json;
using System.Collections.Concurrent;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        #region Stock Summary
        /// <summary>
        /// Returns one row per item name and first-level group, holding the total stock on vouchers
        /// dated up to ToDate, scaled by each item's VariantValue.
        /// </summary>
        public HttpResponseMessage BarStockSummary(
        string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant,
        int FromDate, int ToDate, string Godown, string Mode = "Business")
        {
            // The connection is disposed when the using block ends; Dapper opens a closed
            // connection itself for each query.
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Maps the display mode to a StocksBooks column name: "Business" becomes "A",
                // "Personal" becomes "B" and "Mix" becomes "AB".
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                string GodownFilter = "";
                string Restrictions = " ANd 1=1";

                // Godown "*" matches every godown, "-Main-" matches rows with no GodownId, and any
                // other value is compared as a bound parameter.
                if (Godown == "*")
                {
                    GodownFilter = "1=1";
                }
                else if (Godown == "-Main-")
                {
                    GodownFilter = "GodownId is null";
                }
                else
                {
                    GodownFilter = "GodownId = @Godown";
                }

                // Only ItemGroup1 replaces the neutral " ANd 1=1" start; the later filters append
                // to it, so every combination stays a valid AND chain. For example, giving only
                // ItemGroup3 yields " ANd 1=1 AND ItemGroup3.Id = @ItemGroup3 ".
                if (!string.IsNullOrEmpty(ItemGroup1))
                {
                    Restrictions = " AND ItemGroups.Id = @ItemGroup1 ";
                }

                if (!string.IsNullOrEmpty(ItemGroup2))
                {
                    Restrictions += " AND ItemGroup2.Id = @ItemGroup2 ";
                }

                if (!string.IsNullOrEmpty(ItemGroup3))
                {
                    Restrictions += " AND ItemGroup3.Id = @ItemGroup3 ";
                }

                if (!string.IsNullOrEmpty(ItemGroup4))
                {
                    Restrictions += " AND ItemGroup4.Id = @ItemGroup4 ";
                }

                if (!string.IsNullOrEmpty(Variant))
                {
                    Restrictions += " AND Items.Variant = @Variant ";
                }

                List<ModReportStockSummary> ls = new List<ModReportStockSummary>();
                // The inner query totals Quantity × VariantValue per group name and item name, so
                // 3 units of an item with VariantValue 12 count as 36. The outer query regroups
                // those totals and shows a missing group name as 'UNDEFINED'. Only vouchers with
                // Status 1 and items that maintain stock are counted.
                ls = db.Query<ModReportStockSummary>($"Select" +
                                $"  isnull(rec.ItemGroup,'UNDEFINED') as ItemGroup1," +
                                $" rec.ItemName as Name," +
                                $" Sum(rec.Stock) as Quantity" +
                                $" FROM (SELECT Items.Name as ItemName, ItemGroups.Name as ItemGroup," +
                                $" Sum(StocksBooks.Quantity * Items.VariantValue) AS Stock" +
                                $" FROM StocksBooks" +
                                $" LEFT OUTER JOIN Items ON StocksBooks.ItemId = Items.Id LEFT OUTER JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id" +
                                $" LEFT OUTER JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id" +
                                $" LEFT OUTER JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Id LEFT OUTER JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id LEFT OUTER JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id" +
                                $" WHERE Vouchers.Status = 1 AND Items.MaintainStock = 1 and StocksBooks.A = 1 AND Vouchers.VoucherDate <= @ToDate AND {GodownFilter} {Restrictions}" +
                                $" GROUP BY ItemGroups.Name, Items.Name)" +
                                $" as rec group by rec.ItemName, rec.ItemGroup",
                                new { ItemGroup1, ItemGroup2, ItemGroup3, ItemGroup4, Variant, Godown, ToDate }).ToList();

                string JSONresult;
                // Rows are ordered by item name, then Variant, and written as indented JSON with
                // null properties left out.
                JSONresult = JsonConvert.SerializeObject(ls.OrderBy(o => o.Name).ThenBy(o => o.Variant),
                                             Newtonsoft.Json.Formatting.Indented,
                                             new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(JSONresult, System.Text.Encoding.UTF8, "application/json");
                return result;
            }

        }
        #endregion Stock Summary


        #region Stock Detail
        /// <summary>
        /// Returns the stock movements of one item, found by name, between FromDate and ToDate
        /// inclusive. An "Opening" row is added first when any total from before FromDate is
        /// nonzero.
        /// </summary>
        public HttpResponseMessage BarItemLedger(
            string ItemName,
            int FromDate, int ToDate, string Godown, string Mode = "Business")
        {
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Same mode mapping as the other reports; the result is written straight into the
                // SQL text as the column name StocksBooks.{Mode}.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Any character that is not a letter or digit resets the mode to column A, so only
                // a plain column name reaches the SQL text.
                if (!Mode.All(char.IsLetterOrDigit)) { Mode = "A"; }
                string GodownFilter = "";
                if (Godown == "*")
                {
                    GodownFilter = "1=1";
                }
                else if (Godown == "-Main-")
                {
                    GodownFilter = "GodownId is null";
                }
                else
                {
                    GodownFilter = "GodownId = @Godown";
                }

                // Only ItemName and Godown are bound; the dates and Mode are integers or checked
                // text placed directly in the SQL string.
                var parameters = new { ItemName, Godown };

                decimal openQty = 0;
                decimal openWht = 0;
                decimal openValue = 0;

                // The three opening totals cover vouchers dated strictly before FromDate, with
                // Status above 0. Each uses the same item, godown and mode filters as the movement
                // query, so the opening balance and the movements add up consistently.
                openQty = db.ExecuteScalar<decimal>($"SELECT Sum(StocksBooks.Quantity * Items.VariantValue) AS Quantity FROM StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Items ON StocksBooks.ItemId = Items.Id WHERE Vouchers.VoucherDate < {FromDate} AND Vouchers.Status > 0 and Items.Name = @ItemName and {GodownFilter} and StocksBooks.{Mode} = 1; ", parameters);
                openWht = db.ExecuteScalar<decimal>($"SELECT Sum(StocksBooks.Weight) AS Weight FROM StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Items ON StocksBooks.ItemId = Items.Id WHERE Vouchers.VoucherDate < {FromDate} AND Vouchers.Status > 0 and Items.Name = @ItemName and {GodownFilter} and StocksBooks.{Mode} = 1; ", parameters);
                openValue = db.ExecuteScalar<decimal>($"SELECT Sum(StocksBooks.Amount) AS Amount FROM StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Items ON StocksBooks.ItemId = Items.Id WHERE Vouchers.VoucherDate < {FromDate} AND Vouchers.Status > 0 and Items.Name = @ItemName and {GodownFilter} and StocksBooks.{Mode} = 1; ", parameters);
                // Serial -1 with Dated = FromDate places this row ahead of any FromDate voucher,
                // whose Serial is 0, when the list is sorted.
                ModReportStockDetail opening = new ModReportStockDetail
                {
                    Serial = -1,
                    Dated = FromDate,
                    FormatedNumber = "Opening",
                    Qty = openQty,
                    Wht = openWht,
                    Value = openValue,
                    VoucherId = "",
                    Particular = ""
                };

                // Returns one row per voucher, ledger, godown and voucher type, with summed scaled
                // quantity, weight and amount. Every row gets Serial 0 so it sorts after the
                // opening row on the same date.
                var lstItemStocks = db.Query<ModReportStockDetail>($"SELECT Serial=0, Vouchers.VoucherDate as Dated, Ledgers.Name as Particular, Vouchers.FormatedNumber, StocksBooks.GodownId as Godown, VoucherGroups.Name as VoucherType, StocksBooks.VoucherId, Sum(StocksBooks.Quantity * Items.VariantValue) AS Qty, Sum(StocksBooks.Weight) AS Wht, Sum(StocksBooks.Amount) AS Value FROM(((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id LEFT OUTER JOIN Items ON StocksBooks.ItemId = Items.Id  where Vouchers.VoucherDate >= {FromDate} and Vouchers.VoucherDate <= {ToDate} AND Vouchers.Status > 0 and Items.Name = @ItemName and {GodownFilter} and StocksBooks.{Mode}= 1 GROUP BY Vouchers.VoucherDate, Ledgers.Name, Vouchers.FormatedNumber, StocksBooks.GodownId, VoucherGroups.Name, StocksBooks.VoucherId; ", parameters).ToList();
                // A zero opening is left out, so an item with no earlier movements shows only its
                // period rows.
                if (openQty != 0 || openWht != 0 || openValue != 0) { lstItemStocks.Add(opening); }

                // Sorting by date, then Serial, then voucher type puts the opening row first and
                // keeps same-day vouchers grouped by type.
                lstItemStocks = lstItemStocks.OrderBy(s => s.Dated).ThenBy(o => o.Serial).ThenBy(o => o.VoucherType).ToList();
                string JSONresult;
                // The projection leaves Serial out of the JSON, so the opening row is recognisable
                // only by its "Opening" number and empty VoucherId.
                JSONresult = JsonConvert.SerializeObject(lstItemStocks.Select(o => new { o.Godown, o.VoucherId, o.Dated, o.VoucherType, o.FormatedNumber, o.Particular, o.Qty, o.Wht, o.Value }));

                HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(JSONresult, System.Text.Encoding.UTF8, "application/json");
                return result;
            }

        }
        #endregion Stock Detail


        #region Stock Summary
        /// <summary>
        /// Returns stock totals as of ToDate per item, with its four group names, department,
        /// variant and min/max levels. When batch numbers are switched on, it returns one row per
        /// item and batch.
        /// </summary>
        public HttpResponseMessage StockSummary(
            string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant,
            int FromDate, int ToDate, string Godown, string Mode = "Business")
        {
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Rejects any mode containing non-alphanumeric characters and falls back to column
                // A before it is placed in the SQL text.
                if (!Mode.All(char.IsLetterOrDigit)) { Mode = "A"; }
                string GodownFilter = "";
                // Starts from the neutral "1=1" so the appended " AND …" filters always follow a
                // valid condition. ItemGroup1 replaces it outright instead of appending.
                string Restrictions = "1=1";
                if (Godown == "*")
                {
                    GodownFilter = "1=1";
                }
                else if (Godown == "-Main-")
                {
                    GodownFilter = "GodownId is null";
                }
                else
                {
                    GodownFilter = "GodownId = @Godown";
                }

                if (!string.IsNullOrEmpty(ItemGroup1))
                {
                    Restrictions = "ItemGroups.Id = @ItemGroup1 ";
                }

                if (!string.IsNullOrEmpty(ItemGroup2))
                {
                    Restrictions += " AND ItemGroup2.Id = @ItemGroup2 ";
                }

                if (!string.IsNullOrEmpty(ItemGroup3))
                {
                    Restrictions += " AND ItemGroup3.Id = @ItemGroup3 ";
                }

                if (!string.IsNullOrEmpty(ItemGroup4))
                {
                    Restrictions += " AND ItemGroup4.Id = @ItemGroup4 ";
                }

                if (!string.IsNullOrEmpty(Variant))
                {
                    Restrictions += " AND Items.Variant = @Variant ";
                }

                var parameters = new { Godown, ItemGroup1, ItemGroup2, ItemGroup3, ItemGroup4, Variant };

                List<ModReportStockSummary> ls = new List<ModReportStockSummary>();

                // Reads the 'BatchNo Required' setting from ControlRooms; only the exact value
                // "Yes" switches to the batch-level query.
                if (db.ExecuteScalar<string>($"Select SelectedValue from ControlRooms where Feature = 'BatchNo Required'") == "Yes")
                {
                    // Adds StocksBooks.BatchNo to both the select and GROUP BY lists, so an item
                    // held in two batches produces two rows. Quantities here are raw
                    // StocksBooks.Quantity sums, not scaled by VariantValue.
                    ls = db.Query<ModReportStockSummary>($"SELECT Items.Id AS ItemId, Items.Name,Items.HSNCode, isnull(ItemGroups.Name,'UNDEFINED') AS ItemGroup1, isnull(ItemGroup2.Name,'UNDEFINED') AS ItemGroup2, isnull(ItemGroup3.Name,'UNDEFINED') AS ItemGroup3, isnull(ItemGroup4.Name,'UNDEFINED') AS ItemGroup4, Departments.Name AS Department, Items.Variant, Sum(StocksBooks.Quantity) AS Quantity, Sum(StocksBooks.Weight) AS Weight, Items.MinLevel, Items.MaxLevel,StocksBooks.BatchNo FROM ((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Id) LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) LEFT JOIN Departments ON Items.DepartmentId = Departments.Id WHERE (((Vouchers.VoucherDate)<={ToDate}) AND ((Items.MaintainStock)='True') AND {GodownFilter} AND {Restrictions} AND ((StocksBooks.{Mode})=1) AND ((Vouchers.Status)>0)) GROUP BY Items.Id, Items.Name,Items.HSNCode, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, Departments.Name, Items.Variant, Items.MinLevel, Items.MaxLevel,StocksBooks.BatchNo;", parameters).ToList();
                }
                else
                {
                    // Same query without BatchNo, giving one row per item and its group,
                    // department, variant and level columns.
                    ls = db.Query<ModReportStockSummary>($"SELECT Items.Id AS ItemId, Items.Name,Items.HSNCode, isnull(ItemGroups.Name,'UNDEFINED') AS ItemGroup1, isnull(ItemGroup2.Name,'UNDEFINED') AS ItemGroup2, isnull(ItemGroup3.Name,'UNDEFINED') AS ItemGroup3, isnull(ItemGroup4.Name,'UNDEFINED') AS ItemGroup4, Departments.Name AS Department, Items.Variant, Sum(StocksBooks.Quantity) AS Quantity, Sum(StocksBooks.Weight) AS Weight, Items.MinLevel, Items.MaxLevel FROM ((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Id) LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) LEFT JOIN Departments ON Items.DepartmentId = Departments.Id WHERE (((Vouchers.VoucherDate)<={ToDate}) AND ((Items.MaintainStock)='True') AND {GodownFilter} AND {Restrictions} AND ((StocksBooks.{Mode})=1) AND ((Vouchers.Status)>0)) GROUP BY Items.Id, Items.Name,Items.HSNCode, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, Departments.Name, Items.Variant, Items.MinLevel, Items.MaxLevel;", parameters).ToList();
                }
                
                
                string JSONresult;
                // Orders rows by item name, then Variant, and writes indented JSON that leaves out
                // null properties such as BatchNo when it was not selected.
                JSONresult = JsonConvert.SerializeObject(ls.OrderBy(o => o.Name).ThenBy(o => o.Variant),
                                             Newtonsoft.Json.Formatting.Indented,
                                             new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(JSONresult, System.Text.Encoding.UTF8, "application/json");
                return result;
            }

        }
        #endregion Stock Summary
    }
}
