/*
 * Report endpoints that each open a SQL Server connection from the request's connection string,
 * run at most one Dapper query over vouchers and related ledger, item, series, order and footer
 * tables, and return the rows as a JSON string in a 200 response. Integer date bounds are spliced
 * into the SQL text, and both ends are inclusive. The receipt and TDS reports filter entirely in
 * SQL. The purchase and sale filters fetch every grouped line in the date range, then narrow and
 * sort it in memory. The methods share no state, so each call stands alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Web.Http;
using Dapper;
using BusinessLogic;
using System.Data;
using System.Data.SqlClient;

using System.Web.Http.Cors;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Lists the receipt vouchers for one registration number within an inclusive VoucherDate
        /// range. Rows from series 'MHO5' and 'MHO6' are both returned, but 'MHO6' amounts are
        /// negated in SQL, so summing Amount on the client nets the two series: 500 under MHO5 and
        /// 200 under MHO6 come back as 500 and -200.
        /// </summary>
        public HttpResponseMessage ReceiptSummary(int FromDate, int ToDate, string RegNo, string Mode = "Business")
        {
            // The using block disposes the connection on every exit path. Dapper opens a closed
            // connection for the query and closes it afterwards.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                // Starting from an empty list means a missing RegNo still yields a valid response,
                // the JSON array "[]", rather than a query with no registration filter.
                var lst = new List<ModHospitalSummary>();
                if (!String.IsNullOrEmpty(RegNo))
                {
                    // RegNo is matched against CashPincode through the @RegNo parameter. The dates
                    // are ints concatenated as text, so FromDate 5 and ToDate 10 keep rows dated 5
                    // through 10 inclusive. Only rows with Status = 1 are kept.
                    string StrSQL = "SELECT Vouchers.VoucherSeriesId, Vouchers.Other4 as Narration, Vouchers.FormatedNumber AS BillNo, Ledgers.Name AS MOP, UserInfoes.Name AS User_Name, iif(Vouchers.VoucherSeriesId = 'MHO6', -1 * Vouchers.Amount, Vouchers.Amount) as Amount, Vouchers.Other10, Vouchers.Other4, Vouchers.VoucherDate, Vouchers.CashCustomerName AS Pat_Name, Vouchers.CashAddress1 AS Pat_Add1, Vouchers.CashAddress2 AS Pat_Add2, Vouchers.Other3 AS Pat_Age, Vouchers.CashPincode AS RegNo, Vouchers.Other5 AS IPNO, Vouchers.Other6 AS AdmitDate FROM(Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN UserInfoes ON Vouchers.EnteredBy = UserInfoes.Id WHERE (Vouchers.VoucherSeriesId = 'MHO5' or Vouchers.VoucherSeriesId = 'MHO6') AND Vouchers.CashPincode = @RegNo  and Vouchers.VoucherDate >= " + FromDate.ToString() + " and  Vouchers.VoucherDate <= " + ToDate.ToString() + "  and Vouchers.Status =1; ";
                    lst = db.Query<ModHospitalSummary>(StrSQL, new { RegNo }).ToList();

                }

                // Indented output with null members dropped; the purchase and sale filters
                // serialize differently.
                string returnClass = JsonConvert.SerializeObject(lst, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                HttpResponseMessage resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(returnClass, System.Text.Encoding.UTF8, "application/json");
                return resp;
            }

        }

        /// <summary>
        /// Same row shape as ReceiptSummary, but for all registration numbers in the range. It also
        /// returns each series' name and no user name. Rows are ordered by VoucherDate and then
        /// NumId, so receipts on the same date come back in NumId order.
        /// </summary>
        public HttpResponseMessage DetailReceipt(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                var lst = new List<ModHospitalSummary>();

                // The LEFT JOINs keep a voucher even when its ledger or series row is missing; MOP
                // or SeriesName then comes back null and is omitted from the JSON.
                string StrSQL = "SELECT Vouchers.VoucherSeriesId, Vouchers.Other4 AS Narration, Vouchers.FormatedNumber AS BillNo, Ledgers.Name AS MOP, IIf(Vouchers.VoucherSeriesId='MHO6',-1*Vouchers.Amount,Vouchers.Amount) AS Amount, Vouchers.Other10, Vouchers.VoucherDate, Vouchers.CashCustomerName AS Pat_Name, Vouchers.CashAddress1 AS Pat_Add1, Vouchers.CashAddress2 AS Pat_Add2, Vouchers.Other3 AS Pat_Age, Vouchers.CashPincode AS RegNo, Vouchers.Other5 AS IPNO, Vouchers.Other6 AS AdmitDate, VoucherSeries.Name AS SeriesName FROM(Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id WHERE(((Vouchers.VoucherSeriesId) = 'MHO5' Or(Vouchers.VoucherSeriesId) = 'MHO6') AND((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ")) and Vouchers.Status =1  ORDER BY Vouchers.VoucherDate,Vouchers.NumId;";
                lst = db.Query<ModHospitalSummary>(StrSQL, IsolationLevel.ReadUncommitted).ToList();

                string returnClass = JsonConvert.SerializeObject(lst, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                HttpResponseMessage resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(returnClass, System.Text.Encoding.UTF8, "application/json");
                return resp;
            };

        }

        /// <summary>
        /// Returns one row per voucher footer whose sundry has a TDS head, with the voucher, party,
        /// section, charge amount and TDS amount, for Status = 1 vouchers in the inclusive date
        /// range.
        /// </summary>
        public HttpResponseMessage SundryTDSReport(string LedgerId, int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                var lst = new List<ModSundryTDS>();
                // The footer is the driving table. A voucher with several qualifying footers
                // therefore appears once per footer. A voucher with no ledger shows Party as
                // 'UNDEFINED' instead of null.
                string StrSQL = "SELECT Vouchers.Ledger_Id, Vouchers.ReferenceNumber as VNumber,Vouchers.VoucherDate, ISNULL(Ledgers.Name,'UNDEFINED') AS Party, TDSHeads.[Section] as [Section], VoucherFooters.Name AS Charge_Name, VoucherFooters.Amount, VoucherFooters.TDSAmount FROM(((VoucherFooters LEFT JOIN Sundries ON VoucherFooters.Sundry_Id = Sundries.Id) LEFT JOIN Vouchers ON VoucherFooters.Voucher_Id = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN TDSHeads ON Sundries.TDSHead_Id = TDSHeads.Id WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Sundries.TDSHead_Id)Is Not Null) AND((Vouchers.Status) = 1)); ";

                lst = db.Query<ModSundryTDS>(StrSQL, IsolationLevel.ReadUncommitted).ToList();
                string returnClass = JsonConvert.SerializeObject(lst, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                HttpResponseMessage resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(returnClass, System.Text.Encoding.UTF8, "application/json");
                return resp;
            };
        }

        /// <summary>
        /// Totals order quantity and weight per voucher for orders of the chosen type whose
        /// RVoucherId equals SaudaVId. The result also carries each voucher's number, date and
        /// voucher group name.
        /// </summary>
        public HttpResponseMessage PurSaleFromSauda(string SaudaVId, string VType, string Mode = "Business")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                var lst = new List<VMOrder>();
                // Only the exact value "Sale" selects type 'S'. Any other value, including null or
                // "sale", falls to 'P'.
                if (VType == "Sale")
                {
                    VType = "S";
                }
                else
                {
                    VType = "P";
                }
                // Orders.Type and RVoucherId are in the GROUP BY, so the HAVING clause can test
                // them after grouping. Each row is one VoucherId whose Quantity and Weight are
                // summed across its matching order lines.
                string strSQL = "SELECT Orders.VoucherId, Sum(Orders.Quantity) AS TotalQty, Sum(Orders.Weight) AS TotalWeight, Vouchers.FormatedNumber, Vouchers.VoucherDate, VoucherGroups.Name AS Type FROM((Orders LEFT JOIN Vouchers ON Orders.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id GROUP BY Orders.Type, Orders.VoucherId, Orders.RVoucherId, Vouchers.FormatedNumber, Vouchers.VoucherDate, VoucherGroups.Name HAVING(((Orders.Type) = '" + VType + "') AND((Orders.RVoucherId) = @SaudaVId));";
                lst = db.Query<VMOrder>(strSQL, new { SaudaVId }).ToList();

                string returnClass = JsonConvert.SerializeObject(lst, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                HttpResponseMessage resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(returnClass, System.Text.Encoding.UTF8, "application/json");
                return resp;
            };

        }

        /// <summary>
        /// Builds purchase line totals per voucher, item and rebate pair. Each optional filter
        /// argument is applied only when non-empty, and combined filters must all match.
        /// </summary>
        public HttpResponseMessage PurchaseFilter(int FromDate, int ToDate, string ItemId = "", string ItemGroupId = "", string ItemGroup2Id = "", string ItemGroup3Id = "", string Variant = "", string LedgerId = "", string DateType = "")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string DtWhere = "";
                // "SupplierDate" switches the range to Vouchers.Dated. Any other value, including
                // the empty default, filters on VoucherDate.
                if (DateType == "SupplierDate")
                {
                    DtWhere = "Vouchers.Dated >= " + FromDate.ToString() + " and Vouchers.Dated <= " + ToDate.ToString();
                }
                else
                {
                    DtWhere = "Vouchers.VoucherDate >= " + FromDate.ToString() + " and Vouchers.VoucherDate <= " + ToDate.ToString();
                }
                // Status > 0 admits every positive status, unlike the Status = 1 reports above.
                // Rebate1 and Rebate2 are grouping keys, so one item at two rebate rates in a
                // voucher gives two rows. Literage sums Quantity times VariantValue. FinalAmount
                // adds TaxableAmount, CAmt, SAmt and IAmt but not TAmt: 100 + 9 + 9 + 0 gives 118.
                var lst = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, Vouchers.Status, VoucherMetas.VoucherId as VoucherId,Vouchers.VoucherSeriesId as SeriesId, VoucherSeries.Name as Series, VoucherGroups.Name as [Group], Vouchers.Dated as Dated, Vouchers.Number as Number, Ledgers.GSTIN as GSTNum, Vouchers.Ledger_Id as BillToId, Ledgers.Name as BillTo, Ledgers_1.Name as ShipTo, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, VoucherMetas.ItemId, Items.Name as ItemName,Items.UOM, Items.ItemGroup1 as ItemGrp1, Items.ItemGroup2 as ItemGrp2, Items.ItemGroup3 as ItemGrp3, Items.Variant, Items.HSNCode as ItemHSN, Sum(VoucherMetas.Quantity) AS Quantity,Sum(Quantity*[Vouchermetas].[VariantValue]) AS Literage, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Rate) AS Rate, Sum(VoucherMetas.Amount) AS Amount, Sum(VoucherMetas.Rebate2Amount) AS Rebate2Amount,Sum(VoucherMetas.Rebate1Amount) AS Rebate1Amount,   VoucherMetas.Rebate1, VoucherMetas.Rebate2, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount, Sum(VoucherMetas.CAmt) AS CAmt,Sum(VoucherMetas.SAmt) AS SAmt, Sum(VoucherMetas.IAmt) AS IAmt, Sum(VoucherMetas.TAmt) AS TAmt, Sum(VoucherMetas.TaxableAmount + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt) as FinalAmount FROM(((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id where " + DtWhere + " and Vouchers.Status > 0 and VoucherGroups.Name = 'Purchase'  GROUP BY Vouchers.VoucherDate, Vouchers.Status, VoucherMetas.VoucherId,Vouchers.VoucherSeriesId, VoucherSeries.Name, VoucherGroups.Name, Vouchers.Dated, Vouchers.Number, Ledgers.GSTIN, Vouchers.Ledger_Id, Ledgers.Name, Ledgers_1.Name, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, VoucherMetas.ItemId, Items.Name,Items.UOM, Items.ItemGroup1, Items.ItemGroup2, Items.ItemGroup3, Items.Variant, Items.HSNCode ,VoucherMetas.Rebate1, VoucherMetas.Rebate2", IsolationLevel.ReadUncommitted).ToList();
                // From here the filters run in memory on the full date-range result. Each one
                // rebuilds the list, so a filter that matches nothing leaves an empty list, and
                // later filters keep it empty.
                if (!String.IsNullOrEmpty(ItemId))

                {
                    lst = lst.Where(o => o.ItemId == ItemId).ToList();
                }
                if (!String.IsNullOrEmpty(ItemGroupId))
                {
                    lst = lst.Where(o => o.ItemGrp1 == ItemGroupId).ToList();
                }
                if (!String.IsNullOrEmpty(ItemGroup2Id))
                {
                    lst = lst.Where(o => o.ItemGrp2 == ItemGroup2Id).ToList();
                }
                if (!String.IsNullOrEmpty(ItemGroup3Id))
                {
                    lst = lst.Where(o => o.ItemGrp3 == ItemGroup3Id).ToList();
                }
                if (!String.IsNullOrEmpty(Variant))
                {
                    lst = lst.Where(o => o.Variant == Variant).ToList();
                }
                if (!String.IsNullOrEmpty(LedgerId))
                {
                    // BillToId is the voucher's Ledger_Id, so LedgerId picks the billed party, not
                    // the ship-to ledger.
                    lst = lst.Where(o => o.BillToId == LedgerId).ToList();
                }
                // Sorting happens after filtering: by voucher date, then by voucher number within
                // a date.
                lst = lst.OrderBy(s => s.Date).ThenBy(o => o.Number).ToList();
                // Default settings give compact JSON that keeps null members, unlike the receipt
                // and TDS reports.
                string returnClass = JsonConvert.SerializeObject(lst);
                HttpResponseMessage resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(returnClass, System.Text.Encoding.UTF8, "application/json");
                return resp;
            };

        }

        /// <summary>
        /// Sale counterpart of PurchaseFilter, with the same grouping, totals, in-memory filters
        /// and ordering. It always ranges on VoucherDate and has no date-type choice.
        /// </summary>
        public HttpResponseMessage SaleFilter(int FromDate, int ToDate, string ItemId = "", string ItemGroupId = "", string ItemGroup2Id = "", string ItemGroup3Id = "", string Variant = "", string LedgerId = "")
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var lst = new List<ModItemTransaction>();
                string DtWhere = "";

                DtWhere = "Vouchers.VoucherDate >= " + FromDate.ToString() + " and Vouchers.VoucherDate <= " + ToDate.ToString();
                // The correlated subqueries add the names of the three item groups next to their
                // ids. A group id with no matching row gives a null name and does not drop the
                // line. The ids stay available for the in-memory filters below.
                lst = db.Query<ModItemTransaction>("SELECT Vouchers.VoucherDate as Date, Vouchers.Status, VoucherMetas.VoucherId as VoucherId,Vouchers.VoucherSeriesId as SeriesId, VoucherSeries.Name as Series, VoucherGroups.Name as [Group], Vouchers.Dated as Dated, Vouchers.Number as Number, Ledgers.GSTIN as GSTNum, Vouchers.Ledger_Id as BillToId, Ledgers.Name as BillTo, Ledgers_1.Name as ShipTo, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, VoucherMetas.ItemId, Items.Name as ItemName,Items.UOM, Items.ItemGroup1 as ItemGrp1, Items.ItemGroup2 as ItemGrp2, Items.ItemGroup3 as ItemGrp3,(select [Name] from ItemGroups where id= Items.ItemGroup1) as ItemGrp1Name, (select [Name] from ItemGroup2 where id= Items.ItemGroup2) as ItemGrp2Name, (select [Name] from ItemGroup3 where id= Items.ItemGroup3) as ItemGrp3Name, Items.Variant, Items.HSNCode as ItemHSN, Sum(VoucherMetas.Quantity) AS Quantity, Sum([Quantity]*[Vouchermetas].[VariantValue]) AS Literage,Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Rate) AS Rate, Sum(VoucherMetas.Amount) AS Amount, Sum(VoucherMetas.Rebate2Amount) AS Rebate2Amount,Sum(VoucherMetas.Rebate1Amount) AS Rebate1Amount, VoucherMetas.Rebate1, VoucherMetas.Rebate2, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount, Sum(VoucherMetas.CAmt) AS CAmt,Sum(VoucherMetas.SAmt) AS SAmt, Sum(VoucherMetas.IAmt) AS IAmt, Sum(VoucherMetas.TAmt) AS TAmt, Sum(VoucherMetas.TaxableAmount + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt) as FinalAmount FROM(((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id where " + DtWhere + " and Vouchers.Status > 0 and VoucherGroups.Name = 'Sale'  GROUP BY Vouchers.VoucherDate, Vouchers.Status, VoucherMetas.VoucherId,Vouchers.VoucherSeriesId, VoucherSeries.Name, VoucherGroups.Name, Vouchers.Dated, Vouchers.Number, Ledgers.GSTIN, Vouchers.Ledger_Id, Ledgers.Name, Ledgers_1.Name, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, VoucherMetas.ItemId, Items.Name,Items.UOM, Items.ItemGroup1, Items.ItemGroup2, Items.ItemGroup3, Items.Variant, Items.HSNCode, VoucherMetas.Rebate1, VoucherMetas.Rebate2", IsolationLevel.ReadUncommitted).ToList();
                // The filters compare against the id columns, not the looked-up names, and each
                // one narrows the previous result.
                if (!String.IsNullOrEmpty(ItemId))
                {
                    lst = lst.Where(o => o.ItemId == ItemId).ToList();
                }
                if (!String.IsNullOrEmpty(ItemGroupId))
                {
                    lst = lst.Where(o => o.ItemGrp1 == ItemGroupId).ToList();
                }
                if (!String.IsNullOrEmpty(ItemGroup2Id))
                {
                    lst = lst.Where(o => o.ItemGrp2 == ItemGroup2Id).ToList();
                }
                if (!String.IsNullOrEmpty(ItemGroup3Id))
                {
                    lst = lst.Where(o => o.ItemGrp3 == ItemGroup3Id).ToList();
                }
                if (!String.IsNullOrEmpty(Variant))
                {
                    lst = lst.Where(o => o.Variant == Variant).ToList();
                }
                if (!String.IsNullOrEmpty(LedgerId))
                {
                    lst = lst.Where(o => o.BillToId == LedgerId).ToList();
                }
                // The order matches PurchaseFilter so both reports list lines by date, then
                // voucher number.
                lst = lst.OrderBy(s => s.Date).ThenBy(o => o.Number).ToList();
                string returnClass = JsonConvert.SerializeObject(lst);
                HttpResponseMessage resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(returnClass, System.Text.Encoding.UTF8, "application/json");
                return resp;
            };
        }
    }

}
