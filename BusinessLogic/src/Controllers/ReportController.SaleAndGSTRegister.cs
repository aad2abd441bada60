/*
 * Serves four JSON report endpoints on the report controller: a sales register, a purchase-series
 * register filtered by mill and branch, an item list with optional closing stock, and a GST
 * register. Each action opens a SQL Server connection from the connection string resolved for the
 * current request. It runs a Dapper query that joins voucher lines (VoucherMetas) to their
 * vouchers, series, groups, ledgers and items and sums the amounts per grouping key, or, for
 * items, a plain item query. It then filters and orders the rows in memory with LINQ and returns
 * them as a UTF-8 JSON body with status 200. Date bounds are integers compared directly with
 * Vouchers.VoucherDate, inclusive at both ends, and only vouchers with Status > 0 are read; the
 * actions share no state.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Returns the lines of vouchers whose group is named 'Sale' within the date range, one row
        /// per voucher, item and rate, ordered by date and voucher number.
        /// </summary>
        public HttpResponseMessage Sale(int FromDate, int ToDate)
        {
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Grouping by voucher, item, rate and all header columns sums the lines of the
                // same item at the same rate on one voucher into a single row, while a different
                // rate gives a separate row. FinalAmount adds TaxableAmount, CAmt, SAmt, IAmt and
                // TAmt, e.g. 1000 + 90 + 90 + 0 + 10 = 1190. The group-name test sits in WHERE on
                // a left-joined table, so lines whose series has no matching group are dropped.
                // CONCAT joins the two address lines with no separator.
                List<ModItemTransaction> Sale = con.Query<ModItemTransaction>(@"SELECT VoucherMetas.VoucherId
                ,Vouchers.VoucherSeriesId as SeriesId, VoucherSeries.Name as Series, Vouchers.VoucherDate as [Date], Vouchers.Dated as Dated, Vouchers.Number, Ledgers.Name as BillTo, CONCAT(Ledgers.Address1, Ledgers.Address2) as BillToAddress, Ledgers.EmailId as BillToEmail, Ledgers.ContactNumber1 as BillToContactNo, Ledgers.GSTIN as GSTNum, Ledgers_1.Name as ShipTo, Vouchers.FormatedNumber,Vouchers.ReferenceNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, Items.Name as ItemName,Items.UOM, Items.HSNCode as ItemHSN, VoucherMetas.Rate,(select [Name] from ItemGroups where id= Items.ItemGroup1) as ItemGrp1Name, (select [Name] from ItemGroup2 where id= Items.ItemGroup2) as ItemGrp2Name, (select [Name] from ItemGroup3 where id= Items.ItemGroup3) as ItemGrp3Name, VoucherGroups.Name as [Group], Sum(VoucherMetas.Quantity) AS Quantity, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Amount) AS Amount, Sum(VoucherMetas.Rebate2Amount) AS Rebate2Amount, Sum(VoucherMetas.Rebate1Amount) AS Rebate1Amount, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount, Sum(VoucherMetas.CAmt) AS CAmt, Sum(VoucherMetas.SAmt) AS SAmt, Sum(VoucherMetas.IAmt) AS IAmt, Sum(VoucherMetas.TAmt) AS TAmt,Sum(VoucherMetas.TaxableAmount + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt + VoucherMetas.TAmt) as FinalAmount FROM(((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id WHERE Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Vouchers.Status > 0 and VoucherGroups.Name ='Sale' GROUP BY VoucherMetas.VoucherId,Vouchers.VoucherSeriesId, VoucherSeries.Name, Vouchers.VoucherDate, Vouchers.Dated, Vouchers.Number, Ledgers.Name,Ledgers.Address1, Ledgers.Address2, Ledgers.EmailId, Ledgers.ContactNumber1, Ledgers.GSTIN, Ledgers_1.Name, Vouchers.FormatedNumber,Vouchers.ReferenceNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, Items.Name,Items.ItemGroup1,Items.ItemGroup2,Items.ItemGroup3,Items.UOM, Items.HSNCode,VoucherMetas.Rate, VoucherGroups.Name;").ToList();

                // Sorting happens in memory after the query; LINQ OrderBy is stable, so rows with
                // equal date and number keep the order the query returned them in.
                Sale = Sale.OrderBy(s => s.Date).ThenBy(o => o.Number).ToList();
                // The list is serialized by hand and set as the response content, so the body is
                // exactly this JSON text.
                var serializedParentObject = JsonConvert.SerializeObject(Sale);
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedParentObject, Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Returns summed voucher lines for the date range, keeping only rows whose series is named
        /// "Purchase", optionally narrowed to one mill and/or one branch, ordered by date, mill
        /// name and reference number.
        /// </summary>
        public HttpResponseMessage DOReport(int FromDate, int ToDate, string Mill, string Branch)
        {
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Mill is the voucher's ledger, Broker is its second ledger, and BillTo/ShipTo
                // with their TAN and city come from the ledgers set on each line. The query has no
                // group or series filter; series selection happens below. VoucherId is not in
                // GROUP BY, so lines from different vouchers that agree on every grouped column
                // are summed into one row. GSTAmt is CAmt + SAmt + IAmt, and Total adds Amount and
                // TAmt to that.
                List<ModItemTransaction> Sale = con.Query<ModItemTransaction>(@"SELECT Vouchers.VoucherDate as [Date], Ledgers.Name as Mill, Vouchers.Ledger_Id as Millid, Ledgers_1.Name as Broker, Vouchers.ReferenceNumber as FormatedNumber, Vouchers.TransportVehicleNumber, Vouchers.Other3 as SaleAdviseNumber, Ledgers_2.Alias as BillTo,Ledgers_2.IsTDS as IsTDS,Ledgers_2.TAN as BillToTAN, Ledgers_3.Alias as ShipTo, Ledgers_3.TAN as ShipToTAN, Vouchers.Other5 as PaymentMode, Items.Name as ItemName, VoucherMetas.Remark,Vouchers.Branch_Id as BranchId, Branches.Name as Branch, VoucherSeries.Name as Series, Cities.Name as BillToCity, Cities_1.Name as ShipToCity, VoucherMetas.Rate, Sum(VoucherMetas.Quantity) AS Quantity, Sum(VoucherMetas.Amount) AS Amount, Sum(VoucherMetas.Rebate2Amount) AS Rebate2Amount, Sum(VoucherMetas.Rebate2) AS Rebate2, Sum(VoucherMetas.Rebate1) AS Rebate1, Sum(VoucherMetas.Rebate1Amount) AS Rebate1Amount, Sum(VoucherMetas.TAmt) AS TAmt, Sum(VoucherMetas.TDSAmt) AS TDSAmt,Sum(VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt) AS GSTAmt, Sum(VoucherMetas.Amount + VoucherMetas.TAmt + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt) as Total  FROM(((((((((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.LedgerId2 = Ledgers_1.Id) LEFT JOIN Ledgers AS Ledgers_2 ON VoucherMetas.Ledger_Id = Ledgers_2.Id) LEFT JOIN Ledgers AS Ledgers_3 ON VoucherMetas.LedgerId2 = Ledgers_3.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN Branches ON Vouchers.Branch_Id = Branches.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN Cities ON Ledgers_2.City_Id = Cities.Id) LEFT JOIN Cities AS Cities_1 ON Ledgers_3.City_Id = Cities_1.Id WHERE Vouchers.VoucherDate >= " + FromDate.ToString() + " And Vouchers.VoucherDate <= " + ToDate.ToString() + " AND Vouchers.Status > 0 GROUP BY Vouchers.VoucherDate, Ledgers.Name, Vouchers.Ledger_Id, Vouchers.LedgerId2, Ledgers_1.Name, Vouchers.ReferenceNumber, Vouchers.TransportVehicleNumber, Vouchers.Other3, Ledgers_2.Alias, Ledgers_3.Alias,Ledgers_2.TAN, Ledgers_3.TAN, Vouchers.Other5, Items.Name, VoucherMetas.Remark, Vouchers.Branch_Id, Branches.Name, VoucherSeries.Name, Cities.Name, Cities_1.Name, VoucherMetas.Rate,Ledgers_2.IsTDS;").ToList();

                // Each branch applies the same "Purchase" series test and ordering and differs
                // only in the extra filters. An empty or whitespace-only Mill or Branch is treated
                // as not given. Mill is compared with MillId, the voucher ledger id, not with the
                // mill name.
                if (!string.IsNullOrWhiteSpace(Mill) && !string.IsNullOrWhiteSpace(Branch))
                {
                    Sale = Sale.Where(o => o.Series == "Purchase" && o.MillId == Mill && o.BranchId == Branch).OrderBy(s => s.Date).ThenBy(o => o.Mill).ThenBy(o => o.FormatedNumber).ToList();
                }
                else if (!string.IsNullOrWhiteSpace(Branch))
                {
                    Sale = Sale.Where(o => o.Series == "Purchase" && o.BranchId == Branch).OrderBy(s => s.Date).ThenBy(o => o.Mill).ThenBy(o => o.FormatedNumber).ToList();
                }
                else if (!string.IsNullOrWhiteSpace(Mill))
                {
                    Sale = Sale.Where(o => o.Series == "Purchase" && o.MillId == Mill).OrderBy(s => s.Date).ThenBy(o => o.Mill).ThenBy(o => o.FormatedNumber).ToList();
                }
                else
                {
                    Sale = Sale.Where(o => o.Series == "Purchase").OrderBy(s => s.Date).ThenBy(o => o.Mill).ThenBy(o => o.FormatedNumber).ToList();
                }

                var serializedParentObject = JsonConvert.SerializeObject(Sale);
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedParentObject, Encoding.UTF8, "application/json");
                return response;
            }
        }


        /// <summary>
        /// Lists active items with their rates, groups and GST. It adds closing quantity and weight
        /// up to ToDate when the ControlRooms feature 'Ledger and Stock Balance Required In Combo'
        /// is set to "Yes".
        /// </summary>
        public HttpResponseMessage ItemStock(int ToDate, string Mode = "A")
        {
            // Maps the mode words to column names: "Business" becomes "A", "Personal" becomes "B",
            // "Mix" becomes "AB". Any other value passes through unchanged and is used as the
            // StocksBooks column name below.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            List<ModReportItem> Sale = new List<ModReportItem>();
            String jsonString;

            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                string sql1;
                // Loads every item with Status > 0. The left join keeps items without a tax
                // category, whose GST column is then null.
                sql1 = "SELECT  Items.Id, Items.Name, Items.Alias, Items.HSNCode, Items.UOM, Items.GodownLedgerId, Items.TransportWeight, Items.SaleRate, Items.SaleDiscount1Value, Items.SaleDiscount2Value, Items.PurchaseRate," +
                       "  Items.PurchaseDiscount1Value, Items.PurchaseDiscount2Value, Items.ItemCode, Items.ItemGroup1, Items.ItemGroup2, Items.ItemGroup3, Items.ItemGroup4, TaxCategories.GST, Items.Variant, Items.VariantValue, Items.RateOn," +
                       "  Items.Rate1, Items.Rate2, Items.Rate3, Items.Rate4, Items.Rate5, Items.MRP, Items.Status, Items.RateDivider, Items.BoxQuantity, Items.DepartmentId" +
                       "  FROM  Items LEFT OUTER JOIN" +
                       "  TaxCategories ON Items.TaxCategoryId = TaxCategories.Id WHERE (Items.Status > 0)";
                Sale = con.Query<ModReportItem>(sql1).ToList();

                // Only the exact value "Yes" enables the stock columns; a missing row or any other
                // value takes the plain item list branch.
                string ShowQtyStockCombo = con.ExecuteScalar<string>("Select SelectedValue from ControlRooms where Feature = 'Ledger and Stock Balance Required In Combo'");
                if (ShowQtyStockCombo == "Yes")
                {
                    // Sums each item's stock rows from active vouchers dated on or before ToDate,
                    // with no lower date bound, so the result is a running closing balance. Only
                    // rows whose Mode column equals 1 count. The column name is bracket-quoted
                    // with any "]" doubled, so the value stays one identifier.
                    sql1 = "SELECT StocksBooks.ItemId as Id, " +
                           "SUM(StocksBooks.Quantity) AS ClosingQty, SUM(StocksBooks.Weight) AS ClosingWht " +
                           "FROM   StocksBooks LEFT OUTER JOIN  Vouchers ON StocksBooks.VoucherId = Vouchers.Id  WHERE(Vouchers.Status > 0) AND(StocksBooks.[" + Mode.Replace("]", "]]") + "] = 1) " +
                           "AND (Vouchers.VoucherDate <= " + ToDate.ToString() + ") GROUP BY StocksBooks.ItemId";
                    List<ModReportItem> StockRec = con.Query<ModReportItem>(sql1).ToList();

                    foreach (var mod in Sale)
                    {
                        // Copies the matching stock totals onto the item. Items with no stock rows
                        // keep the default ClosingQty and ClosingWht of their model.
                        if (StockRec.Where(o => o.Id == mod.Id).Count() > 0)
                        {
                            mod.ClosingQty = StockRec.Where(o => o.Id == mod.Id).FirstOrDefault().ClosingQty;
                            mod.ClosingWht = StockRec.Where(o => o.Id == mod.Id).FirstOrDefault().ClosingWht;
                        }
                    }

                    // The projection fixes the JSON shape. This branch includes ClosingQty and
                    // ClosingWht, and the else branch leaves both out entirely, so clients see
                    // different fields depending on the setting.
                    var query1 = from o in Sale
                                 select new
                                 {
                                     Id = o.Id,
                                     Name = o.Name,
                                     Alias = o.Alias,
                                     HSNCode = o.HSNCode,
                                     UOM = o.UOM,
                                     GodownLedgerId = o.GodownLedgerId,
                                     TransportWeight = o.TransportWeight,
                                     SaleRate = o.SaleRate,
                                     SaleDiscount1Value = o.SaleDiscount1Value,
                                     SaleDiscount2Value = o.SaleDiscount2Value,
                                     PurchaseRate = o.PurchaseRate,
                                     PurchaseDiscount1Value = o.PurchaseDiscount1Value,
                                     PurchaseDiscount2Value = o.PurchaseDiscount2Value,
                                     ItemCode = o.ItemCode,
                                     ItemGroup1 = o.ItemGroup1,
                                     ItemGroup2 = o.ItemGroup2,
                                     ItemGroup3 = o.ItemGroup3,
                                     ItemGroup4 = o.ItemGroup4,
                                     GST = o.GST,
                                     Variant = o.Variant,
                                     VariantValue = o.VariantValue,
                                     RateOn = o.RateOn,
                                     Rate1 = o.Rate1,
                                     Rate2 = o.Rate2,
                                     Rate3 = o.Rate3,
                                     Rate4 = o.Rate4,
                                     Rate5 = o.Rate5,
                                     MRP = o.MRP,
                                     Status = o.Status,
                                     RateDivider = o.RateDivider,
                                     BoxQuantity = o.BoxQuantity,
                                     DepartmentId = o.DepartmentId,
                                     ClosingQty = o.ClosingQty,
                                     ClosingWht = o.ClosingWht
                                 };

                    // Only Status == 1 items are written, although the query kept Status > 0, so
                    // for example an item with Status 2 is loaded but not returned. The output is
                    // indented, and null properties are omitted rather than written as null.
                    jsonString = JsonConvert.SerializeObject(query1.Where(o => o.Status == 1), Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                }
                else
                {
                    var query = from o in Sale
                                select new
                                {
                                    Id = o.Id,
                                    Name = o.Name,
                                    Alias = o.Alias,
                                    HSNCode = o.HSNCode,
                                    UOM = o.UOM,
                                    GodownLedgerId = o.GodownLedgerId,
                                    TransportWeight = o.TransportWeight,
                                    SaleRate = o.SaleRate,
                                    SaleDiscount1Value = o.SaleDiscount1Value,
                                    SaleDiscount2Value = o.SaleDiscount2Value,
                                    PurchaseRate = o.PurchaseRate,
                                    PurchaseDiscount1Value = o.PurchaseDiscount1Value,
                                    PurchaseDiscount2Value = o.PurchaseDiscount2Value,
                                    ItemCode = o.ItemCode,
                                    ItemGroup1 = o.ItemGroup1,
                                    ItemGroup2 = o.ItemGroup2,
                                    ItemGroup3 = o.ItemGroup3,
                                    ItemGroup4 = o.ItemGroup4,
                                    GST = o.GST,
                                    Variant = o.Variant,
                                    VariantValue = o.VariantValue,
                                    RateOn = o.RateOn,
                                    Rate1 = o.Rate1,
                                    Rate2 = o.Rate2,
                                    Rate3 = o.Rate3,
                                    Rate4 = o.Rate4,
                                    Rate5 = o.Rate5,
                                    MRP = o.MRP,
                                    Status = o.Status,
                                    RateDivider = o.RateDivider,
                                    BoxQuantity = o.BoxQuantity,
                                    DepartmentId = o.DepartmentId
                                };

                    jsonString = JsonConvert.SerializeObject(query.Where(o => o.Status == 1), Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
                }

                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return response;
            }
        }


        /// <summary>
        /// Builds a GST register for the date range from series flagged for the chosen mode,
        /// optionally limited by voucher type, billing ledger, state, tax status, tax slab and
        /// registration status. It returns rows per voucher and GST rate, ordered by date and
        /// invoice number.
        /// </summary>
        public HttpResponseMessage GSTRegister(string LedgerId, int FromDate, int ToDate, string Vtype = "", string RegStatus = "", string State = "", string TaxStatus = "", string TaxSlab = "", string Mode = "Business")
        {
            using (IDbConnection con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The neutral predicate lets every voucher group through when Vtype is empty or
                // not one of "Sale", "Purchase" or "RCM".
                string voucherGroupFilter = "1=1";
                // Same mode mapping as in ItemStock; the result names the VoucherSeries flag
                // column that must equal 1.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Vtype == "Sale")
                {
                    voucherGroupFilter = "(VoucherGroups.Name = 'Sale' or VoucherGroups.Name = 'Credit Note' or VoucherGroups.Name = 'GST Outward' )";
                }
                else if (Vtype == "Purchase")
                {
                    voucherGroupFilter = "(VoucherGroups.Name = 'Purchase' or VoucherGroups.Name = 'Debit Note' or VoucherGroups.Name = 'GST Inward' )";
                }
                else if (Vtype == "RCM")
                {
                    voucherGroupFilter = "(VoucherGroups.Name = 'RCM')";
                }

                // Grouping by voucher and VoucherMetas.GST gives one row per rate, so a voucher
                // with 5% and 18% lines yields two rows. InvNo takes ReferenceNumber for Purchase,
                // Debit Note and GST Inward, and FormatedNumber otherwise. Amount here is
                // TaxableAmount + CAmt + SAmt + IAmt, without TAmt, and Rate is a sum of line
                // rates. StateName temporarily holds the ledger's State_Id.
                List<ModItemTransaction> Sale = con.Query<ModItemTransaction>(@"SELECT Vouchers.Id as VoucherId, VoucherGroups.Name AS [Group],  isnull(VoucherSeries.Name,'UNDEFINED') AS Series, Vouchers.VoucherDate AS [Date], Ledgers.Name AS BillTo, iif(VoucherGroups.Name = 'Purchase' or VoucherGroups.Name = 'Debit Note' or VoucherGroups.Name = 'GST Inward',Vouchers.ReferenceNumber,Vouchers.FormatedNumber) as InvNo, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, Ledgers.RegStatus, Ledgers.State_Id AS StateName, Ledgers.GSTIN AS GSTNum, VoucherMetas.GST, Sum(VoucherMetas.Quantity) AS Quantity, Sum(VoucherMetas.Weight) AS Weight, Sum(VoucherMetas.Rate) AS Rate, Sum(VoucherMetas.TaxableAmount + VoucherMetas.CAmt + VoucherMetas.SAmt + VoucherMetas.IAmt) AS Amount, Sum(VoucherMetas.Rebate2Amount) AS Rebate2Amount, Sum(VoucherMetas.Rebate1Amount) AS Rebate1Amount, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount, Sum(VoucherMetas.CAmt) AS CAmt, Sum(VoucherMetas.SAmt) AS SAmt, Sum(VoucherMetas.IAmt) AS IAmt, Sum(VoucherMetas.TAmt) AS TAmt FROM(((VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id  WHERE(Vouchers.VoucherDate >= " + FromDate.ToString() + ") And(Vouchers.VoucherDate <= " + ToDate.ToString() + ") AND(Vouchers.Status > 0)  AND(VoucherSeries.[" + Mode.Replace("]", "]]") + "] = 1) And " + voucherGroupFilter + "  GROUP BY Vouchers.Id, VoucherGroups.Name, VoucherSeries.Name, Vouchers.VoucherDate, Ledgers.Name,Vouchers.ReferenceNumber, Vouchers.FormatedNumber, Vouchers.TransportDocNumber, Vouchers.TransportVehicleNumber, Vouchers.TransportFreightType, Ledgers.RegStatus, Ledgers.State_Id, Ledgers.GSTIN, VoucherMetas.GST; ", IsolationLevel.ReadUncommitted).ToList();

                // All states are loaded once, so the loop below can turn state ids into names
                // without a query per row.
                List<State> State1 = con.Query<State>("Select * from States", IsolationLevel.ReadUncommitted).ToList();

                foreach (var rec in Sale)
                {
                    // Credit Note and Debit Note rows have TaxableAmount, CAmt, SAmt, IAmt,
                    // Quantity and Amount negated so they reduce totals, e.g. a taxable 500
                    // becomes -500. Weight, TAmt and the rebate amounts keep their sign.
                    if (rec.Group == "Credit Note" || rec.Group == "Debit Note")
                    {

                        rec.TaxableAmount = rec.TaxableAmount * -1;
                        rec.CAmt = rec.CAmt * -1;
                        rec.SAmt = rec.SAmt * -1;
                        rec.IAmt = rec.IAmt * -1;
                        rec.Quantity = rec.Quantity * -1;
                        rec.Amount = rec.Amount * -1;
                    }

                    // Replaces the state id with the state's name, or with "Unclassified" when the
                    // ledger has no state. The state filter below compares against these names.
                    if (rec.StateName != null)
                        rec.StateName = State1.Where(o => o.Id == rec.StateName).FirstOrDefault().Name;
                    else
                        rec.StateName = "Unclassified";
                }

                // The ledger id is turned into its name and rows are matched by BillTo name, so
                // rows of any ledger sharing that name are kept as well.
                if (!string.IsNullOrWhiteSpace(LedgerId))
                {
                    string Billto = con.ExecuteScalar("Select Name From Ledgers where Id = @Id", new { Id = LedgerId }).ToString();
                    Sale = Sale.Where(o => o.BillTo == Billto).OrderBy(s => s.Date).ThenBy(o => o.InvNo).ToList();
                }

                if (!string.IsNullOrWhiteSpace(State))
                {
                    // A value prefixed "OTS " inverts the filter. "OTS 7" strips the prefix, looks
                    // up state 7's name, and keeps every row whose state name differs, including
                    // "Unclassified" rows. Without the prefix only rows of that state remain.
                    if (State.Contains("OTS "))
                    {
                        State = State.Replace("OTS ", "");
                        string Sname = con.ExecuteScalar("Select Name From States where Id = @Id", new { Id = State }).ToString();
                        Sale = Sale.Where(o => o.StateName != Sname).ToList();
                    }
                    else
                    {
                        string Sname = con.ExecuteScalar("Select Name From States where Id = @Id", new { Id = State }).ToString();
                        Sale = Sale.Where(o => o.StateName == Sname).ToList();
                    }
                }

                // "Taxable" keeps rows with a non-zero GST rate and "Exempted" keeps zero-rate
                // rows; any other value applies no filter.
                if (TaxStatus == "Taxable")
                {
                    Sale = Sale.Where(o => o.GST != decimal.Zero).ToList();
                }
                else if (TaxStatus == "Exempted")
                {
                    Sale = Sale.Where(o => o.GST == decimal.Zero).ToList();
                }

                // TaxSlab is parsed with decimal.Parse using the current culture and compared
                // exactly with the row's rate, so "18" keeps rows with GST 18.
                if (!string.IsNullOrEmpty(TaxSlab))
                {
                    Sale = Sale.Where(o => o.GST == decimal.Parse(TaxSlab)).ToList();
                }

                List<ModItemTransaction> sale = new List<ModItemTransaction>();
                // RegStatus is a comma-separated list. Each part is matched exactly against
                // Ledgers.RegStatus, and the matches are appended in list order, so a value
                // repeated in the list repeats its rows. An empty RegStatus keeps all rows.
                if (!string.IsNullOrEmpty(RegStatus))
                {
                    List<string> Status = RegStatus.Split(',').ToList();
                    foreach (var a in Status)
                    {
                        List<ModItemTransaction> regwise = Sale.Where(o => o.RegStatus == a).OrderBy(s => s.Date).ThenBy(o => o.InvNo).ToList();
                        sale.AddRange(regwise);

                    }
                }
                else
                {
                    sale = Sale;
                }

                // The final sort by date and invoice number reorders the combined list, replacing
                // the per-status grouping built above.
                string serializedParentObject = JsonConvert.SerializeObject(sale.OrderBy(s => s.Date).ThenBy(o => o.InvNo));
                HttpResponseMessage response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedParentObject, Encoding.UTF8, "application/json");
                return response;
            }
        }

    }
}
