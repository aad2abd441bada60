/*
 * Serves item, agent and account ledger reports as JSON, using Dapper queries over the
 * StocksBooks, AccountsBooks, Vouchers and Ledgers tables. Each method opens its own connection
 * from the string that Utility.GetDbConnectionString picks for the current request. The item and
 * account ledgers turn Mode into the name of a book flag column that must equal 1. They pair an
 * opening-balance row, tagged with serial -1, with period rows tagged 0, then sort by date and
 * that serial so the opening row leads its day. The account ledgers load every ledger id and name
 * first, then replace opposite-ledger ids with names in memory.
 */
using BusinessLogic.Models;
using ClosedXML.Excel;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Builds the stock movement of item ID from FromDate to ToDate inclusive, optionally
        /// preceded by an opening row. Godown "*" means every godown, "-Main-" means rows with no
        /// GodownId, and any other value must match GodownId. FromDate and ToDate are integers
        /// compared directly with Vouchers.VoucherDate.
        /// </summary>
        public HttpResponseMessage ItemLedger(string ID, int FromDate, int ToDate, string Godown, string Mode = "Business")
        {
            // The connection lives only for this request. Dapper opens and closes it around each
            // call, so the queries below run one after another on it.
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Replacement works on substrings: "Business" becomes "A", "Personal" becomes "B"
                // and "Mix" becomes "AB". A caller that already sends "A", "B" or "AB" passes
                // through unchanged. The result is later spliced into the SQL as a StocksBooks
                // column name.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Only the three flag column names may reach the SQL text. Any other Mode ends the
                // request with 400 before a query runs.
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // whrStr is inserted verbatim between ANDs, so the "all godowns" case uses the
                // always-true "1=1" to keep the WHERE clause well formed.
                string whrStr = "";
                if (Godown == "*")
                {
                    whrStr = "1=1";
                }
                else if (Godown == "-Main-")
                {
                    whrStr = "GodownId is null";
                }
                else
                {
                    whrStr = "GodownId = @Godown";
                }
                // A null Godown becomes "" so the anonymous parameter object always carries a
                // string. Only the third whrStr branch actually refers to @Godown.
                var prms = new { ID, Godown = Godown ?? "" };

                // The three opening totals cover vouchers dated strictly before FromDate with
                // Status > 0. They use the same item, godown and flag filters as the period query,
                // so opening plus period movements give the running stock.
                decimal OpenQty = 0, OpenWht = 0, OpenVal = 0;
                OpenQty = dbConnection.ExecuteScalar<decimal>("SELECT Sum(StocksBooks.Quantity) AS Quantity FROM StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id WHERE Vouchers.VoucherDate < " + FromDate + " AND Vouchers.Status > 0 and StocksBooks.ItemId = @ID and " + whrStr + " and StocksBooks." + Mode + "= 1;", prms);
                OpenWht = dbConnection.ExecuteScalar<decimal>("SELECT Sum(StocksBooks.Weight) AS Weight FROM StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id WHERE Vouchers.VoucherDate < " + FromDate + " AND Vouchers.Status > 0 and StocksBooks.ItemId = @ID and " + whrStr + " and StocksBooks." + Mode + "= 1;", prms);
                OpenVal = dbConnection.ExecuteScalar<decimal>("SELECT Sum(StocksBooks.Amount) AS Amount FROM StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id WHERE Vouchers.VoucherDate < " + FromDate + " AND Vouchers.Status > 0 and StocksBooks.ItemId = @ID and " + whrStr + " and StocksBooks." + Mode + "= 1;", prms);

                // The opening row is built up front with Serial -1 and Dated = FromDate. After the
                // sort below, that places it ahead of any voucher dated FromDate. Its VoucherId
                // and Particular are empty strings.
                List<ModReportStockDetail> lstOpening = new List<ModReportStockDetail> {
                    new ModReportStockDetail
                    {
                        Serial = -1,
                        Dated = FromDate,
                        FormatedNumber = "Opening",
                        Qty = OpenQty,
                        Wht = OpenWht,
                        Value = OpenVal,
                        VoucherId = "",
                        Particular = ""
                    }
                };

                // Period rows come back with Serial 0. GROUP BY collapses several lines of the
                // same item in one voucher, date, party ledger, godown and voucher group into one
                // row with summed Qty, Wht and Value. Status > 0 again excludes inactive vouchers.
                List<ModReportStockDetail> result = dbConnection.Query<ModReportStockDetail>(
                    "SELECT Serial=0, Vouchers.VoucherDate as Dated, Ledgers.Name as Particular, Vouchers.FormatedNumber, StocksBooks.GodownId as Godown, VoucherGroups.Name as VoucherType, StocksBooks.VoucherId, Sum(StocksBooks.Quantity) AS Qty, Sum(StocksBooks.Weight) AS Wht, Sum(StocksBooks.Amount) AS Value FROM (((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id where Vouchers.VoucherDate >= " + FromDate + " and Vouchers.VoucherDate <= " + ToDate + " AND Vouchers.Status > 0 and StocksBooks.ItemId = @ID and " + whrStr + " and StocksBooks." + Mode + "= 1 GROUP BY Vouchers.VoucherDate, Ledgers.Name, Vouchers.FormatedNumber, StocksBooks.GodownId, VoucherGroups.Name, StocksBooks.VoucherId; ", prms, null, true).ToList();

                // The opening row is added only when at least one total is non-zero. An item with
                // no earlier movement therefore starts directly with its first period row.
                if (OpenQty != 0 || OpenWht != 0 || OpenVal != 0)
                {
                    result.Add(lstOpening.ElementAt(0));
                }
                // The sort key is date, then Serial, then voucher group name. For example, with
                // FromDate 100, the opening row (Dated 100, Serial -1) comes before a voucher on
                // day 100 (Serial 0). Two vouchers on the same day are ordered by VoucherType.
                result = result.OrderBy(s => s.Dated).ThenBy(o => o.Serial).ThenBy(o => o.VoucherType).ToList();
                // The projection leaves Serial out of the response. This report's JSON is written
                // without indentation, unlike the other methods here.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(result.Select(o => new { o.Godown, o.VoucherId, o.Dated, o.VoucherType, o.FormatedNumber, o.Particular, o.Qty, o.Wht, o.Value, }));
                HttpResponseMessage ret = Request.CreateResponse(HttpStatusCode.OK);
                ret.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return ret;
            }
        }

        /// <summary>
        /// Lists vouchers whose Agent column equals Ledger_Id and whose VoucherDate lies in the
        /// inclusive range. Each voucher carries its series alias, reference number, narration
        /// (Other1), amount, and the names of Ledger_Id and LedgerId2 as CreditLedger and
        /// DebitLedger.
        /// </summary>
        public HttpResponseMessage AgentReport(string Ledger_Id, int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                List<ModAgent> lst = new List<ModAgent>();
                // With a null or empty Ledger_Id no query runs and the response is an empty JSON
                // array.
                if (!string.IsNullOrEmpty(Ledger_Id))
                {
                    // The first LEFT JOIN to Ledgers on Agent adds no selected column. Ledgers_1
                    // and Ledgers_2 are separate aliases of the same table, so the credit and
                    // debit names can be resolved in one pass.
                    lst = dbConnection.Query<ModAgent>("SELECT Vouchers.Id, VoucherSeries.Alias as Type, Vouchers.VoucherDate, Vouchers.ReferenceNumber, Ledgers_1.Name AS CreditLedger, " +
                            " Ledgers_2.Name AS DebitLedger, Vouchers.Other1 AS Narr, Vouchers.Amount FROM(((Vouchers LEFT JOIN Ledgers ON Vouchers.Agent = Ledgers.Id) LEFT JOIN VoucherSeries " +
                            " ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                            " LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.Ledger_Id = Ledgers_1.Id) LEFT JOIN Ledgers AS Ledgers_2 ON Vouchers.LedgerId2 = Ledgers_2.Id " +
                            " WHERE Vouchers.Agent = @Ledger_Id" +
                            " and  VoucherDate >= " + FromDate + " and VoucherDate <= " + ToDate + " ; ", new { Ledger_Id }, null, true).ToList();
                }

                // The output is indented, and null properties are left out of each object rather
                // than written as null.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(lst, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                });
                HttpResponseMessage ret = Request.CreateResponse(System.Net.HttpStatusCode.OK);
                ret.Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");
                return ret;
            }

        }

        /// <summary>
        /// Produces the account statement of ledger ID: one opening-balance row, then entries
        /// between FromDate and ToDate inclusive. Entries are grouped per voucher, opposite ledger,
        /// reference number and narration, and the opposite ledger id is shown as a name.
        /// </summary>
        public HttpResponseMessage DetailedLedger(string ID, int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Every ledger's id and name is loaded once, before Mode is checked, so the loop
                // below can turn ids into names without a query per row.
                List<BusinessLogic.Models.Ledger> ledgers = dbConnection.Query<BusinessLogic.Models.Ledger>("Select Id,Name from Ledgers", param: null, null, true).ToList();
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // UNION ALL pairs columns by position, so both halves list ten columns in the same
                // order and the outer SELECT reads them through the alias Led. The opening half
                // has no GROUP BY, so it always yields exactly one row, even when nothing predates
                // FromDate. In that case its sum is NULL. Entries with no VoucherId count in both
                // halves, because the Status test applies only when a voucher exists. The period
                // half filters in HAVING on grouped columns. A voucher posted against two opposite
                // ledgers or two reference numbers therefore gives two rows.
                List<ModReportAccount> list =
                        dbConnection.Query<ModReportAccount>("SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, " +
                        "Led.Type, Led.Amount, Led.Ledger, Led.SerialNo,  Led.ReferenceNumber FROM" +
                        "(SELECT    '' as LedgerId, " + FromDate + " as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, " +
                        " '' as ReferenceNumber, '' as Type, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo " +
                        " FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id " +
                        " WHERE  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.Dated < " + FromDate + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                        "AND AccountsBooks." + Mode + " = 1 " +
                        " Union all " +
                        "SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, " +
                        " IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, AccountsBooks.ReferenceNumber as ReferenceNumber,VoucherGroups.Alias AS Type, " +
                        " AccountsBooks.OppositeLedger_Id AS Ledger, Sum(AccountsBooks.Amount) AS Amount , 0 as SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) " +
                        " LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups " +
                        " ON VoucherSeries.VoucherGroupId = VoucherGroups.Id " +
                        " GROUP BY AccountsBooks.ReferenceNumber,AccountsBooks.OppositeLedger_Id, AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, " +
                        " Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + ", Vouchers.Status, AccountsBooks.Narration " +
                        " HAVING  AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate + "  And AccountsBooks.Dated <= " + ToDate + ")  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                        "AND AccountsBooks." + Mode + " = 1 " +
                        " )  AS Led Order by VoucherId, SerialNo",
                        new { ID }, null, true).ToList();

                // Each non-empty Ledger holds an OppositeLedger_Id and is replaced by the matching
                // name from the list loaded earlier. The opening row's '' and any null become "".
                foreach (var drcr in list)
                {
                    if (!string.IsNullOrEmpty(drcr.Ledger))
                    {
                        drcr.Ledger = ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                    } else { drcr.Ledger = ""; }
                }

                // LINQ OrderBy is stable, so rows with equal date and SerialNo keep the VoucherId
                // order the SQL produced. The opening row (-1) lands before period rows dated
                // FromDate.
                list = list.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();

                // The JSON carries only these eight fields. Null values are omitted, so an opening
                // row with no prior entries appears without Amount if that property can hold null.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(list.Select(o => new {
                    o.VoucherId, o.Dated, o.Type, o.FormatedNumber,  o.Ledger, o.Narration, o.ReferenceNumber, o.Amount
                }), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
                HttpResponseMessage ret = Request.CreateResponse(System.Net.HttpStatusCode.OK);
                ret.Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");
                return ret;
            }

        }

        /// <summary>
        /// Like DetailedLedger, but the opposite ledger comes from the voucher header and the
        /// response also carries the ledger's Name and LedgerId.
        /// </summary>
        public HttpResponseMessage Ledger(string ID, int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Id and name pairs for all ledgers are fetched up front for the name substitution
                // after the query.
                List<BusinessLogic.Models.Ledger> ledgers = dbConnection.Query<BusinessLogic.Models.Ledger>("Select Id,Name from Ledgers", param: null, null, true).ToList();
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // The opening half groups by ledger name and id. When no entry predates FromDate,
                // it therefore returns no row at all, so no opening line is sent. Both halves
                // carry DebitLedgerId and CreditLedgerId so their thirteen columns line up. In the
                // period half, Ledger is CreditLedgerId when the grouped amount is positive and
                // DebitLedgerId otherwise: 500 picks the credit ledger, while -500 or 0 picks the
                // debit ledger. FIRST_VALUE runs after grouping across one voucher's rows. A
                // voucher split under references "A1" and "B2" gives two rows that both show "B2".
                List<ModReportAccount> list =
                        dbConnection.Query<ModReportAccount>("SELECT Led.VoucherId, Led.Name, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, " +
                        "Led.Type, Led.Amount, Led.Ledger, Led.SerialNo,  Led.ReferenceNumber FROM" +
                        "(SELECT Ledgers.Name, AccountsBooks.Ledger_Id as LedgerId, " + FromDate + " as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, " +
                        " '' as ReferenceNumber, '' as Type, '' as DebitLedgerId, '' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo " +
                        " FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id " +
                        " WHERE  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.Dated < " + FromDate + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                        " AND AccountsBooks." + Mode + " = 1 " +
                        " Group By Ledgers.Name, AccountsBooks.Ledger_Id " +
                        " Union all " +
                        "SELECT Ledgers.Name, AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, " +
                        " IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER(PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, VoucherGroups.Alias AS Type, " +
                        " Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, Sum(AccountsBooks.Amount) AS Amount , 0 as SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) " +
                        " LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups " +
                        " ON VoucherSeries.VoucherGroupId = VoucherGroups.Id " +
                        " GROUP BY Ledgers.Name,AccountsBooks.ReferenceNumber,AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, " +
                        " Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + ", Vouchers.Status, AccountsBooks.Narration " +
                        " HAVING  AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate + "  And AccountsBooks.Dated <= " + ToDate + ")  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                        " AND AccountsBooks." + Mode + " = 1 " +
                        " )  AS Led",
                        new { ID }, null, true).ToList();

                // This replaces the chosen Debit/CreditLedgerId with its name using the preloaded
                // ledger list. Opening rows carry '' and end up with "".
                foreach (var drcr in list)
                {
                    if (!string.IsNullOrEmpty(drcr.Ledger))
                    {
                        drcr.Ledger = ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                    } else { drcr.Ledger = ""; }
                }

                // Sorting here sets the final order, because the SQL has no ORDER BY. Date comes
                // first, and SerialNo -1 puts the opening balance ahead of same-day entries.
                list = list.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();

                // Name and LedgerId come from the joined Ledgers row, so every row of the response
                // names the ledger being reported.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(list.Select(o => new {
                    o.VoucherId, o.Dated, o.Type, o.FormatedNumber, o.Ledger, o.Name, o.LedgerId,
                    o.Narration, o.ReferenceNumber, o.Amount
                }), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
                HttpResponseMessage ret = Request.CreateResponse(System.Net.HttpStatusCode.OK);
                ret.Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");
                return ret;
            }

        }

        /// <summary>
        /// Same statement as Ledger, plus each voucher row's item lines (item name, quantity, rate,
        /// amount, weight). Unlike Ledger, the opening half has no GROUP BY, so one opening row is
        /// always returned.
        /// </summary>
        public HttpResponseMessage ItemWiseLedger(string ID, int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The full ledger list is read once and reused by every iteration of the loop
                // below.
                List<BusinessLogic.Models.Ledger> ledgers = dbConnection.Query<BusinessLogic.Models.Ledger>("Select Id,Name from Ledgers", param: null, null, true).ToList();
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // The period half picks the opposite ledger from the voucher's CreditLedgerId or
                // DebitLedgerId by the sign of the grouped amount. ReferenceNumber is the greatest
                // one among that voucher's grouped rows, exactly as in Ledger. Ledgers.Name is not
                // selected here, so it is left out of the GROUP BY as well.
                List<ModReportAccount> list =
                        dbConnection.Query<ModReportAccount>("SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, " +
                        "Led.Type, Led.Amount, Led.Ledger, Led.SerialNo,  Led.ReferenceNumber FROM" +
                        "(SELECT    '' as LedgerId, " + FromDate + " as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, " +
                        " '' as ReferenceNumber, '' as Type, '' as DebitLedgerId, '' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo " +
                        " FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id " +
                        " WHERE  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.Dated < " + FromDate + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                        " AND AccountsBooks." + Mode + " = 1 " +
                        " Union all " +
                        "SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, " +
                        " IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER(PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, VoucherGroups.Alias AS Type, " +
                        " Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, Sum(AccountsBooks.Amount) AS Amount , 0 as SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) " +
                        " LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups " +
                        " ON VoucherSeries.VoucherGroupId = VoucherGroups.Id " +
                        " GROUP BY AccountsBooks.ReferenceNumber,AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, " +
                        " Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + ", Vouchers.Status, AccountsBooks.Narration " +
                        " HAVING  AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate + "  And AccountsBooks.Dated <= " + ToDate + ")  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) " +
                        " AND AccountsBooks." + Mode + " = 1 " +
                        " )  AS Led",
                        new { ID }, null, true).ToList();

                // Name substitution and the inventory fetch share one pass over the rows. Each row
                // is fully filled before sorting.
                foreach (var drcr in list)
                {
                    if (!string.IsNullOrEmpty(drcr.Ledger))
                    {
                        drcr.Ledger = ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                    } else { drcr.Ledger = ""; }
                   
                    // Each row with a VoucherId issues its own query, so the opening row
                    // (VoucherId '') is skipped. A voucher split into two rows is queried twice
                    // and lists the same items under both. Requiring Items.Name IS NOT NULL keeps
                    // only VoucherMetas lines that matched an item, despite the RIGHT OUTER JOIN.
                    if (!string.IsNullOrEmpty(drcr.VoucherId))
                    {
                        drcr.lstInventory = dbConnection.Query<LedgerInventory>("SELECT Items.Name AS ItemName,VoucherMetas.StockQuantity as Quantity,VoucherMetas.Rate,VoucherMetas.GridAmount,VoucherMetas.Weight FROM Items RIGHT OUTER JOIN VoucherMetas ON Items.Id = VoucherMetas.ItemId WHERE Items.Name IS NOT NULL and VoucherMetas.VoucherId = @VoucherId", new { drcr.VoucherId }, null, true).ToList();
                    }
                }

                // Rows are sorted by date, then SerialNo, once the inventory has been attached, so
                // each item list travels with its voucher row.
                list = list.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();

                // SerialNo is sent here so a client can tell the opening row (-1) from entries
                // (0). A null lstInventory, as on the opening row, is dropped by
                // NullValueHandling.Ignore.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(list.Select(o => new {
                    o.VoucherId, o.Dated, o.Type, o.FormatedNumber, o.Ledger, o.Narration, o.ReferenceNumber, o.Amount, o.lstInventory
                    , o.SerialNo
                }), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
                HttpResponseMessage ret = Request.CreateResponse(System.Net.HttpStatusCode.OK);
                ret.Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json");
                return ret;
            }

        }

    }

}
