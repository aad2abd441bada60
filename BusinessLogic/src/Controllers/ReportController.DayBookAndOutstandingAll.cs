/*
 * Serves accounting report actions on the report controller: a per-voucher cash listing, a day
 * book, a trial balance as of a date, outstanding balances per payment collector, purchase bills
 * in a date range, and open adjustment references overall and by agent. Each action opens its own
 * SQL connection from the request's connection string. It maps the Mode name to one of the flag
 * columns A, B or AB, rejects anything else with 400, and splices that column name and the integer
 * dates into the query text. Dapper maps rows to model types or dynamic rows, some actions adjust
 * or re-sort them in memory, and on success each action returns indented JSON with null properties
 * omitted.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http;
using System.Xml;
using System.Text;
using Dapper;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Lists cash movements. Each row is the summed amount one voucher posted to ledgers in the
        /// CASH-IN-HAND group, with the voucher's group, date, formatted number and its debit and
        /// credit ledger names.
        /// </summary>
        public HttpResponseMessage CashierReport(int FromDate, int ToDate, string Mode)
        {
            // The connection is disposed when the using block ends, after the JSON content has
            // been built from fully buffered results.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Replace is chained, so Business becomes A, Personal becomes B and Mix becomes
                // AB, while a value already given as A, B or AB passes unchanged. The result is
                // used as a column name inside the SQL, which is why the check on the next line
                // must stay ahead of building any query.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);

                // Only posted vouchers (Status above zero) and entries flagged for the chosen mode
                // count. The date range sits in HAVING on the grouped VoucherDate, so it trims
                // whole voucher groups after summing. The voucher group shows as UNDEFINED when
                // the series or group is missing.
                List<ModCashier> Cashiers = db.Query<ModCashier>("" +
                    "SELECT AccountsBooks.VoucherId, isnull(VoucherGroups.Name,'UNDEFINED') AS [Group], Vouchers.VoucherDate AS [Date], Vouchers.FormatedNumber, Sum(AccountsBooks.Amount) AS Amount, Ledgers.Name AS DebitAcc, Ledgers_1.Name AS CreditAcc " +
                    "FROM((((((AccountsBooks LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id)" +
                    " LEFT JOIN Ledgers ON Vouchers.DebitLedgerId = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.CreditLedgerId = Ledgers_1.Id) LEFT JOIN Ledgers AS Ledgers_2 ON AccountsBooks.Ledger_Id = Ledgers_2.Id) " +
                    "LEFT JOIN LedgerGroups ON Ledgers_2.GroupId = LedgerGroups.Id " +
                    "WHERE(((LedgerGroups.Name) = 'CASH-IN-HAND') AND((Vouchers.Status) > 0) AND((AccountsBooks." + Mode + ") = 1)) " +
                    "GROUP BY AccountsBooks.VoucherId, VoucherGroups.Name, Vouchers.VoucherDate, Vouchers.FormatedNumber, Ledgers.Name, Ledgers_1.Name " +
                    "HAVING(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + "));"
                    , commandTimeout: 0, transaction: null, commandType: null, buffered: true).ToList<ModCashier>();

                // The query has no ORDER BY, so the ordering by group, then date, then formatted
                // number happens only here in memory.
                var Results = JsonConvert.SerializeObject(Cashiers.OrderBy(o => o.Group).ThenBy(o => o.Date).ThenBy(o => o.FormatedNumber), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, System.Text.Encoding.UTF8, "application/json");

                return Response;
            }
        }

        /// <summary>
        /// Day book for FromDate to ToDate. Each row sums the amounts of entries that share ledger,
        /// voucher, narration, date and opposite ledger, and the voucher group is reported as Type.
        /// </summary>
        public HttpResponseMessage DayBook(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);
                // Entries with no voucher are kept alongside posted ones (VoucherId null OR Status
                // above zero), and the LEFT JOINs let such rows through with a null number and
                // Type. The SQL ORDER BY is the only ordering: by date, then voucher group, then
                // larger amounts first.
                List<ModReportAccount> Transactions = db.Query<ModReportAccount>("SELECT Ledgers.Name as Ledger, AccountsBooks.Ledger_Id as LedgerId, Vouchers.FormatedNumber, AccountsBooks.Narration, AccountsBooks.Dated, AccountsBooks.VoucherId" +
                                                                                         ",VoucherGroups.Name AS Type, Ledgers_1.Name AS OppLedger, Sum(AccountsBooks.Amount) AS Amount" +
                                                                                         "  FROM((((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers AS Ledgers_1 ON AccountsBooks.OppositeLedger_Id = Ledgers_1.Id" +
                                                                                         " WHERE (AccountsBooks.VoucherId Is Null OR Vouchers.Status > 0) AND (AccountsBooks." + Mode + " = 1) " +
                                                                                         " GROUP BY Ledgers.Name, AccountsBooks.Ledger_Id, Vouchers.FormatedNumber, AccountsBooks.Narration, AccountsBooks.Dated, AccountsBooks.VoucherId, VoucherGroups.Name, Ledgers_1.Name " +
                                                                                         " HAVING(((AccountsBooks.Dated) >= " + FromDate.ToString() + " And(AccountsBooks.Dated) <= " + ToDate.ToString() + ")) " +
                                                                                         " ORDER BY AccountsBooks.Dated, VoucherGroups.Name, Sum(AccountsBooks.Amount) DESC;"
                                                                                                                  , " "
                                                                                                                  , commandTimeout: 0, transaction: null, commandType: null, buffered: true).ToList<ModReportAccount>();

                // Serialized in the order the query returned, with no in-memory re-sort.
                var Results = JsonConvert.SerializeObject(Transactions, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, Encoding.UTF8, "application/json");

                return Response;
            }
        }

        /// <summary>
        /// Trial balance as of ToDate. It returns the non-zero balance of each ledger, a computed
        /// stock line when valuation is not manual, and a balancing line built from the opening
        /// entries.
        /// </summary>
        public HttpResponseMessage StandardTrial(int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The configured stock valuation method decides further down whether a closing
                // stock figure is added; the value Manual skips it.
                string StockValuation = db.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Stock Valuation Method';", commandTimeout: 0, transaction: null, commandType: null).ToString();

                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);

                // Returns one row per ledger (with its city), summing every entry up to ToDate
                // that has no voucher or a posted voucher; ledgers netting to zero drop out
                // through HAVING. Rows come back as dynamic objects so that the anonymous Stock
                // and Diff rows added later can share the list.
                List<dynamic> Balances = db.Query<object>("" +
                                    "SELECT isnull(LedgerGroups.Name,'UNDEFINED') AS LedgerGroup, Ledgers.Name AS Ledger, Cities.Name AS City, AccountsBooks.Ledger_Id AS LedgerId, Sum(AccountsBooks.Amount) AS Amount " +
                                    "FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) " +
                                    "LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Cities ON Ledgers.City_Id = Cities.Id " +
                                    "WHERE ((AccountsBooks.Dated <= " + ToDate.ToString() + ") And(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0)) AND (AccountsBooks." + Mode + " = 1) " +
                                    "GROUP BY LedgerGroups.Name, Ledgers.Name, AccountsBooks.Ledger_Id,Cities.Name " +
                                    "HAVING(((Sum(AccountsBooks.Amount)) <> 0)) ORDER BY Ledgers.Name"
                                                                          , ""
                                                                                                                          , commandTimeout: 0, transaction: null, commandType: null).ToList<object>();

                // Sums the entries that have no voucher for the chosen mode. Grouping by VoucherId
                // and the mode column, then keeping only null VoucherId with flag 1, leaves at
                // most one row, the opening total. No date filter applies here.
                List<ModReportAccount> OpeningAmount = db.Query<ModReportAccount>("" +
                                    "SELECT Sum(AccountsBooks.Amount) AS Amount " +
                                    "FROM (AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id GROUP BY AccountsBooks.VoucherId, AccountsBooks."
                                    + Mode + " HAVING(((AccountsBooks.VoucherId)Is Null) AND((AccountsBooks." + Mode + ") = 1));"
                                                                          , ""
                                                                                                                          , commandTimeout: 0).ToList<ModReportAccount>();

                if (StockValuation != "Manual")
                {
                    // Stock is valued as of the day before the start date: a start on the first of
                    // a month becomes the last day of the previous month, written as a yyyyMMdd
                    // integer in Month and passed to ClosingStock with the valuation method and
                    // mode letter.
                    DateTime StartDate = Utility.StartDate(db).ToDate().AddDays(-1);
                    int Month = int.Parse(StartDate.ToString("yyyyMMdd"));
                    decimal ClosingStock = decimal.Zero;

                    ClosingStock = Utility.ClosingStock(db, Month, StockValuation, Mode);

                    // A zero stock adds nothing. Otherwise the same amount goes into the opening
                    // total and onto the report as a Stock line under STOCK-IN-HAND.
                    if (ClosingStock != Decimal.Zero)
                    {
                        OpeningAmount.Add(new ModReportAccount { Amount = ClosingStock });
                        Balances.Add(new { LedgerGroup = "STOCK-IN-HAND", Ledger = "Stock", Amount = ClosingStock });
                    }
                }

                decimal OpeningAmountTotal = Decimal.Zero;

                if (OpeningAmount.Count != 0)
                {
                    OpeningAmountTotal = OpeningAmount.Sum(t => t.Amount);
                }

                // The Diff line carries the negated opening total. Example: opening entries
                // summing 500 plus a closing stock of 200 give 700, so a Difference in Opening
                // Balances line of -700 is added. A total of exactly zero adds no line.
                if (OpeningAmountTotal != Decimal.Zero)
                {
                    Balances.Add(new { LedgerGroup = "Diff", Ledger = "Difference in Opening Balances", Amount = OpeningAmountTotal * (-1) });

                }

                // This replaces the query's order by ledger name. Rows are grouped first by
                // LedgerGroup, so the Stock and Diff lines fall among the groups by their names,
                // and then by ledger within a group.
                var Results = JsonConvert.SerializeObject(Balances.OrderBy(o=>o.LedgerGroup).ThenBy(o=>o.Ledger), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, System.Text.Encoding.UTF8, "application/json");

                return Response;

            }
        }

        /// <summary>
        /// Returns balances up to ToDate for the ledgers whose PaymentCollectorId equals Ledger_Id,
        /// one row per ledger with a non-zero total, along with the collector's name and the
        /// ledger's club.
        /// </summary>
        public HttpResponseMessage PaymentCollectorOutstanding(string Ledger_Id, int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);


                // The row shape depends on the mode: a single mode returns one Amount, while AB
                // returns Business, Personal and Mix columns side by side.
                List<dynamic> OutStandings;
                if (Mode != "AB")
                {
                    // A null Ledger_Id is sent as an empty string, so the HAVING compares
                    // collector ids against that value rather than against NULL.
                    OutStandings = db.Query<object>("" +
                                                    "SELECT Ledgers.PaymentCollectorId, Ledgers_1.Name AS PaymentColl, Ledgers.Name AS Ledger,LedgerClubs.Name AS Club, AccountsBooks.Ledger_Id AS LedgerId, Sum(AccountsBooks.Amount) AS Amount " +
                                                    "FROM (((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) " +
                                                    "LEFT JOIN Ledgers AS Ledgers_1 ON Ledgers.PaymentCollectorId = Ledgers_1.Id) LEFT JOIN LedgerClubs ON Ledgers.LedgerClubId = LedgerClubs.Id " +
                                                    "WHERE ((AccountsBooks.Dated <= " + ToDate.ToString() + ") And(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0)) AND (AccountsBooks." + Mode + " = 1) " +
                                                    "GROUP BY Ledgers.PaymentCollectorId, Ledgers_1.Name, Ledgers.Name,LedgerClubs.Name, AccountsBooks.Ledger_Id " +
                                                    "HAVING (((Ledgers.PaymentCollectorId)=@Ledger_Id) AND ((Sum(AccountsBooks.Amount))<>0)) ORDER BY Ledgers.Name;"
                                                                                              , new { Ledger_Id = Ledger_Id ?? "" }
                                                                                              , commandTimeout: 0, transaction: null, commandType: null).ToList<object>();
                }
                else
                {
                    // No mode filter applies here. The inner query also groups by the A, B and AB
                    // flags, so each flag combination of a ledger's entries is its own row, and
                    // IIf puts that row's sum into Business, Personal or Mix where the flag is 1.
                    // The outer query adds those up per ledger. Example: entries flagged A only
                    // summing 100 and entries flagged A and AB summing 50 give Business 150,
                    // Personal 0, Mix 50. The non-zero test applies per flag combination, before
                    // the outer sum.
                    OutStandings = db.Query<object>("" +
                                                    "SELECT MyInner.PaymentCollectorId, MyInner.PaymentColl, MyInner.Ledger, MyInner.Mobile,MyInner.Club, MyInner.LedgerId, Sum(MyInner.Business) AS Business, Sum(MyInner.Personal) AS Personal, Sum(MyInner.Mix) AS Mix " +
                                                    "FROM( " +
                                                    "SELECT Ledgers.PaymentCollectorId, Ledgers_1.Name AS PaymentColl, Ledgers.Name AS Ledger,Ledgers.ContactNumber1 as Mobile, LedgerClubs.Name AS Club, AccountsBooks.Ledger_Id AS LedgerId, IIf(AccountsBooks.A=1,Sum(AccountsBooks.Amount),0) AS Business, IIf(AccountsBooks.B=1,Sum(AccountsBooks.Amount),0) AS Personal, IIf(AccountsBooks.AB=1,Sum(AccountsBooks.Amount),0) AS Mix " +
                                                    "FROM (((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Ledgers.PaymentCollectorId = Ledgers_1.Id) LEFT JOIN LedgerClubs ON Ledgers.LedgerClubId = LedgerClubs.Id " +
                                                    "WHERE ((AccountsBooks.Dated <= " + ToDate.ToString() + ") And(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0)) " +
                                                    "GROUP BY Ledgers.PaymentCollectorId, Ledgers_1.Name, Ledgers.Name,Ledgers.ContactNumber1, LedgerClubs.Name, AccountsBooks.Ledger_Id, AccountsBooks.AB, AccountsBooks.B, AccountsBooks.A " +
                                                    "HAVING (((Ledgers.PaymentCollectorId)=@Ledger_Id) AND ((Sum(AccountsBooks.Amount))<>0)) " +
                                                    ") AS MyInner GROUP BY MyInner.PaymentCollectorId, MyInner.PaymentColl, MyInner.Ledger, MyInner.LedgerId, MyInner.Club,MyInner.Mobile order by  MyInner.Ledger; "
                                                                                              , new { Ledger_Id = Ledger_Id ?? "" }
                                                                                              , commandTimeout: 0, transaction: null, commandType: null).ToList<object>();
                }


                // Both row shapes expose Ledger, so this dynamic sort works for either branch.
                var Results = JsonConvert.SerializeObject(OutStandings.OrderBy(o=>o.Ledger), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, System.Text.Encoding.UTF8, "application/json");

                return Response;
            }
        }

        /// <summary>
        /// Returns Purchase vouchers dated FromDate to ToDate that are posted and belong to a
        /// series flagged for the mode. Ledgers whose group hierarchy path starts with the prefix
        /// in the WHERE clause are excluded, and the list can be narrowed to one ledger.
        /// </summary>
        public HttpResponseMessage SupplierBillDue(string Ledger_Id, int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);

                // Here the mode flag is read from VoucherSeries rather than from entry rows, and
                // the date range is applied in WHERE, before any grouping.
                List<ModBillDue> BillDues = db.Query<ModBillDue>("" +
                                                "SELECT Vouchers.VoucherDate , Ledgers.Name as Ledger, Vouchers.FormatedNumber,Vouchers.Dated, Vouchers.ReferenceNumber,  Vouchers.Amount,Vouchers.Number" +
                                                " FROM(((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id)" +
                                                " LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id" +
                                                " WHERE(((LedgerGroups.HierarchyId) Not Like 'MHO2;MHO16;%') AND((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ")" +
                                                "       AND((VoucherGroups.Name) = 'Purchase') AND((Vouchers.Status) > 0) AND((VoucherSeries." + Mode + ") = 1)) ORDER BY Vouchers.VoucherDate, Ledgers.Name, Vouchers.Number "
                                                                                              , ""
                                                                                              , commandTimeout: 0, transaction: null, commandType: null).ToList<ModBillDue>();


                // The rows carry only the ledger name, so the given Id is first resolved to its
                // name and the rows are then matched by name.
                if (!String.IsNullOrEmpty(Ledger_Id))
                {
                    string Ledger = db.ExecuteScalar<string>("Select Name from Ledgers where Id=@Ledger_Id", new { Ledger_Id }, commandTimeout: 0, transaction: null, commandType: null);
                    // The matching rows are copied and ordered by DueDate, then Number. Because
                    // LINQ's OrderBy is stable, that order survives the final sort below only as
                    // the tie-break within each voucher date and ledger.
                    BillDues = BillDues.Where(o => o.Ledger == Ledger).Select(o => new ModBillDue() { VoucherDate = o.VoucherDate, Ledger = o.Ledger, FormatedNumber = o.FormatedNumber, Dated = o.Dated, ReferenceNumber = o.ReferenceNumber, Amount = o.Amount, Number = o.Number }).OrderBy(o => o.DueDate).ThenBy(o => o.Number).ToList();
                }



                // The final order is voucher date, then ledger name, for both the full list and
                // the filtered list.
                var Results = JsonConvert.SerializeObject(BillDues.OrderBy(o => o.VoucherDate).ThenBy(o=>o.Ledger), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, System.Text.Encoding.UTF8, "application/json");

                return Response;
            }
        }

        /// <summary>
        /// Lists the open adjustment references up to ToDate for ledgers flagged
        /// MaintainBalanceAdjustment, with the longest overdue reference first.
        /// </summary>
        public HttpResponseMessage OutstandingAll(int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The combined mode is spelled Merge here, unlike Mix in the actions above. A Mode
                // of Mix is therefore not translated and gets 400.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);

                // Each reference is one row, dated by its earliest entry.
                // Opening sums only the rows flagged IsNew.
                List<ModAdjustment> Adjustments = db.Query<ModAdjustment>("" +
                                                    "SELECT Adjustments.LedgerId, isnull(Ledgers.Name,'UNDEFINED') AS LedgerName, Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate" +
                                                    ", Sum(Adjustments.Amount) AS Pending" +
                                                    ", Sum(IIf(Adjustments.IsNew=1,Adjustments.Amount,0)) AS Opening, Cities.Name as City, Ledgers.ContactNumber1 as WhatsAppNo,Ledgers.ContactNumber2 as MobileNo" +
                                                    " FROM Adjustments LEFT JOIN Ledgers ON Adjustments.LedgerId = Ledgers.Id LEFT JOIN Cities ON Cities.Id = Ledgers.City_Id" +
                                                    " WHERE(((Adjustments.Dated) <= " + ToDate.ToString() + ") AND((Adjustments." + Mode + ") = 1)) and Ledgers.MaintainBalanceAdjustment = 1" +
                                                    " GROUP BY Adjustments.LedgerId, Ledgers.Name,Cities.Name,Ledgers.ContactNumber1,Ledgers.ContactNumber2, Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo" +
                                                    " HAVING(((Sum(Adjustments.Amount)) <> 0)) ORDER BY Min(Adjustments.Dated);"
                                                                                              , ""
                                                                                              , commandTimeout: 0, transaction: null, commandType: null).ToList<ModAdjustment>();

                // HAVING drops references netting to zero, so Pending is never zero here and the
                // Cr branch means a negative pending amount.
                foreach (ModAdjustment Adjustment in Adjustments)
                {
                    if (Adjustment.Pending > Decimal.Zero)
                    {
                        Adjustment.DrCr = "Dr";
                    }
                    else
                    {
                        Adjustment.DrCr = "Cr";
                    }
                    // Opening records its side in OpnDrCr and is then stored as a magnitude: -300
                    // becomes Cr with 300, and a zero opening becomes Cr with 0. Pending, by
                    // contrast, keeps its sign.
                    if (Adjustment.Opening > Decimal.Zero)
                    {
                        Adjustment.OpnDrCr = "Dr";
                        Adjustment.Opening = Math.Abs(Adjustment.Opening);
                    }
                    else
                    {
                        Adjustment.OpnDrCr = "Cr";
                        Adjustment.Opening = Math.Abs(Adjustment.Opening);
                    }

                    // Days is the span from the reference's earliest DueDate to today's date on
                    // the server clock. It is positive once the due date has passed (10 for a due
                    // date ten days back) and negative while the due date is still ahead.
                    Adjustment.Days = (System.DateTime.Now.Date - Adjustment.DueDate.ToDate()).TotalDays;

                }

                // Sorting on Days descending puts the most overdue reference first, overriding the
                // SQL order by earliest Dated.
                var Results = JsonConvert.SerializeObject(Adjustments.OrderByDescending(o => o.Days).ToList(), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, System.Text.Encoding.UTF8, "application/json");

                return Response;
            }
        }

        /// <summary>
        /// Builds the same open-reference listing as OutstandingAll, but each row also names the
        /// agent recorded on the adjustment's voucher.
        /// </summary>
        public HttpResponseMessage AgentWiseOutstandingAll(int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // As in OutstandingAll, the combined mode is accepted only as Merge.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB") return Request.CreateResponse(HttpStatusCode.BadRequest);

                // The agent comes through the voucher, so adjustments without a voucher or agent
                // fall under UNDEFINED. Because the agent name is part of the grouping, a
                // reference whose entries sit on vouchers with different agents splits into
                // several rows. The MaintainBalanceAdjustment test is in HAVING, which is why that
                // column is also grouped on.
                List<ModAdjustment> Adjustments = db.Query<ModAdjustment>("" +
                                                    "SELECT Ledgers.Name AS LedgerName, isnull(Ledgers_1.Name,'UNDEFINED') AS AgentName, Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate" +
                                                    ", Sum(Adjustments.Amount) AS Pending, Sum(IIf(Adjustments.IsNew=1,Adjustments.Amount,0)) AS Opening" +
                                                    " FROM((Adjustments LEFT JOIN Ledgers ON Adjustments.LedgerId = Ledgers.Id) LEFT JOIN Vouchers ON Adjustments.Voucher_Id = Vouchers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.Agent = Ledgers_1.Id" +
                                                    " WHERE(((Adjustments.Dated) <= " + ToDate.ToString() + ") AND((Adjustments." + Mode + ") = 1))" +
                                                    " GROUP BY Ledgers.Name, Ledgers_1.Name, Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Ledgers.MaintainBalanceAdjustment" +
                                                    " HAVING(((Sum(Adjustments.Amount)) <> 0) AND((Ledgers.MaintainBalanceAdjustment) = 1)) ORDER BY Min(Adjustments.Dated)"
                                                                                              , ""
                                                                                              , commandTimeout: 0).ToList<ModAdjustment>();

                // Uses the same sign handling as OutstandingAll; a change to either loop should be
                // mirrored in the other for the two reports to agree.
                foreach (ModAdjustment Adjustment in Adjustments)
                {
                    if (Adjustment.Pending > Decimal.Zero)
                    {
                        Adjustment.DrCr = "Dr";
                    }
                    else
                    {
                        Adjustment.DrCr = "Cr";
                    }
                    if (Adjustment.Opening > Decimal.Zero)
                    {
                        Adjustment.OpnDrCr = "Dr";
                        Adjustment.Opening = Math.Abs(Adjustment.Opening);
                    }
                    else
                    {
                        Adjustment.OpnDrCr = "Cr";
                        Adjustment.Opening = Math.Abs(Adjustment.Opening);
                    }

                    // Uses the same Days calculation as OutstandingAll, but here Days is only
                    // reported and does not drive the ordering.
                    Adjustment.Days = (System.DateTime.Now.Date - Adjustment.DueDate.ToDate()).TotalDays;

                }

                // There is no sort by Days here: rows keep the SQL order, earliest Dated first.
                var Results = JsonConvert.SerializeObject(Adjustments, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                HttpResponseMessage Response = Request.CreateResponse(HttpStatusCode.OK);
                Response.Content = new StringContent(Results, System.Text.Encoding.UTF8, "application/json");

                return Response;
            }
        }
    }
}
