/*
 * Serves ledger history, salesman sale lines, an opening trial balance, a dispatch list and
 * TCS/TDS sale and purchase registers as JSON from Web API actions of the partial
 * ReportController. Each action opens its own SQL connection from
 * Utility.GetDbConnectionString(Request) and runs one Dapper query over joined voucher,
 * voucher-line, series, group, ledger and item tables. It then filters, sorts or appends rows in
 * memory and returns the list as a UTF-8 application/json body. The actions share no state. Date
 * bounds are integers compared straight against Vouchers.VoucherDate, and the Mode-taking actions
 * turn Business, Personal or Mix into a flag column named A, B or AB.
 */
using Dapper;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using ClosedXML.Excel;
using Zen.Barcode;
using System.Net;
using System.Data.Sql;
using System.Data.Common;
using System.Net.Mail;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Xml.Serialization;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Filters;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Net.Security;
using System.ComponentModel.DataAnnotations;
using System.Collections.Concurrent;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        //History Report
        public HttpResponseMessage HistoryDetails([FromUri] string LedgerID, [FromUri] Int32 FromDate, [FromUri] Int32 ToDate, [FromUri] Int32 Count, [FromUri] string ItemId, [FromUri] string VouGroup, [FromUri] string Mode= "Business")
        {
            // The connection lives only for this request and is disposed when the using block
            // ends, including on the early BadRequest return.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The replacements run in order, so "Business" becomes "A", "Personal" becomes "B"
                // and "Mix" becomes "AB". The result is used as the VoucherSeries column name in
                // the WHERE clause, so any text that does not map exactly is rejected just below.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // Returns one row per voucher line for the ledger between FromDate and ToDate
                // inclusive, newest voucher date first, and only from series whose Mode flag
                // equals 1. LedgerID is bound as the Dapper parameter @LedgerID, and a null ledger
                // is sent as an empty string. The dates are written into the SQL text as integers.
                List<History> list = db.Query<History>("SELECT VoucherMetas.VoucherId, VoucherMetas.Remark AS MetaRemark1," +
                    "VoucherMetas.Remark2 AS MetaRemark2, VoucherGroups.Name AS VoucherGroupName, Vouchers.VoucherSeriesId, " +
                    "Ledgers.Name AS Ledger, Vouchers.VoucherDate AS Dated, Vouchers.LiftingDate AS LiftingDated, " +
                    "Vouchers.Amount AS VoucherAmount, VoucherMetas.TaxableAmount AS ItemTaxable, Items.HSNCode, Vouchers.Ledger_Id " +
                    "AS LedgerId, Ledgers.Address1 AS LedgerAddress1, Ledgers.Address2 AS LedgerAddress2, Ledgers.ContactNumber1 AS " +
                    "LedgerContact1, Ledgers.ContactNumber2 AS LedgerContact2, Ledgers.EmailId AS LedgerEmail, Ledgers.GSTIN AS " +
                    "LedgerGSTIN, Ledgers_1.Name AS Agent, Items.ItemGroup1, Items.ItemGroup2, Items.ItemGroup3, Items.ItemGroup4, " +
                    "Vouchers.Number AS InvNumber, Items.Id AS ItemId, Items.Name AS ItemName, Items.Variant, Items.VariantValue, " +
                    "VoucherMetas.Quantity, VoucherMetas.Weight, VoucherMetas.Rate, VoucherMetas.Amount AS ItemAmount, " +
                    "Vouchers.FormatedNumber, VoucherMetas.Rebate1Amount, VoucherMetas.Rebate2Amount, VoucherMetas.Rebate3Amount, " +
                    "VoucherMetas.GridAmount " +
                    "FROM(((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN " +
                    "VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN " +
                    "Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.Agent = Ledgers_1.Id " +
                    "WHERE(((Vouchers.Ledger_Id) = @LedgerID) " +
                    "AND((Vouchers.VoucherDate)>= "+FromDate.ToString()+" And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ")) and (VoucherSeries."+ Mode + " = 1) ORDER BY Vouchers.VoucherDate desc;", new { LedgerID = LedgerID ?? "" }, null, true, null, null).ToList();

                // Item, group and count filters run in memory after the query, so the database
                // always returns the full ledger and date range first.
                if (!string.IsNullOrEmpty(ItemId))
                {
                    list = list.Where(o => o.ItemId == ItemId).ToList();
                }
                if (!string.IsNullOrEmpty(VouGroup))
                {
                    // The group match ignores case and surrounding spaces on both sides, so " sale
                    // " matches a group named "Sale".
                    list = list.Where(o => o.VoucherGroupName.ToLower().Trim() == VouGroup.ToLower().Trim()).ToList();
                }
                // Count 0 means no limit. Because the list is ordered newest first, Take keeps the
                // Count most recent lines. For example, Count 5 over 12 rows leaves the 5 latest.
                if (Count != 0)
                {
                    list = (from t in list
                            select t).Take(Count).ToList();
                }
                // Compact JSON with default settings, so null properties of History are written
                // out as null rather than omitted.
                string JsonString = JsonConvert.SerializeObject(list, Newtonsoft.Json.Formatting.None);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");
                
                return response;
            }
        }
        //SalesMan Outstanding
        public HttpResponseMessage SalesManOutstanding([FromUri] string SalesManId, [FromUri] string ItemGroup1, [FromUri] string ItemGroup2, [FromUri] Int32 FromDate, [FromUri] Int32 ToDate, [FromUri] string Department, [FromUri] string Rates, [FromUri] string Party, [FromUri] string Mode = "Business")
        {
            // Without a SalesManId no query runs, and the response is 200 with an empty string as
            // its body.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Mode is mapped the same way as in HistoryDetails, but here it is validated only
                // inside the SalesManId branch.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                string JsonString = "";
                // Each optional clause ends in "and ", so the finished Filter prefixes the fixed
                // date, Mode and group conditions in the WHERE clause. An empty Filter leaves that
                // clause well formed.
                string Filter = "";
                if (!string.IsNullOrEmpty(SalesManId))
                {
                    // Every later filter is added only when a salesman is given, because the whole
                    // query sits inside this branch.
                    Filter = "Vouchers.SalesManId = @SalesManId and ";
                    if(!string.IsNullOrEmpty(ItemGroup1))
                    {
                        Filter = Filter + "ItemGroups.Id = @ItemGroup1 and ";
                    }
                    if(!string.IsNullOrEmpty(ItemGroup2))
                    {
                        Filter = Filter + "ItemGroup2.Id = @ItemGroup2 and ";
                    }
                    if(!string.IsNullOrEmpty(Department))
                    {
                        Filter = Filter + "Items.DepartmentId = @Department and ";
                    }
                    if(!string.IsNullOrEmpty(Party))
                    {
                        Filter = Filter + "Vouchers.Ledger_Id = @Party and ";
                    }
                    if(!string.IsNullOrEmpty(Party))
                    {
                        Filter = Filter + "Vouchers.Ledger_Id = @Party and ";
                    }
                    if(!string.IsNullOrEmpty(Rates))
                    {
                        Filter = Filter + "Ledgers.RateApplicable = @Rates and ";
                    }
                    if (Mode != "A" && Mode != "B" && Mode != "AB")
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest);
                    }

                    // Rows come from vouchers whose group Id is 'MHO1' or 'MHO3'. For 'MHO3' rows,
                    // quantity, weight and taxable amount are multiplied by -1. This lets a
                    // consumer summing the list net the two groups, for example 10 units in 'MHO1'
                    // and 4 in 'MHO3' sum to 6. Only the parameters named in Filter are referenced
                    // by the SQL.
                    List<History> list = db.Query<History>("SELECT VoucherMetas.VoucherId, Vouchers.VoucherDate AS Dated, " +
                    "VoucherGroups.Name AS VoucherGroupName, Vouchers.FormatedNumber, Items.Name AS ItemName, Departments.Name AS " +
                    "Dept_Name, Ledgers.Name AS Ledger, Ledgers.RateApplicable, Items.Variant, Items.VariantValue, " +
                    "IIf(VoucherGroups.Id='MHO3',-1*VoucherMetas.Quantity,VoucherMetas.Quantity) AS Quantity, " +
                    "IIf(VoucherGroups.Id='MHO3',-1*VoucherMetas.Weight,VoucherMetas.Weight) " +
                    "AS Weight, VoucherMetas.Rate, IIf(VoucherGroups.Id='MHO3',-1*VoucherMetas.TaxableAmount,VoucherMetas.TaxableAmount) " +
                    "AS ItemTaxable, ItemGroups.Name AS ItemGroup1,ItemGroup2.Name AS ItemGroup2 FROM((ItemGroups RIGHT JOIN " +
                    "(ItemGroup2 RIGHT JOIN((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN " +
                    "VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) " +
                    "ON ItemGroup2.Id = Items.ItemGroup2) ON ItemGroups.Id = Items.ItemGroup1) LEFT JOIN Departments ON Items.DepartmentId = " +
                    "Departments.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id WHERE " + Filter + 
                    "  (((Vouchers.VoucherDate) >= " + FromDate.ToString()+" And(Vouchers.VoucherDate) <= " + ToDate.ToString() +") AND((VoucherSeries."+Mode+") = 1) " +
                    " AND((VoucherGroups.Id) = 'MHO1' Or(VoucherGroups.Id) = 'MHO3')); ", new { SalesManId, ItemGroup1, ItemGroup2, Department, Party, Rates }, null, true, null, null).ToList();
                    // Indented output that drops null properties, unlike the compact form used by
                    // HistoryDetails.
                    JsonString = JsonConvert.SerializeObject(list, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                }
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
        //OpeningTrial============================================================================================
        public HttpResponseMessage OpeningTrial([FromUri] string Mode = "Business")
        {
            // Builds opening balances from account-book entries that have no voucher, optionally
            // adds opening stock, then appends a balancing row so the listed amounts sum to zero.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The stock valuation method is read first because it decides whether a stock row
                // is computed at all. "Manual" skips it.
                string Stockvaluation = db.ExecuteScalar<string>("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Stock Valuation Method';").ToString();
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Opening entries are AccountsBooks rows with a null VoucherId and the Mode flag
                // set. A ledger without a group is reported under 'UNDEFINED'.
                List<ModReportAccount> list = db.Query<ModReportAccount>("SELECT isnull(LedgerGroups.Name,'UNDEFINED') AS LedgerGroup, Ledgers.Name AS Ledger, AccountsBooks.Ledger_Id AS LedgerId, " +
                    "AccountsBooks.Amount AS Amount  FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON " +
                    "AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id WHERE(((AccountsBooks.VoucherId)Is Null) AND((AccountsBooks."+Mode+") = 1)) ORDER BY LedgerGroups.Name, Ledgers.Name; ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();
                if (Stockvaluation != "Manual")
                {                  
                    // Opening stock equals closing stock on the day before the books' start date.
                    // Utility.ToDate turns the integer start date into a DateTime, one day is
                    // subtracted, and the yyyyMMdd text is parsed back into the integer form used
                    // by voucher dates.
                    Int32 StartDate = Utility.StartDate(db);
                    Int32 EndDate = Int32.Parse(Utility.ToDate(StartDate).AddDays(-1).ToString("yyyyMMdd"));
                    decimal ClosingStock = 0;
                    ClosingStock = Utility.ClosingStock(db, EndDate, Stockvaluation, Mode);
                    // A zero stock value adds no row, so the trial lists a stock line only when
                    // there is a balance to show.
                    if(ClosingStock != 0)
                    {
                        var NewRow = new ModReportAccount
                        {
                            LedgerGroup = "STOCK-IN-HAND",
                            Ledger = "Stock",
                            Amount = ClosingStock
                        };
                        list.Add(NewRow);
                    }                
                }
                // Sorting by ledger name happens before the difference row is added, so that row
                // always ends up last while the stock row sorts in among the ledgers.
                list = list.OrderBy(o=>o.Ledger).ToList();
                decimal TotalClosing = 0;
                // Sum over an empty list is 0 anyway, so the guard only skips the call.
                if (list.Count != 0)
                {
                   TotalClosing = list.Sum(t => t.Amount);                   
                }
                // The balancing row carries the negated total. For example, amounts 500 and -300
                // give a total of 200, and a -200 difference row makes the whole list sum to 0.
                // When the opening entries already balance, no row is added.
                if (TotalClosing != 0)
                {
                    var NewRow = new ModReportAccount
                    {
                        LedgerGroup = "Diff",
                        Ledger = "Difference in Opening Balances",
                        Amount = -1 * TotalClosing
                    };
                    list.Add(NewRow);
                }
                string JsonString = JsonConvert.SerializeObject(list, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
        //DispatchReport==============================================================================================
        public HttpResponseMessage DispatchReport([FromUri] Int32 FromDate, [FromUri] Int32 ToDate)
        {
            // Lists every voucher line with a positive Status in the date range, across all
            // voucher groups, with bill-to and sale-to party names and commission.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // CommissionAmt is the line amount times CommissionPer over 100, for example 1000
                // at 2.5 gives 25. Amount adds the summed taxable, CAmt, SAmt, IAmt, TAmt and
                // TDSAmt values for each group of identical line columns. Sale-to comes from
                // Vouchers.LedgerId2 through a second join on Ledgers.
                List<ModItemTransaction> list = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, VoucherMetas.VoucherId, VoucherSeries.Name as Series, " +
                    "Vouchers.Dated, Vouchers.ReferenceNumber, Ledgers.Name as BillTo, Items.Name as ItemName, Items.Variant, VoucherMetas.Quantity, " +
                    "VoucherMetas.Rate, Vouchers.Number, VoucherGroups.Name as [Group], Vouchers.TransportVehicleNumber, Ledgers_1.Name as SaleTo, " +
                    "VoucherMetas.Amount as TaxableAmount, VoucherMetas.Rebate1, VoucherMetas.Rebate1Amount, VoucherMetas.Rebate2, " +
                    "Vouchers.Narration as Remark, VoucherMetas.CommissionPer, ((VoucherMetas.Amount * VoucherMetas.CommissionPer)/100) as CommissionAmt, " +
                    "(Sum(VoucherMetas.TaxableAmount) + Sum(VoucherMetas.CAmt) + Sum(VoucherMetas.SAmt) + Sum(VoucherMetas.IAmt) + " +
                    "Sum(VoucherMetas.TAmt) + Sum(VoucherMetas.TDSAmt)) as Amount " +
                    " FROM(((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN " +
                    "VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN " +
                    "Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id " +
                    "where Vouchers.VoucherDate >= "+FromDate.ToString()+" and Vouchers.VoucherDate <= "+ToDate.ToString()+" and Vouchers.Status > 0 GROUP BY Vouchers.VoucherDate, " +
                    "VoucherMetas.VoucherId, VoucherSeries.Name, Vouchers.Dated, Vouchers.ReferenceNumber, Ledgers.Name, Items.Name, Items.Variant, VoucherMetas.Quantity, " +
                    "VoucherMetas.Rate, Vouchers.Number, VoucherGroups.Name, Vouchers.TransportVehicleNumber, Ledgers_1.Name, VoucherMetas.Amount, " +
                    "VoucherMetas.Rebate1, VoucherMetas.Rebate1Amount, VoucherMetas.Rebate2, Vouchers.Narration, VoucherMetas.CommissionPer", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();

                // Default serializer settings, so nulls are included and the output is compact.
                string JsonString = JsonConvert.SerializeObject(list);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
        //TcsSaleRegister   
        public HttpResponseMessage TcsSaleRegister([FromUri] Int32 FromDate, [FromUri] Int32 ToDate)
        {
            // Sale-side TCS register covering vouchers with a positive Status in the 'Sale' group
            // within the date range.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // AmountBeforeTcs is taxable plus IAmt, CAmt, SAmt and Sundry2Amount, and is part
                // of the GROUP BY. Lines that agree on all grouped columns collapse into one row
                // with their TAmt summed. A PAN left empty on the ledger comes back as
                // 'UNDEFINED'.
                List<ModItemTransaction> list = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, Vouchers.Status, " +
                    "VoucherMetas.VoucherId, VoucherSeries.Name as Series, Vouchers.FormatedNumber, Ledgers.Name as BillTo,Ledgers.LegalName as BillToLegalName, Ledgers.GSTIN as GSTNum, isnull(Ledgers.PAN,'UNDEFINED') as PAN, " +
                    "Vouchers.Number, VoucherMetas.TPer, VoucherGroups.Name as [Group], (VoucherMetas.TaxableAmount + " +
                    "VoucherMetas.IAmt + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.Sundry2Amount) as " +
                    "AmountBeforeTcs, Sum(VoucherMetas.TAmt) as TAmt FROM(((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = " +
                    "Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id where " +
                    "Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Vouchers.Status > 0 and " +
                    "VoucherGroups.Name = 'Sale' GROUP BY Vouchers.VoucherDate, Vouchers.Status, VoucherMetas.VoucherId, " +
                    "VoucherSeries.Name, Vouchers.FormatedNumber, Ledgers.Name,Ledgers.LegalName, Ledgers.GSTIN, Ledgers.PAN, Vouchers.Number, VoucherMetas.TPer, " +
                    "VoucherGroups.Name,VoucherMetas.TaxableAmount , VoucherMetas.IAmt , VoucherMetas.CAmt , VoucherMetas.SAmt , " +
                    "VoucherMetas.Sundry2Amount", null, null, true, null, null).ToList();
                // Only rows that actually carry TCS are kept, ordered by voucher date and then
                // voucher number. A row whose summed TAmt is 0 or negative drops out.
                list = list.Where(o => o.TAmt > 0).OrderBy(s=>s.Date).ThenBy(o=>o.Number).ToList();

                string JsonString = JsonConvert.SerializeObject(list);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
        //TcsPurRegister   
        public HttpResponseMessage TcsPurRegister([FromUri] Int32 FromDate, [FromUri] Int32 ToDate)
        {
            // Same shape as TcsSaleRegister but restricted to the 'Purchase' voucher group, so any
            // change to columns or grouping should be kept in step with it.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                List<ModItemTransaction> list = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, Vouchers.Status, " +
                    "VoucherMetas.VoucherId, VoucherSeries.Name as Series, Vouchers.FormatedNumber, Ledgers.Name as BillTo,Ledgers.LegalName as BillToLegalName, Ledgers.GSTIN as GSTNum, isnull(Ledgers.PAN,'UNDEFINED') as PAN, " +
                    "Vouchers.Number, VoucherMetas.TPer, VoucherGroups.Name as [Group], (VoucherMetas.TaxableAmount + " +
                    "VoucherMetas.IAmt + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.Sundry2Amount) as " +
                    "AmountBeforeTcs, Sum(VoucherMetas.TAmt) as TAmt FROM(((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = " +
                    "Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id where " +
                    "Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Vouchers.Status > 0 and " +
                    "VoucherGroups.Name = 'Purchase' GROUP BY Vouchers.VoucherDate, Vouchers.Status, VoucherMetas.VoucherId, " +
                    "VoucherSeries.Name, Vouchers.FormatedNumber, Ledgers.Name,Ledgers.LegalName, Ledgers.GSTIN, Ledgers.PAN, Vouchers.Number, VoucherMetas.TPer, " +
                    "VoucherGroups.Name,VoucherMetas.TaxableAmount, VoucherMetas.IAmt, VoucherMetas.CAmt, VoucherMetas.SAmt, " +
                    "VoucherMetas.Sundry2Amount", null, null, true, null, null).ToList();
                // Keeps purchase rows whose summed TAmt is above zero, ordered by voucher date and
                // then number.
                list = list.Where(o => o.TAmt > 0).OrderBy(s=>s.Date).ThenBy(o=>o.Number).ToList();
                string JsonString = JsonConvert.SerializeObject(list);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
        //TdsSaleRegister   
        public HttpResponseMessage TdsSaleRegister([FromUri] Int32 FromDate, [FromUri] Int32 ToDate)
        {
            // Sale-side TDS register. The base amount is the line's TaxableAmount alone, with no
            // tax or sundry amounts added as the TCS registers do.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Rows are grouped on the listed columns including TDSPer and TaxableAmount, and
                // TDSAmt is summed within each group. Lines at different TDS rates therefore stay
                // as separate rows.
                List<ModItemTransaction> list = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, Vouchers.Status, " +
                    "VoucherMetas.VoucherId, VoucherSeries.Name as Series, Vouchers.FormatedNumber, Ledgers.Name as BillTo,Ledgers.LegalName as BillToLegalName, Ledgers.GSTIN as GSTNum, isnull(Ledgers.PAN,'UNDEFINED') as PAN, " +
                    "Vouchers.Number, VoucherMetas.TDSPer, VoucherGroups.Name as [Group], VoucherMetas.TaxableAmount as AmountBeforeTds, " +
                    "Sum(VoucherMetas.TDSAmt) as TDSAmt FROM(((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = " +
                    "Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id where " +
                    "Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Vouchers.Status > 0 and " +
                    "VoucherGroups.Name = 'Sale' GROUP BY Vouchers.VoucherDate, Vouchers.Status, VoucherMetas.VoucherId, " +
                    "VoucherSeries.Name, Vouchers.FormatedNumber, Ledgers.Name,Ledgers.LegalName, Ledgers.GSTIN, Ledgers.PAN, Vouchers.Number, VoucherMetas.TDSPer, " +
                    "VoucherGroups.Name,VoucherMetas.TaxableAmount", null, null, true, null, null).ToList();
                // Rows without a positive TDSAmt are removed, then ordered by voucher date and
                // voucher number.
                list = list.Where(o => o.TDSAmt > 0).OrderBy(s=>s.Date).ThenBy(o=>o.Number).ToList();

                string JsonString = JsonConvert.SerializeObject(list);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
        //TdsPurRegister   
        public HttpResponseMessage TdsPurRegister([FromUri] Int32 FromDate, [FromUri] Int32 ToDate)
        {
            // Mirror of TdsSaleRegister for the 'Purchase' voucher group. It uses the same
            // columns, grouping and in-memory filtering.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                List<ModItemTransaction> list = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, Vouchers.Status, " +
                    "VoucherMetas.VoucherId, VoucherSeries.Name as Series, Vouchers.FormatedNumber, Ledgers.Name as BillTo,Ledgers.LegalName as BillToLegalName, Ledgers.GSTIN as GSTNum, isnull(Ledgers.PAN,'UNDEFINED') as PAN, " +
                    "Vouchers.Number, VoucherMetas.TDSPer, VoucherGroups.Name as [Group], VoucherMetas.TaxableAmount as AmountBeforeTds, " +
                    "Sum(VoucherMetas.TDSAmt) as TDSAmt FROM(((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = " +
                    "Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON " +
                    "VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id where " +
                    "Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Vouchers.Status > 0 and " +
                    "VoucherGroups.Name = 'Purchase' GROUP BY Vouchers.VoucherDate, Vouchers.Status, VoucherMetas.VoucherId, " +
                    "VoucherSeries.Name, Vouchers.FormatedNumber, Ledgers.Name,Ledgers.LegalName, Ledgers.GSTIN, Ledgers.PAN, Vouchers.Number, VoucherMetas.TDSPer, " +
                    "VoucherGroups.Name,VoucherMetas.TaxableAmount", null, null, true, null, null).ToList();
                // Drops purchase rows whose summed TDSAmt is zero or less, then sorts by date and
                // number.
                list = list.Where(o => o.TDSAmt > 0).OrderBy(s=>s.Date).ThenBy(o=>o.Number).ToList();

                string JsonString = JsonConvert.SerializeObject(list);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JsonString, Encoding.UTF8, "application/json");

                return response;
            }
        }
    }
}
