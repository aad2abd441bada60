/*
 * Serves ledger reports as JSON through four HTTP actions: a criss-cross ledger between two
 * ledgers, two ledger address books, and a suggested next voucher number. Each action opens its
 * own SQL connection from the request's connection string, runs Dapper queries and serializes the
 * result with Newtonsoft into a 200 OK response. The actions share no state, so they can be called
 * in any order.
 */
using BusinessLogic.Models;
using Dapper;
using MimeKit;
using RestSharp;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Returns the movements booked on ledger ID against opposite ledger ID2 between FromDate
        /// and ToDate inclusive, preceded by an opening-balance row summing everything before
        /// FromDate.
        /// </summary>
        public HttpResponseMessage CrissCrossLedger(string ID, string ID2, int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection conn = new SqlConnection(BusinessLogic.Utility.GetDbConnectionString(Request)))
            {
                // CrisCross Ledger Report
                var ledgers = conn.Query<Ledger>("Select Id,Name from Ledgers", System.Data.IsolationLevel.ReadUncommitted).ToList();
                // Turns the mode word into the name of a flag column: "Business" becomes A,
                // "Personal" becomes B and "Mix" becomes AB. Only rows where that column equals 1
                // are counted.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // The first half of the union yields one row: the summed amount before FromDate,
                // dated FromDate, with SerialNo -1 and empty text fields. The second half groups
                // the rows in range by voucher, reference and narration, with SerialNo 0. It shows
                // the voucher's credit ledger when the group's sum is positive and its debit
                // ledger otherwise. ReferenceNumber takes the highest reference within the
                // voucher. Both halves keep only rows with no voucher or with a voucher whose
                // Status is above 0. The mode column is bracketed with "]" doubled so it stays one
                // identifier.
                var data = conn.Query<ModReportAccount>(@"SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.Amount, Led.Ledger, Led.SerialNo, Led.ReferenceNumber FROM(SELECT    '' as LedgerId, @FromDate as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, '' as DebitLedgerId, '' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo  FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.OppositeLedger_Id = @ID2 AND AccountsBooks.Dated < @FromDate AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks.[" + Mode.Replace("]", "]]") + @"] = 1 Union all SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER (PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, VoucherGroups.Alias AS Type, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, Sum(AccountsBooks.Amount) AS Amount, 0 AS SerialNo FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY AccountsBooks.ReferenceNumber, AccountsBooks.Ledger_Id,AccountsBooks.OppositeLedger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks.[" + Mode.Replace("]", "]]") + @"], Vouchers.Status, AccountsBooks.Narration HAVING  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.OppositeLedger_Id = @ID2 AND (AccountsBooks.Dated >= @FromDate  And AccountsBooks.Dated <= @ToDate)  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks.[" + Mode.Replace("]", "]]") + @"] = 1 )  AS Led", new { ID, ID2, FromDate, ToDate }).ToList();
                foreach (var drcr in data)
                {
                    // The opening-balance row carries an empty Ledger and takes the else branch.
                    if (!string.IsNullOrEmpty(drcr.Ledger))
                    {
                        // Replaces the ledger id chosen by the query with that ledger's name from
                        // the list loaded above.
                        drcr.Ledger = ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                    }
                    else
                    {
                        drcr.Ledger = "";
                    }
                }
                // The opening row is dated FromDate with SerialNo -1, and every other row is dated
                // FromDate or later with SerialNo 0, so the opening row always sorts first.
                data = data.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();
                // Drops the internal columns such as LedgerId and SerialNo, and leaves null
                // properties out of the JSON.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(data.Select(o => new { o.VoucherId, o.Dated, o.Type, o.FormatedNumber, o.Ledger, o.Narration, o.ReferenceNumber, o.Amount}), Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore });
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return resp;
            }
        }
        /// <summary>
        /// Lists ledgers whose group's HierarchyId contains MHO20, ordered by group name and then
        /// ledger name.
        /// </summary>
        public HttpResponseMessage DebtorAddressBook()
        {
            using (IDbConnection conn = new SqlConnection(BusinessLogic.Utility.GetDbConnectionString(Request)))
            {
                // Ledgers with no group have a null HierarchyId, which fails the LIKE test, so
                // only grouped ledgers are returned.
                var data = conn.Query<ModLedger>("SELECT isnull(LedgerGroups.Name,'UNDEFINED') as LedgerGroup, Ledgers.Name as Ledger, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2, Ledgers.ContactNumber1, Ledgers.ContactNumber2, Ledgers.EmailId, Ledgers.PAN, Ledgers.AdhaarNo, States.Name as State, Ledgers.RegStatus FROM(Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id WHERE(((LedgerGroups.HierarchyId)Like '%MHO20%')) ORDER BY LedgerGroups.Name, Ledgers.Name", System.Data.IsolationLevel.ReadUncommitted).ToList();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return resp;
            }
        }
        /// <summary>
        /// Runs the same query as DebtorAddressBook, but matches HierarchyId against MHO23.
        /// </summary>
        public HttpResponseMessage CreditorAddressBook()
        {
            using (IDbConnection conn = new SqlConnection(BusinessLogic.Utility.GetDbConnectionString(Request)))
            {
                var data = conn.Query<ModLedger>("SELECT isnull(LedgerGroups.Name,'UNDEFINED') as LedgerGroup, Ledgers.Name as Ledger, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2, Ledgers.ContactNumber1, Ledgers.ContactNumber2, Ledgers.EmailId, Ledgers.PAN, Ledgers.AdhaarNo, States.Name as State, Ledgers.RegStatus FROM(Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id WHERE(((LedgerGroups.HierarchyId)Like '%MHO23%')) ORDER BY LedgerGroups.Name, Ledgers.Name", System.Data.IsolationLevel.ReadUncommitted).ToList();
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return resp;
            }
        }
        /// <summary>
        /// Suggests the next voucher number for a series on the date MyDate. MyDate is an integer
        /// whose first four digits are the year and whose next two are the month. An empty string
        /// means no number is suggested.
        /// </summary>
        public HttpResponseMessage NextVoucherNumber(string SeriesId, int MyDate)
        {
            using (IDbConnection conn = new SqlConnection(BusinessLogic.Utility.GetDbConnectionString(Request)))
            {
                // An unknown SeriesId leaves series null, and the response is then an empty
                // string.
                var series = conn.Query<VoucherSeries>(@"Select * from VoucherSeries where Id = @SeriesId", new { SeriesId }).FirstOrDefault();
                if (series != null)
                    series.VoucherGroupNav = conn.Query<VoucherGroup>(@"Select * from Vouchergroups where Id = @VoucherGroupId", new { series.VoucherGroupId }).FirstOrDefault();
                string VoucherNumber = "";
                int Number = 0;
                if (series != null)
                {
                    // Purchase series always get an empty number, whatever their numbering style.
                    if (series.VoucherGroupNav.Name == "Purchase")
                    {
                        VoucherNumber = "";
                    }
                    else if (series.Style == (int)NumberingStyle.Continuous)
                    {
                        Number = conn.ExecuteScalar<int>(@"Select Max(Number) as Number from Vouchers where VoucherSeriesId = @Id", new { series.Id });
                        // Adds one to the highest number used, left-pads it with zeros to
                        // MinimumWidth, and wraps it in Prefix and Postfix. Example: highest 41,
                        // width 4, prefix INV/ gives INV/0042. Numbers longer than the width are
                        // not cut.
                        VoucherNumber = series.Prefix + (Number + 1).ToString().PadLeft(series.MinimumWidth, '0') + series.Postfix;
                    }
                    else if (series.Style == (int)NumberingStyle.Monthly)
                    {
                        // Counts only vouchers in the same year and month as MyDate. SQL Server's
                        // Substring(x, 0, 5) returns the first four characters, matching C#'s
                        // Substring(0, 4). Substring(x, 5, 2) returns characters five and six,
                        // matching C#'s Substring(4, 2).
                        Number = conn.ExecuteScalar<int>($@"Select Max(Number) as Number from Vouchers where VoucherSeriesId = @Id and Substring(convert(varchar(10), Vouchers.VoucherDate), 5, 2) = {MyDate.ToString().Substring(4, 2)} and Substring(convert(varchar(10), Vouchers.VoucherDate), 0, 5) = {MyDate.ToString().Substring(0, 4)}", new { series.Id });
                        VoucherNumber = series.Prefix + (Number + 1).ToString().PadLeft(series.MinimumWidth, '0') + series.Postfix;
                    }
                    else if (series.Style == (int)NumberingStyle.Daily)
                    {
                        // Daily numbering restarts for each date, because only vouchers with
                        // exactly this VoucherDate are counted.
                        Number = conn.ExecuteScalar<int>($@"Select Max(Number) as Number from Vouchers where VoucherSeriesId = @Id and VoucherDate = {MyDate.ToString()}", new { series.Id });
                        VoucherNumber = series.Prefix + (Number + 1).ToString().PadLeft(series.MinimumWidth, '0') + series.Postfix;
                    }
                    else if (series.Style == (int)NumberingStyle.Manual)
                    {
                        // Manual series, and any style not listed above, return an empty number.
                        VoucherNumber = "";
                    }
                }
                // The number is serialized as a JSON string, so an empty number reaches the client
                // as "".
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(VoucherNumber);
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return resp;
            }
        }
    }
}
