/*
 * Web API report actions that each open a SQL Server connection from the request's connection
 * string, query it with Dapper, and return the rows as a UTF-8 JSON body with status 200.
 * LedgerGroup runs one query per ledger of a group; the others run a single query. Optional
 * filters are joined into the WHERE text, with their values passed as named parameters, while date
 * bounds are written into the SQL as integers and compared inclusively at both ends. Mode arrives
 * as Business, Personal or Mix and becomes A, B or AB: LedgerGroup uses it as a column name, and
 * KantaReport uses it as an in-memory filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Dapper;
using System.Data.SqlClient;
using BusinessLogic.Models;
using Newtonsoft.Json;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        public HttpResponseMessage MutualSale(string LedgerId, string LedgerId2, string Series, Int32 FromDate, Int32 ToDate)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string strWhere = "";
                if (!(string.IsNullOrEmpty(LedgerId)))
                {
                    strWhere = strWhere + "" + "Vouchers.Ledger_Id = @LedgerId";
                }
                if (!(string.IsNullOrEmpty(LedgerId2)))
                {
                    // The joining and is added only when an earlier condition exists, so the
                    // filter text never starts with and.
                    if (!string.IsNullOrEmpty(strWhere))
                    {
                        strWhere = strWhere + " and ";
                    }

                    strWhere = strWhere + "Vouchers.LedgerId2 = @LedgerId2";
                }
                if (!(string.IsNullOrEmpty(Series)))
                {
                    if (!string.IsNullOrEmpty(strWhere))
                    {
                        strWhere = strWhere + " and ";
                    }

                    strWhere = strWhere + "Vouchers.VoucherSeriesId = @Series";
                }
                // With no filter at all, the query is skipped and the list stays empty, so the
                // body is an empty JSON array rather than every voucher in the date range.
                List<SupplyRegister> drcrs = new List<SupplyRegister>();
                if (!string.IsNullOrEmpty(strWhere))
                {
                    // Four aliased joins to Ledgers resolve the agent, transporter, credit
                    // (Ledger_Id) and debit (LedgerId2) names. LEFT JOINs keep vouchers whose ids
                    // have no match, with null names. Parameters for absent conditions are still
                    // passed but go unused.
                    drcrs = db.Query<SupplyRegister>(@"SELECT Vouchers.VoucherDate,VoucherSeries.Alias as [Series], Vouchers.ReferenceNumber, Vouchers.Amount, Vouchers.Other1 AS [GRNO], Ledgers.Name AS Agent, Ledgers_1.Name AS Transport, Vouchers.Id, Ledgers_2.Name AS [CreditLedger], Ledgers_3.Name AS [DebitLedger]" +
                    "FROM Vouchers LEFT JOIN Ledgers ON Vouchers.Agent = Ledgers.Id LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.TransporterId = Ledgers_1.Id " +
                    " LEFT JOIN Ledgers AS Ledgers_2 ON Vouchers.Ledger_Id = Ledgers_2.Id LEFT JOIN Ledgers AS Ledgers_3 " +
                    "ON Vouchers.LedgerId2 = Ledgers_3.Id  LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id" +
                    " WHERE Vouchers.VoucherDate >= " + FromDate + " and Vouchers.VoucherDate <= " + ToDate + @"AND "+ strWhere +" order by Vouchers.VoucherDate;", new { LedgerId, LedgerId2, Series }).ToList();
                }

                
                // NullValueHandling.Ignore omits null properties, so a row with no agent or
                // transporter simply lacks those keys.
                string json = JsonConvert.SerializeObject(drcrs, Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                // StringContent sends the already serialized JSON as is, with an application/json
                // UTF-8 content type.
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");

                return response;
            }
        }

        public HttpResponseMessage Register(string LedgerId, string LedgerId2, String Mill, Int32 FromDate, Int32 ToDate)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                String strWhere = "1=1 and ";
                if (!String.IsNullOrEmpty(LedgerId))
                {
                    strWhere = strWhere + "Vouchers.Ledger_Id = @LedgerId and";
                }
                if (!String.IsNullOrEmpty(LedgerId2))
                {
                    strWhere = strWhere + " Vouchers.LedgerId2 = @LedgerId2 and";
                }
                if (!String.IsNullOrEmpty(Mill))
                {
                    strWhere = strWhere + " Vouchers.Agent = @Mill and ";
                }

                // The generic Other columns and Irn are read under trade aliases. isnull turns
                // missing values into 0, and SaleQty also maps an empty string to 0. Only vouchers
                // with Status above 0 are listed, in voucher number order.
                List<SugarDifferenceRegister> cr = db.Query<SugarDifferenceRegister>(@"SELECT Vouchers.Id,Vouchers.FormatedNumber as EntryNo, Vouchers.VoucherDate, Ledgers.Name AS PurLedger, Ledgers_1.Name AS SaleLedger, Ledgers_2.Name AS Mill, isnull(Vouchers.Other1,0) AS PurQty, isnull(Vouchers.Other10,0) AS PurRate,Vouchers.Other2 AS MillGrade,  iif(Vouchers.Other3 = '',0,isnull(Vouchers.Other3,0)) AS SaleQty, isnull(Vouchers.Other4,0) AS SaleRate, isnull(Vouchers.Other5,0) AS DoRate, isnull(Vouchers.Other7,0) AS PurCommQtl, isnull(Vouchers.Other8,0) AS PurCommPer, isnull(Vouchers.Irn,0) AS SaleCommQtl, isnull(Vouchers.Other9,0) AS SaleCommPer, Vouchers.TransportDocNumber AS DONumber, Vouchers.Narration as Remark  " +
                                @"FROM Vouchers LEFT OUTER JOIN
                         Ledgers AS Ledgers_2 ON Vouchers.Agent = Ledgers_2.Id LEFT OUTER JOIN
                         Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id LEFT OUTER JOIN
                         Ledgers ON Vouchers.Ledger_Id = Ledgers.Id where " + strWhere + @" Vouchers.VoucherDate >= " + FromDate + " and Vouchers.VoucherDate <= " + ToDate + @" and Vouchers.Status > 0 order by Vouchers.Number;", new { LedgerId, LedgerId2, Mill }).ToList();

                string json = JsonConvert.SerializeObject(cr, Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");

                return response;
            }
        }

        /// <summary>
        /// Reports the open quantity per DO number, DO rate and purchase rate for one Ledger_Id
        /// (LedgerId) and one Agent (LedgerId2), with no date or status filter. Each group's Qty is
        /// the sum of Other1 minus Other3. For example, vouchers with 100/0 and 0/60 in one group
        /// give Qty 40, and groups that net to 0 are dropped by HAVING. Both columns are cast to
        /// int, so they must hold integer text or null for the query to succeed.
        /// </summary>
        public HttpResponseMessage SugarDifferenceBalance(string LedgerId, string LedgerId2)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                List<SugarDifference> cr = db.Query<SugarDifference>(@"SELECT Vouchers.TransportDocNumber as DONumber, Vouchers.Other5 as DORate,Vouchers.Other10 as PurchaseRate, Sum(Cast([Vouchers].[Other1] as int)-Cast([Vouchers].[Other3] as int)) AS Qty
FROM Vouchers GROUP BY Vouchers.TransportDocNumber, Vouchers.Other5,Vouchers.Other10, Vouchers.Ledger_Id, Vouchers.Agent
HAVING(((Sum(cast([Vouchers].[Other1] as int)-cast([Vouchers].[Other3] as int)))<>0) AND ((Vouchers.Ledger_Id)=@LedgerId) AND ((Vouchers.Agent)=@LedgerId2));", new { LedgerId, LedgerId2 }).ToList();

                string json = JsonConvert.SerializeObject(cr, Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");

                return response;
            }
        }

        /// <summary>
        /// Builds an account statement for every ledger whose GroupId is ID and concatenates them.
        /// All ledger ids and names are loaded once first, so ids in the results are turned into
        /// names in memory rather than by a query per row.
        /// </summary>
        public HttpResponseMessage LedgerGroup(string ID, Int32 FromDate, Int32 ToDate, String Mode)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var Ledgers = db.Query<Ledger>(@"Select Id,Name from Ledgers").ToList();

                // Business, Personal and Mix become A, B and AB, which name an AccountsBooks flag
                // column tested for 1. Any other value is refused with 400 before the per-ledger
                // queries run.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // The opening row has SerialNo -1 and Dated = FromDate, so after the sort it comes
                // before same-day vouchers (SerialNo 0). Its Amount is the sum of all postings
                // before FromDate; with no such postings SUM gives null and the row still appears.
                // The report runs once for each ledger of the group ID, one after another.
                List<ModReportAccount> cr = new List<ModReportAccount>();
                // Each ledger id is bound to the parameter named ID, so inside the statement @ID
                // means the current ledger, not the group id passed to the action.
                foreach (var LedgerId in db.Query<string>("Select Id from Ledgers where GroupId=@ID", new { ID }).ToList())
                {
                    // The second branch groups postings per voucher and date. Ledger is the
                    // voucher's credit ledger id when the summed amount is positive and its debit
                    // ledger id otherwise, and ReferenceNumber is the highest reference among the
                    // voucher's grouped rows. Both branches count only postings with no voucher or
                    // with a voucher whose Status is above 0.
                    List<ModReportAccount> led = db.Query<ModReportAccount>(@"SELECT  Led.LedgerName,Led.VoucherId, Led.LedgerId, Led.dated, Led.FormatedNumber, Led.Narration, Led.Type, Led.Amount, Led.Ledger, Led.SerialNo, 
                  Led.ReferenceNumber
FROM      (SELECT     
        '' as LedgerId, " + FromDate + @" as dated, 'Opening Balance' as FormatedNumber, '' as VoucherId, '' as Narration, '' as ReferenceNumber, '' as Type, 
                         '' as DebitLedgerId, '' as CreditLedgerId, '' as Ledger, 
                          sum(AccountsBooks.Amount) AS Amount, -1 as SerialNo,'' As LedgerName
                FROM              (AccountsBooks LEFT JOIN
       Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN
       Vouchers ON AccountsBooks.VoucherId = Vouchers.Id
			 
WHERE   AccountsBooks.Ledger_Id = @ID AND AccountsBooks.Dated < " + FromDate + @" AND (AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + @" = 1 Union all SELECT   
                          AccountsBooks.Ledger_Id AS LedgerId, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, 
                          IIf(AccountsBooks.Narration Is Null, '', AccountsBooks.Narration) AS Narration, FIRST_VALUE(AccountsBooks.ReferenceNumber) OVER (PARTITION BY AccountsBooks.VoucherId ORDER BY AccountsBooks.ReferenceNumber DESC) as ReferenceNumber, VoucherGroups.Alias AS Type, Vouchers.DebitLedgerId,
                           Vouchers.CreditLedgerId, IIf(Sum(AccountsBooks.Amount) > 0, Vouchers.CreditLedgerId, Vouchers.DebitLedgerId) AS Ledger, 
                          Sum(AccountsBooks.Amount) AS Amount, 0 AS SerialNo, Ledgers.Name as LedgerName
                FROM    (((AccountsBooks LEFT JOIN
                          Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN
                          Vouchers ON AccountsBooks.VoucherId = Vouchers.Id) LEFT JOIN
                          VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN
                          VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id
GROUP By  AccountsBooks.ReferenceNumber,Ledgers.Name , AccountsBooks.Ledger_Id, AccountsBooks.Dated, Vouchers.FormatedNumber, AccountsBooks.VoucherId, VoucherGroups.Alias, 
                         Vouchers.DebitLedgerId, Vouchers.CreditLedgerId, AccountsBooks.Ledger_Id, AccountsBooks." + Mode + @", Vouchers.Status, 
                         AccountsBooks.Narration
HAVING  AccountsBooks.Ledger_Id = @ID AND (AccountsBooks.Dated >= " + FromDate + @"  And AccountsBooks.Dated <= " + ToDate + " ) " + @" AND (AccountsBooks.VoucherId Is Null or Vouchers.Status > 0) AND AccountsBooks." + Mode + " = 1 )" +
@" AS Led", new { ID = LedgerId }).ToList();

                    foreach (var drcr in led)
                    {
                        // Ledger holds the counter-ledger id from the query and is replaced by
                        // that ledger's name. The opening row's empty value stays empty.
                        if (!String.IsNullOrEmpty(drcr.Ledger))
                        {
                            drcr.Ledger = Ledgers.Where(o => o.Id == drcr.Ledger).FirstOrDefault().Name;
                        }
                        else
                        {
                            drcr.Ledger = "";
                        }
                        // Every row, including the opening row whose LedgerId is empty, takes the name
                        // of its ledger.
                        drcr.LedgerName = Ledgers.Where(o => o.Id == LedgerId).FirstOrDefault().Name;
                    }

                    // Each ledger's rows are ordered by date, then SerialNo, so the opening balance
                    // (-1) leads its day.
                    cr.AddRange(led.OrderBy(s => s.Dated).ThenBy(s => s.SerialNo));
                }

                // The anonymous projection keeps only nine fields and drops LedgerId, SerialNo and
                // the debit and credit ids from the output.
                string json = JsonConvert.SerializeObject(cr.Select(o => new { o.LedgerName, o.VoucherId, o.Dated, o.Type, o.FormatedNumber, o.Ledger, o.Narration, o.ReferenceNumber, o.Amount }), Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");

                return response;
            }
        }

        /// <summary>
        /// Lists Kantas rows dated in the range, with item and party names, then filters them by
        /// Mode in memory. Unlike LedgerGroup, an unrecognised Mode is not rejected; it simply
        /// applies no filter.
        /// </summary>
        public HttpResponseMessage KantaReport(Int32 FromDate, Int32 ToDate, String Mode)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                List<ModKantaReport> cr = db.Query<ModKantaReport>(@"SELECT Kantas.Id, Kantas.ItemId, Items.Name AS Item, Kantas.DeductionWeight, Kantas.Freight, Kantas.GRNumber AS GRNo, Kantas.FormatedNumber AS INV, Kantas.NetWeight, Ledgers.Name AS Party, Kantas.PartyWeight, Kantas.ReceiptWeight, Kantas.Rate, Kantas.Number AS Slip, Kantas.VehicleNo, Kantas.GrossScale FROM(Kantas LEFT JOIN Items ON Kantas.ItemId = Items.Id) LEFT JOIN Ledgers ON Kantas.Ledger_Id = Ledgers.Id WHERE(((Kantas.Date) >= " + FromDate + " And(Kantas.Date) <= " + ToDate + "));").ToList();

                // A drops rows whose GrossScale is "3", and B keeps only those rows. AB, or any
                // other value, keeps every row.
                if (Mode == "A")
                {
                    cr = cr.Where(o => o.GrossScale != "3").ToList();
                }
                else if (Mode == "B")
                {
                    cr = cr.Where(o => o.GrossScale == "3").ToList();
                }

                // Default settings are used here, so the output is compact and null properties are
                // written as null, unlike the other actions.
                string json = JsonConvert.SerializeObject(cr);

                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");

                return response;
            }
        }

        /// <summary>
        /// Mode defaults to Business when the caller omits it.
        /// </summary>
        public HttpResponseMessage MelvaVio(Int32 FromDate, Int32 ToDate, String Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                // Sums StocksBooks quantity and weight per voucher, ledger, item group and
                // vehicle. Status, VoucherDate and StocksBooks.A are in GROUP BY so that HAVING
                // can test them, which also splits a voucher's lines by their A value. Only Sale,
                // Purchase, Debit Note and Credit Note groups with Status above 0, a date in range
                // and A above 0 are kept. The descending group-name order puts Sale first and
                // Credit Note last, then sorts by ledger name.
                List<ModMelvaVio> cr = db.Query<ModMelvaVio>(@"SELECT isnull(VoucherGroups.Name,'UNDEFINED') AS VoucherGroupName, isnull(ItemGroups.Name,'UNDEFINED') AS ItemGroup, Ledgers.Name AS Ledgers, Vouchers.FormatedNumber, Vouchers.TransportVehicleNumber AS VehicleNumber, Sum(StocksBooks.Quantity) AS Quantity, Sum(StocksBooks.Weight) AS Weight FROM(((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id GROUP BY VoucherGroups.Name, ItemGroups.Name, Ledgers.Name, Vouchers.FormatedNumber, Vouchers.TransportVehicleNumber, Vouchers.Status, Vouchers.VoucherDate, StocksBooks.A HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Purchase' Or(VoucherGroups.Name) = 'Debit Note' Or(VoucherGroups.Name) = 'Credit Note') AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >=  " + FromDate + " And(Vouchers.VoucherDate) <= " + ToDate + @") AND((StocksBooks.A) > 0)) ORDER BY VoucherGroups.Name DESC, Ledgers.Name;").ToList();

                // Ignoring nulls drops keys such as Ledgers when a voucher has no matching ledger.
                string json = JsonConvert.SerializeObject(cr, Formatting.Indented, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");

                return response;
            }
        }
    }
}
