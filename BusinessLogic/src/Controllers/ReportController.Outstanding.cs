/*
 * Serves JSON report endpoints over the accounting tables: a ledger interest statement, cash-sale
 * and cash-customer lookups, outstanding bill-reference reports, and an outward-supply tax
 * summary. Each action opens its own SqlConnection from Utility.GetDbConnectionString(Request),
 * runs one Dapper query, reworks the rows in memory (running balances and interest, Dr/Cr labels,
 * day counts or supply categories) and returns them in a 200 OK response as UTF-8
 * application/json. Most actions first turn a Mode word into a flag column name, A, B or AB, which
 * the query requires to equal 1, and fall back to A on anything else. Actions share no state, so
 * each call stands alone.
 */
using System.Net;
using System.Web.Http;
using Newtonsoft.Json;
using System.Net.Http;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System;
using System.Collections.Generic;
using Dapper;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Builds a day-count interest statement for one ledger. It has one opening row for
        /// everything before FromDate, then rows for entries from FromDate to ToDate. Each row is
        /// charged interest on its running balance for the days until the next row's date, or until
        /// AsonDate for the last row. Days is the divisor for the day basis and Rate is a
        /// percentage, so interest = balance × days / Days × Rate / 100.
        /// </summary>
        public HttpResponseMessage InterestCal(string ID, int FromDate, int ToDate, int AsonDate, decimal Days, decimal Rate,  string Mode)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The replacements run in order, so "Mix" becomes "AB" and "Business" becomes "A".
                // Any result that is not exactly A, B or AB falls back to A below. The value is
                // spliced into the SQL as a column name, which is why only these three pass
                // through.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    Mode = "A";
                }
                // The first half of the union is an aggregate with no GROUP BY. It returns exactly
                // one row even when nothing precedes FromDate; its sum is then NULL and both Debit
                // and Credit come out 0. That row is dated FromDate with SerialNo -1. The second
                // half gives one row per voucher, date and reference within the range, with
                // SerialNo 0. Entries count only if they have no voucher or a voucher with Status
                // above 0. The outer select splits the signed Amount: positive values go to Debit,
                // and negative values, sign flipped, go to Credit.
                string strQry = "SELECT Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration,  iif( Led.Amount>0,Led.Amount,0) as Debit,  iif( Led.Amount<0,-1*Led.Amount,0) as Credit, Led.SerialNo FROM( SELECT    '' as LedgerId,  " + FromDate + " as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, '' as DebitLedgerId, '' as CreditLedgerId, '' as Ledger, sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo   FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE  AccountsBooks.Ledger_Id = @ID AND AccountsBooks.Dated < " + FromDate + " AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1  Union all  SELECT AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId,  IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER (PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, VoucherGroups.Alias AS Type, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, Sum(AccountsBooks.Amount) AS Amount, 0 AS SerialNo  FROM(((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id  GROUP BY AccountsBooks.ReferenceNumber,AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + ", Vouchers.Status, AccountsBooks.Narration  HAVING  AccountsBooks.Ledger_Id = @ID AND(AccountsBooks.Dated >= " + FromDate + "  And AccountsBooks.Dated <= " + ToDate + ")  AND(AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 )  AS Led";

                // Sorts by date, and on equal dates puts the opening row (SerialNo -1) ahead of
                // vouchers. Dr and Cr accumulate across rows, so each RunningBal depends on every
                // earlier row in date order.
                List<ModReportAccount> modAdjustmentList = cn.Query<ModReportAccount>(strQry, new { ID }).OrderBy(s => s.Dated).ThenBy(s => s.SerialNo).ToList();
                decimal Dr = 0;
                decimal Cr = 0;
                // Each row's days are counted up to the next row's date.
                for (int i = 0; i <= modAdjustmentList.Count-1; i++)
                {
                    Dr +=modAdjustmentList[i].Debit;
                    Cr += modAdjustmentList[i].Credit;
                    // A positive RunningBal is a debit balance and a negative one a credit
                    // balance, so credit balances produce negative interest.
                    modAdjustmentList[i].RunningBal = Dr - Cr;
                    decimal BalAmt = 0;
                    BalAmt = modAdjustmentList[i].RunningBal;
                    // Dated is nullable and .Value throws on a null date. The stored int date is
                    // turned into a DateTime by Utility.ToDate.
                    DateTime DateF = Utility.ToDate(modAdjustmentList[i].Dated.Value);
                    DateTime DateT = new DateTime();
                    // The last row has no successor, so its period runs to AsonDate. An AsonDate
                    // earlier than that row's date gives negative days.
                    if (i == modAdjustmentList.Count - 1)
                    {
                        DateT = Utility.ToDate(AsonDate);
                    }
                    else
                    {
                        DateT = Utility.ToDate(modAdjustmentList[i + 1].Dated.Value);
                    }
                    // Rows that share a date get 0 days and no interest. Only the last row of a
                    // date carries the gap to the next date, using a balance that already includes
                    // all that day's postings.
                    decimal InterestDays = Convert.ToDecimal(DateT.Subtract(DateF).TotalDays);
                    modAdjustmentList[i].Days = InterestDays;
                    // Example: balance 10000, 10 days, Days 365, Rate 12 gives 10000 × 10 / 365 ×
                    // 12 / 100 = 32.876… before Round(2). Days of 0 throws DivideByZeroException,
                    // because the arithmetic is decimal.
                    modAdjustmentList[i].Interest = Convert.ToDecimal((BalAmt * InterestDays / Days * Rate / 100).Round(2));
                }
               
                // Sends only the statement columns. NullValueHandling.Ignore drops any property
                // whose value is null instead of writing it as null.
                string responseText = JsonConvert.SerializeObject(modAdjustmentList.Select(o => new
                {
                    o.Dated,
                    o.FormatedNumber,
                    o.Debit,
                    o.Credit,
                    o.RunningBal,
                    o.Days,
                    o.Interest,
                    o.VoucherId
                }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore});

                // StringContent replaces the default body so the JSON goes out with an explicit
                // UTF-8 application/json content type.
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Lists the item lines (item name, quantity, rate, customer name) of vouchers whose cash
        /// mobile equals MobileNumber.
        /// </summary>
        public HttpResponseMessage CashSaleByMobile(string MobileNumber, string Mode = "Business")
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                List<ModCashSale> modAdjustmentList = new List<ModCashSale>();
                // A null or empty MobileNumber skips the query, and the response is an empty JSON
                // array.
                if (!string.IsNullOrEmpty(MobileNumber))
                {
                    // The GROUP BY covers every selected column, so identical lines within one
                    // voucher collapse into a single row.
                    modAdjustmentList = cn.Query<ModCashSale>("SELECT Vouchers.VoucherDate, Vouchers.FormatedNumber, Items.Name AS ItemName, VoucherMetas.Quantity, VoucherMetas.Rate, VoucherMetas.VoucherId, Vouchers.CashCustomerName as CustomerName FROM(VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id WHERE(((Vouchers.CashMobile) = @MobileNumber)) GROUP BY Vouchers.VoucherDate, Vouchers.FormatedNumber, Items.Name, VoucherMetas.Quantity, VoucherMetas.Rate, VoucherMetas.VoucherId, Vouchers.CashCustomerName;", new { MobileNumber }).ToList();
                }

                string responseText = JsonConvert.SerializeObject(modAdjustmentList, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Returns the distinct cash customer name and mobile pairs on vouchers dated FromDate to
        /// ToDate whose voucher series has the Mode flag set.
        /// </summary>
        public HttpResponseMessage CashCustomerDetail(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    Mode = "A";
                }
                List<ModCashSale> modAdjustmentList = new List<ModCashSale>();
                // A pair is kept when either field is non-null and either is non-empty. Grouping
                // also on VoucherSeries.A means that, for Mode B or AB, the same pair can appear
                // twice when its vouchers come from series with different A values.
                modAdjustmentList = cn.Query<ModCashSale>("SELECT Vouchers.CashCustomerName AS CustomerName, Vouchers.CashMobile FROM Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id WHERE(Vouchers.CashCustomerName Is Not Null or Vouchers.CashMobile Is Not Null) and(Vouchers.CashCustomerName <> '' or Vouchers.CashMobile <> '') and (((Vouchers.VoucherDate) >= " + FromDate + " And(Vouchers.VoucherDate) <= " + ToDate + ")) and((VoucherSeries." + Mode + ") = 1) GROUP BY Vouchers.CashCustomerName, Vouchers.CashMobile, VoucherSeries.A", IsolationLevel.ReadUncommitted).ToList();

                string responseText = JsonConvert.SerializeObject(modAdjustmentList, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Returns the cash-customer address and contact fields from every voucher whose CashMobile
        /// equals MobileNo. There is one entry per voucher, so a repeat customer appears once per
        /// sale.
        /// </summary>
        public HttpResponseMessage CustomerDetailByPhone(string MobileNo)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Query<object> yields Dapper's dynamic rows, which serialize as objects keyed by
                // the column aliases such as CustomerName and CustomerMobile.
                List<object> modAdjustmentList = cn.Query<object>("SELECT Vouchers.CashPincode as CustomerPincode, Vouchers.CashState as CustomerState, Vouchers.CashCustomerName as CustomerName, Vouchers.CashAddress1 as CustomerAdd1, Vouchers.CashAddress2 as CustomerAdd2, Vouchers.CashMobile as CustomerMobile,Vouchers.CashAdhaarNo as CustomerAdhaarNo,  Vouchers.CashCity as CustomerCity, Vouchers.CashPartyId as CustomerId FROM Vouchers where Vouchers.CashMobile = @MobileNo;", new { MobileNo }).ToList();

                // Unlike the cash-sale actions, this uses default settings, so output is not
                // indented and null fields are written out.
                string responseText = JsonConvert.SerializeObject(modAdjustmentList);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Lists every adjustment entry behind one bill reference (ReffNo) of a ledger, with
        /// voucher date, series and group names, optionally narrowed to one Remark.
        /// </summary>
        public HttpResponseMessage DetailOutstanding(string LedgerId, string remark, string ReffNo, string Mode)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Here "Merge", not "Mix", maps to AB. A Mode of "Mix" stays "Mix" and so falls
                // back to A.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    Mode = "A";
                }
                // The remark clause is added only when remark is non-empty. remark is bound as a
                // parameter either way but only matters when the clause is present.
                string wRemark = "";
                if(!string.IsNullOrEmpty(remark))
                {
                    wRemark = " AND ((Adjustments.Remark)=@remark)";
                }

                List<ModAdjustment> modAdjList = cn.Query<ModAdjustment>("SELECT Vouchers.VoucherDate,VoucherSeries.Name as VouSeries, VoucherGroups.Name AS VouGroup, Vouchers.FormatedNumber,  Adjustments.Voucher_Id, Adjustments.Amount,Adjustments.DueDate  FROM(((Adjustments LEFT JOIN Ledgers ON Adjustments.LedgerId = Ledgers.Id) LEFT JOIN Vouchers ON Adjustments.Voucher_Id = Vouchers.Id)  LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id  WHERE(((Adjustments.LedgerId) = @LedgerId) AND((Adjustments.ReffNo) = @ReffNo) AND((Adjustments." + Mode + ") = 1) "+wRemark+"); ", new { LedgerId, ReffNo, remark }).ToList();
                foreach (var item in modAdjList)
                {
                     
                        // Amount keeps its sign here, and zero is labelled Cr.
                        if (item.Amount > 0)
                        {
                            item.DrCr = "Dr";
                        }
                        else
                        {
                            item.DrCr = "Cr";
                        }
                     
                }

                string responseText = JsonConvert.SerializeObject(modAdjList);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Lists open bill references across all ledgers with MaintainBalanceAdjustment set. Each
        /// row is one ledger, ReffNo and Remark, carrying group name, city and contact numbers, and
        /// counts only entries dated up to ToDate.
        /// </summary>
        public HttpResponseMessage GroupOutstanding(int FromDate, int ToDate, string Mode)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    Mode = "A";
                }
                // Opening sums only rows with IsNew=1, Pending is the net of all rows, and Dated
                // and DueDate are the earliest per reference. HAVING drops references whose
                // entries net to zero.
                List<ModAdjustment> modAdjList = cn.Query<ModAdjustment>("SELECT Ledgers.GroupId, LedgerGroups.Name AS GroupName,  sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening , Adjustments.LedgerId, Ledgers.Name AS LedgerName, Adjustments.ReffNo,Adjustments.Remark,  Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate, Sum(Adjustments.Amount) AS Pending, Cities.Name as City, Ledgers.ContactNumber1 as WhatsAppNo,Ledgers.ContactNumber2 as MobileNo FROM Adjustments LEFT JOIN Ledgers ON Adjustments.LedgerId = Ledgers.Id LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id  LEFT JOIN Cities ON Cities.Id = Ledgers.City_Id WHERE Adjustments.Dated <= " + ToDate + " AND Adjustments." + Mode + " = 1 and Ledgers.MaintainBalanceAdjustment = 1 GROUP BY Ledgers.GroupId, LedgerGroups.Name, Adjustments.LedgerId, Ledgers.Name, Adjustments.ReffNo,Adjustments.Remark, Cities.Name,Ledgers.ContactNumber1,Ledgers.ContactNumber2 HAVING(((Sum(Adjustments.Amount)) <> 0)); ", IsolationLevel.ReadUncommitted).ToList();
                foreach (var item in modAdjList)
                {


                    // Pending keeps its sign, and a Pending of zero or below is labelled Cr.
                    if (item.Pending > 0)
                    {
                        item.DrCr = "Dr";
                    }
                    else
                    {
                        item.DrCr = "Cr";
                    }

                    // Opening loses its sign and the direction moves into OpnDrCr. An Opening of 0
                    // shows as Cr with 0.
                    if (item.Opening > 0)
                    {
                        item.OpnDrCr = "Dr";
                        item.Opening = Math.Abs(item.Opening);
                    }
                    else
                    {
                        item.OpnDrCr = "Cr";
                        item.Opening = Math.Abs(item.Opening);
                    }
                    // Age in days from the earliest due date to the server's current date,
                    // positive when overdue and negative when not yet due. For example, a
                    // reference due yesterday gives 1.
                    item.Days = (DateTime.Now.Date - Utility.ToDate(item.DueDate)).TotalDays;
                }
                
                string responseText = JsonConvert.SerializeObject(modAdjList);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Gives the same per-reference summary as GroupOutstanding for a single ledger. It has no
        /// group, city or contact columns, no MaintainBalanceAdjustment filter, and is ordered by
        /// each reference's earliest entry date.
        /// </summary>
        public HttpResponseMessage Outstanding(string Id, int FromDate, int ToDate, string Mode, string OnlyPending)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    Mode = "A";
                }
                List<ModAdjustment> modAdjList = new List<ModAdjustment>();
                // Only the exact string "Y" limits the list to unsettled references. Anything
                // else, including "y" or null, also returns settled references with Pending 0. The
                // two queries differ only in the HAVING clause.
                if (OnlyPending == "Y")
                {
                    modAdjList = cn.Query<ModAdjustment>("SELECT Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate,  Sum(Adjustments.Amount) AS Pending , sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening FROM Adjustments  WHERE Adjustments.LedgerId = @Id AND Adjustments.Dated <= " + ToDate + " and Adjustments." + Mode + "=1 GROUP BY Adjustments.LedgerId, Adjustments.ReffNo, Adjustments.Remark  HAVING(((Sum(Adjustments.Amount)) <> 0)) ORDER BY Min(Adjustments.Dated); ", new { Id }).ToList();

                }
                else
                {
                    modAdjList = cn.Query<ModAdjustment>("SELECT Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate,  Sum(Adjustments.Amount) AS Pending , sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening FROM Adjustments  WHERE Adjustments.LedgerId = @Id AND Adjustments.Dated <= " + ToDate + " and Adjustments." + Mode + "=1 GROUP BY Adjustments.LedgerId, Adjustments.ReffNo, Adjustments.Remark  ORDER BY Min(Adjustments.Dated); ", new { Id }).ToList();
                }
                foreach(var item in modAdjList)
                {
                 
                        // Same labelling as GroupOutstanding: a Pending of zero or below is Cr.
                        if (item.Pending > 0)
                        {
                            item.DrCr = "Dr";
                        }
                        else
                        {
                            item.DrCr = "Cr";
                        }
                    
                    // Opening is stored as a magnitude, with OpnDrCr carrying its direction.
                    if (item.Opening >0)
                    {
                        item.OpnDrCr = "Dr";
                        item.Opening=  Math.Abs(item.Opening);
                    }
                    else
                    {
                        item.OpnDrCr = "Cr";
                        item.Opening = Math.Abs(item.Opening);
                    }
                    // Days counts from the earliest due date to today, negative for references not
                    // yet due.
                    item.Days = (DateTime.Now.Date - Utility.ToDate(item.DueDate)).TotalDays;
                }
                string responseText = JsonConvert.SerializeObject(modAdjList);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Works like Outstanding but keeps only entries whose Remark equals CrissCrossLedger.
        /// Since Remark is also a grouping column, every returned row carries that same remark.
        /// </summary>
        public HttpResponseMessage CrissCrossOutstanding(string Id, string CrissCrossLedger, int FromDate, int ToDate, string Mode, string OnlyPending)
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Merge", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    Mode = "A";
                }
                List<ModAdjustment> modAdjList = new List<ModAdjustment>();
                // As in Outstanding, only "Y" drops references that net to zero, and the two
                // queries differ only in HAVING.
                if (OnlyPending == "Y")
                {
                    modAdjList = cn.Query<ModAdjustment>("SELECT Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate,  Sum(Adjustments.Amount) AS Pending , sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening FROM Adjustments  WHERE Adjustments.LedgerId = @Id and Remark = @CrissCrossLedger AND Adjustments.Dated <= " + ToDate + " and Adjustments." + Mode + "=1 GROUP BY Adjustments.LedgerId, Adjustments.ReffNo, Adjustments.Remark  HAVING(((Sum(Adjustments.Amount)) <> 0)) ORDER BY Min(Adjustments.Dated); ", new { Id, CrissCrossLedger }).ToList();

                }
                else
                {
                    modAdjList = cn.Query<ModAdjustment>("SELECT Adjustments.LedgerId, Adjustments.Remark, Adjustments.ReffNo, Min(Adjustments.Dated) AS Dated, Min(Adjustments.DueDate) AS DueDate,  Sum(Adjustments.Amount) AS Pending , sum(iif(Adjustments.IsNew=1,Adjustments.Amount,0)) as Opening FROM Adjustments  WHERE Adjustments.LedgerId = @Id and Remark = @CrissCrossLedger AND Adjustments.Dated <= " + ToDate + " and Adjustments." + Mode + "=1 GROUP BY Adjustments.LedgerId, Adjustments.ReffNo, Adjustments.Remark  ORDER BY Min(Adjustments.Dated); ", new { Id, CrissCrossLedger }).ToList();
                }
                foreach (var item in modAdjList)
                {

                    // A Pending of zero or below is labelled Cr.
                    if (item.Pending > 0)
                    {
                        item.DrCr = "Dr";
                    }
                    else
                    {
                        item.DrCr = "Cr";
                    }

                    // Opening becomes a magnitude, and a zero opening is labelled Cr.
                    if (item.Opening > 0)
                    {
                        item.OpnDrCr = "Dr";
                        item.Opening = Math.Abs(item.Opening);
                    }
                    else
                    {
                        item.OpnDrCr = "Cr";
                        item.Opening = Math.Abs(item.Opening);
                    }
                    // Day count against today's date, as in the other outstanding reports.
                    item.Days = (DateTime.Now.Date - Utility.ToDate(item.DueDate)).TotalDays;
                }
                string responseText = JsonConvert.SerializeObject(modAdjList);

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Summarises outward supplies for vouchers dated FromDate to ToDate with Status above 0.
        /// Rows are split by ledger registration status, voucher group, sale ledger, goods or
        /// services, and tax slab. Only Sale, GST Outward and Credit Note groups from series with A
        /// set are kept.
        /// </summary>
        public HttpResponseMessage OutwardSupply(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                List<ModTransaction> modAdjustmentList = new List<ModTransaction>();
                modAdjustmentList = cn.Query<ModTransaction>("SELECT Ledgers.RegStatus AS LedgerRegstatus, VoucherGroups.Name AS VoucherGroupName, IIf(TaxCategories.IsService=1,'Services','Goods') AS Itemtype, IIf(VoucherMetas.CPer+VoucherMetas.SPer>VoucherMetas.IPer,VoucherMetas.CPer+VoucherMetas.SPer,VoucherMetas.IPer) AS Taxslab, Ledgers_1.Name AS PurSaleLedger, LedgerGroups.Nature AS Nature, IIf(VoucherGroups.Name='Sale' Or VoucherGroups.Name='GST Outward',Sum(VoucherMetas.TaxableAmount),-1*Sum(VoucherMetas.TaxableAmount)) AS Taxable, IIf(VoucherGroups.Name='Sale' Or VoucherGroups.Name='GST Outward',Sum(VoucherMetas.CAmt),-1*Sum(VoucherMetas.CAmt)) AS CAmount, IIf(VoucherGroups.Name='Sale' Or VoucherGroups.Name='GST Outward',Sum(VoucherMetas.SAmt),-1*Sum(VoucherMetas.SAmt)) AS SAmount, IIf(VoucherGroups.Name='Sale' Or VoucherGroups.Name='GST Outward',Sum(VoucherMetas.IAmt),-1*Sum(VoucherMetas.IAmt)) AS IAmount  FROM(((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN(((VoucherMetas LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id) LEFT JOIN Ledgers AS Ledgers_1 ON VoucherMetas.Ledger_Id = Ledgers_1.Id) LEFT JOIN LedgerGroups ON Ledgers_1.GroupId = LedgerGroups.Id) ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.VoucherDate) >= " + FromDate + " And(Vouchers.VoucherDate) <= " + ToDate + ") AND((Vouchers.Status) > 0)) GROUP BY Ledgers.RegStatus, VoucherGroups.Name, Ledgers_1.Name, LedgerGroups.Nature, TaxCategories.IsService, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer, VoucherSeries.A HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'GST Outward') AND((VoucherSeries.A) = 1)) ", new { Mode = "" }).ToList();

                foreach(var item in modAdjustmentList)
                {
                    // A zero slab marks the row Exempted whatever the ledger's registration.
                    // Otherwise an "Unregistered" ledger is B2C, and every other status, including
                    // null, is B2B.
                    if(item.taxslab==0)
                    {
                         
                            item.LedgerRegstatus = "Exempted";
                      
                    }
                    else
                    {

                        if (item.LedgerRegstatus == "Unregistered")
                        {
                            item.LedgerRegstatus = "B2C";
                        }
                        else
                        {
                            item.LedgerRegstatus = "B2B";
                        }
                    }
                }
                // Descending string order puts Exempted before B2C before B2B, and within each
                // category Sale before GST Outward before Credit Note.
                modAdjustmentList = modAdjustmentList.OrderByDescending(s => s.LedgerRegstatus).ThenByDescending(s => s.VoucherGroupName).ToList();
               
                // Only these summary columns are sent, and properties with null values are
                // omitted.
                string responseText = JsonConvert.SerializeObject(modAdjustmentList.Select(o => new
                {
                    o.LedgerRegstatus,
                    o.VoucherGroupName,
                    o.PurSaleLedger,
                    o.taxslab,
                    o.Taxable,
                    o.CAmount,
                    o.SAmount,
                    o.IAmount
                }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(responseText, System.Text.Encoding.UTF8, "application/json");
                return response;
            }
        }
    }
}
