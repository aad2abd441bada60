/*
 * Read-only reporting endpoints that each build a SQL query, run it through Dapper on a new
 * SqlConnection whose connection string comes from the current request, adjust the rows in memory
 * and return them as a UTF-8 JSON response. Five of the seven actions first turn a Mode of
 * Business, Personal or Mix into the flag column name A, B or AB, and answer 400 for anything
 * else, before that name is written into the WHERE clause. Date bounds arrive as integers and are
 * written into the SQL text, while ledger, item group, variant and godown values go in as Dapper
 * parameters. Signed quantities, commissions, stock totals and the closing-balance label are
 * computed in C# after the query. The actions share no state, so each call stands alone.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using System.Text;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Exception = System.Exception;
using System.Dynamic;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq.Dynamic;
using System.Linq.Expressions;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {

        /// <summary>
        /// Returns, for one ledger, summed literage per item and rebate triple on Purchase and
        /// Debit Note vouchers with Status above 0 and Dated within FromDate..ToDate inclusive,
        /// with Debit Note totals negated so they offset purchases.
        /// </summary>
        public HttpResponseMessage SupplierInBillDiscount(string ID, int FromDate, int ToDate, string Mode)
        {
            // The using block disposes the connection on every return path, including the early
            // 400; Dapper opens the closed connection itself for each query.
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                // The replacements run in order, so Business becomes A before Mix is checked, and
                // an input already equal to A, B or AB passes unchanged. A null Mode throws here.
                // Only values that survive the check below reach the SQL, where Mode names the
                // VoucherSeries flag column.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // Literage is Quantity times VariantValue, summed per ledger, group, item name and
                // rebate triple, so lines that differ only in rebates stay separate rows. The item
                // name is Remark2, falling back to Items.Name when Remark2 is empty. The
                // Purchase/Debit Note test sits in HAVING, so it is applied after grouping, on the
                // VoucherGroups name.
                var data = con.Query<ModItemTransaction>(@"SELECT Ledgers.Name AS BillTo, VoucherGroups.Name as [Group], iif( VoucherMetas.Remark2 =''  " +
        ", Items.Name,VoucherMetas.Remark2 )AS ItemName,Sum(VoucherMetas.Quantity* VoucherMetas.VariantValue) as Literage,VoucherMetas.Rebate1,VoucherMetas.Rebate2,VoucherMetas.Rebate3 " +
        "FROM Ledgers RIGHT OUTER JOIN " +
        "Vouchers ON Ledgers.Id = Vouchers.Ledger_Id LEFT OUTER JOIN " +
        "VoucherMetas LEFT OUTER JOIN " +
        " Items ON VoucherMetas.ItemId = Items.Id ON Vouchers.Id = VoucherMetas.VoucherId LEFT OUTER JOIN " +
        "VoucherGroups RIGHT OUTER JOIN " +
        " VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId ON Vouchers.VoucherSeriesId = VoucherSeries.Id " +
        "WHERE Ledgers.Id = @ID AND(Vouchers.Status > 0) " +
        "AND(Vouchers.Dated >= " + FromDate.ToString() + " AND Vouchers.Dated <= " + ToDate.ToString() + ") " +
        "AND(VoucherSeries." + Mode + " = 1) " +
        "Group by Ledgers.Name, VoucherGroups.Name, VoucherMetas.Remark2, Items.Name , VoucherMetas.Rebate1,VoucherMetas.Rebate2,VoucherMetas.Rebate3 " +
        "Having(VoucherGroups.Name = 'Purchase' OR " +
        " VoucherGroups.Name = 'Debit Note') ", param: new { ID }, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();

                foreach (var v in data)
                {
                    // Debit Note rows are flipped to negative. A group total of 12 units at
                    // variant value 5 (literage 60) is reported as -60, so summing literage gives
                    // net purchase volume.
                    if (v.Group == "Debit Note")
                    {
                        v.Literage = v.Literage * -1;
                    }

                }

                // Sorting by item name places all rows for one item, from either group, next to
                // each other.
                data = data.OrderBy(s => s.ItemName).ToList();
                // The projection fixes the JSON field set, and NullValueHandling.Ignore leaves out
                // any field whose value is null instead of writing null.
                var json = JsonConvert.SerializeObject(data.Select(o => new { BillTo = o.BillTo, Group = o.Group, ItemName = o.ItemName, Literage = o.Literage,Rebate1= o.Rebate1, Rebate2 = o.Rebate2,Rebate3 = o.Rebate3 }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                // The content is set by hand as StringContent, so the already serialized JSON is
                // sent as it is rather than being passed through the Web API formatter again.
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Lists every Sale and Return line for one ledger with VoucherDate between FromDate and
        /// ToDate inclusive, together with the commission each line earns, both as a per-unit
        /// amount and as a percentage of the line amount.
        /// </summary>
        public HttpResponseMessage CustomerBrokerage(string LedgerID, int FromDate, int ToDate, string Mode)
        {
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // CommissionAmt and CommissionPer come back from SQL holding the item's per-unit
                // commission rate and its commission percentage. The loop below overwrites them
                // with the computed commission values.
                var data = con.Query<ModItemTransaction>(@"SELECT Vouchers.Id as VoucherId, VoucherGroups.Name as [Group], " +
                    "Vouchers.VoucherDate as [Date], Vouchers.FormatedNumber," +
                    " iif(Vouchermetas.Remark2 ='', Items.Name,Vouchermetas.Remark2) AS ItemName, Items.Variant, VoucherMetas.Quantity AS Quantity, VoucherMetas.Rate AS Rate, VoucherMetas.Amount AS Amount, " +
                    " Items.CommissionRate as CommissionAmt, Items.CommissionPercentage as CommissionPer FROM VoucherMetas LEFT OUTER JOIN " +
                    " Items ON VoucherMetas.ItemId = Items.Id RIGHT OUTER JOIN " +
                    "Vouchers ON VoucherMetas.VoucherId = Vouchers.Id LEFT OUTER JOIN " +
                    " VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id LEFT OUTER JOIN " +
                    " VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id " +
                    "WHERE(Vouchers.Status > 0) AND(VoucherSeries." + Mode + " = 1)  AND (Vouchers.Ledger_Id = @LedgerID) " +
                    "AND(Vouchers.VoucherDate >= " + FromDate.ToString() + " AND Vouchers.VoucherDate <=" + ToDate.ToString() + " ) And ( VoucherGroups.Name = 'Sale' or VoucherGroups.Name = 'Return')", param: new { LedgerID }, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();

                foreach (var s in data)
                {
                    // Returns are negated before commission is computed, so their commission comes
                    // out negative and offsets sales.
                    if (s.Group == "Return")
                    {
                        s.Quantity = -1 * s.Quantity;
                        s.Amount = -1 * s.Amount;
                    }
                    // Worked example: a Return line with quantity 4, amount 200, rate 1.5 and
                    // percentage 2 becomes quantity -4 and amount -200. CommissionAmt is then -4 ×
                    // 1.5 = -6, and CommissionPer is -200 × 2 / 100 = -4.
                    s.CommissionAmt = s.Quantity * s.CommissionAmt;
                    s.CommissionPer = (s.Amount * s.CommissionPer) / 100;
                }

                // LINQ OrderBy is stable, so lines with the same date keep the order the query
                // returned them in.
                data = data.OrderBy(s => s.Date).ToList();
                var json = JsonConvert.SerializeObject(data.Select(o => new { VoucherId = o.VoucherId, Date = o.Date, Group = o.Group, FormatedNumber = o.FormatedNumber, ItemName = o.ItemName, Variant = o.Variant, Quantity = o.Quantity, Rate = o.Rate, Amount = o.Amount, CommissionPer = o.CommissionPer, CommissionAmt = o.CommissionAmt }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }


        /// <summary>
        /// Builds a stock summary per godown and item: the opening balance before FromDate, inward
        /// and outward movement from FromDate to ToDate, and the resulting totals. It can be
        /// narrowed by godown, by up to four item group ids and by variant.
        /// </summary>
        public HttpResponseMessage Stock(string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant, int FromDate, int ToDate, string Godown, string Mode = "Business")
        {
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                // Mode defaults to Business here and selects the StocksBooks flag column rather
                // than a VoucherSeries one.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // godwn is a predicate placed into each of the three inner union branches. whr is
                // applied once to the combined rows in the outer query.
                var godwn = "";
                var whr = "1=1";

                // "*" keeps every godown. "-Main-" keeps entries with no godown, which matches the
                // label the outer SELECT gives rows that have no godown name.
                if (Godown == "*")
                {
                    godwn = "1=1";
                }
                else if (Godown == "-Main-")
                {
                    godwn = "GodownId is null";
                }
                else
                {
                    // Any other value is bound as the @Godown parameter.
                    godwn = "GodownId = @Godown";
                }

                // A set ItemGroup1 replaces the 1=1 seed. When it is empty, the later clauses
                // attach to the seed instead: with only Variant set, whr becomes "1=1 AND
                // res.Variant = @Variant".
                if (!string.IsNullOrEmpty(ItemGroup1))
                {
                    whr = " res.groupId1 = @ItemGroup1 ";

                }

                // Each further filter is ANDed on, so the filters combine. The values are bound by
                // name from the anonymous parameter object.
                if (!string.IsNullOrEmpty(ItemGroup2))
                {

                    whr = whr + " AND res.groupId2 = @ItemGroup2 ";

                }

                if (!string.IsNullOrEmpty(ItemGroup3))
                {

                    whr = whr + " AND res.groupId3 = @ItemGroup3 ";

                }

                if (!string.IsNullOrEmpty(ItemGroup4))
                {

                    whr = whr + " AND res.groupId4 = @ItemGroup4 ";

                }

                if (!string.IsNullOrEmpty(Variant))
                {

                    whr = whr + " AND res.Variant = @Variant ";

                }
                var WtReqd = con.ExecuteScalar("Select SelectedValue from ControlRooms where Feature='Weight Required'").ToString();

                // The three UNION ALL branches share the same join chain, and each keeps only
                // entries with MaintainStock 'True', the Mode flag set and voucher Status above 0.
                // The first branch sums every entry dated before FromDate as the opening balance.
                // The second sums the positive entries in the range as inward. The third sums the
                // negative entries in the range, sign-flipped, as outward. UNION ALL matches
                // columns by position, so the zero fillers must keep the same column order in all
                // three branches. The outer query filters by whr and then groups per godown and
                // item, which merges the three figures into one row.
                var data = con.Query<ModReportStockSummary>(@"SELECT res.GodownId, isnull(res.Godown,'-Main-') as Godown " +
                ",res.ItemId, res.group1 as ItemGroup1, res.group2 as ItemGroup2, "+
                "res.group3 as ItemGroup3, res.group4 as ItemGroup4, " +
                " res.Name, res.Variant,Sum(res.OQuantity) AS OpnQty, Sum(res.OWeight) AS OpnWht, " +
                " Sum(res.InQuantity) AS InwardQty, Sum(res.Inweight) AS Inwardwht, 0 as TotalQty,0 as TotalWht, " +
                " Sum(res.OutQuantity) AS OutwardQty, Sum(res.Outweight) AS Outwardwht, 0 as Quantity,0 as Weight FROM( SELECT " +
                "Ledgers.Id AS GodownId,Ledgers.Name AS Godown ,ItemGroups.Name AS group1, ItemGroup2.Name AS group2, ItemGroup3.Name AS group3," +
                " ItemGroup4.Name AS group4, ItemGroups.Id AS groupId1, ItemGroup2.Id AS groupId2, ItemGroup3.Id AS groupId3, ItemGroup4.Id AS groupId4, " +
                " Items.Id AS ItemId, Items.Name, Items.Variant,Sum(StocksBooks.Quantity) AS OQuantity, Sum(StocksBooks.Weight) AS OWeight, " +
                " 0 as InQuantity, 0 as Inweight, " +
                " 0 as OutQuantity, 0 as Outweight  "+
                "FROM(((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) " +
                "LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) " +
                "LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) " +
                "LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Name) " +
                "LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) " +
                "LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) " +
                "LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id) LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE " +
                "(((Vouchers.VoucherDate) < " + FromDate.ToString() + ") AND ((Items.MaintainStock) = 'True') " +
                "AND " + godwn + "  AND((StocksBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) " +
                "GROUP BY Ledgers.Id, Ledgers.Name, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, " +
                "ItemGroups.Id, ItemGroup2.Id, ItemGroup3.Id, ItemGroup4.Id, " +
                " Items.Id, Items.Name, Items.Variant " +
                "Union all " +
                "SELECT Ledgers.Id AS GodownId,Ledgers.Name AS Godown, ItemGroups.Name AS group1, ItemGroup2.Name AS group2, ItemGroup3.Name AS group3, ItemGroup4.Name AS group4, ItemGroups.Id AS groupId1, " +
                "ItemGroup2.Id AS groupId2, ItemGroup3.Id AS groupId3, ItemGroup4.Id AS groupId4, Items.Id AS ItemId, Items.Name, Items.Variant, " +
                "0 , " +
                "0 , " +
                "  Sum(IIf(StocksBooks.Quantity > 0, StocksBooks.Quantity, 0)) AS InQuantity, Sum(IIf(StocksBooks.Weight > 0, StocksBooks.Weight, 0)) AS InWeight," +
                "0 as OutQuantity , 0 as Outweight " +
                " FROM(((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) " +
                "LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Name) LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) " +
                "LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id) " +
                "LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Items.MaintainStock) = 'True') " +
                "AND " + godwn + "  AND((StocksBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) GROUP BY Ledgers.Id, Ledgers.Name, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, " +
                "ItemGroups.Id, ItemGroup2.Id, ItemGroup3.Id, ItemGroup4.Id, " +
                "Items.Id, Items.Name, Items.Variant " +
                "Union all " + "SELECT Ledgers.Id AS GodownId,Ledgers.Name AS Godown, ItemGroups.Name AS group1, " +
                "ItemGroup2.Name AS group2, " +
                "ItemGroup3.Name AS group3, ItemGroup4.Name AS group4, ItemGroups.Id AS groupId1, ItemGroup2.Id AS groupId2, ItemGroup3.Id AS groupId3, ItemGroup4.Id AS groupId4, Items.Id AS ItemId, Items.Name, Items.Variant ," +
                "  0,0, 0  AS InQuantity,0  AS InWeight, Sum(IIf(StocksBooks.Quantity < 0, -1 * StocksBooks.Quantity, 0)) AS OutQuantity, Sum(IIf(StocksBooks.Weight < 0, -1 * StocksBooks.Weight, 0)) AS OutWeight " +
                "FROM(((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) " +
                "LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Name) " +
                "LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) " +
                "LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id) " +
                "LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") " +
                "AND((Items.MaintainStock) = 'True') " +
                "AND " + godwn + "  AND((StocksBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) GROUP BY Ledgers.Id, Ledgers.Name, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, ItemGroups.Id, " +
                "ItemGroup2.Id, ItemGroup3.Id, ItemGroup4.Id, " +
                "Items.Id, Items.Name, Items.Variant " +
                ") " +
                " AS res where (" + whr + ") " +
                "GROUP BY res.GodownId, res.Godown,res.group1, res.group2, res.group3, res.group4, " +
                " res.Name, res.Variant,res.ItemId "+
                "; ", param: new { ItemGroup1, ItemGroup2, ItemGroup3, ItemGroup4, Variant, Godown }, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();

                // TotalQty/TotalWht and Quantity/Weight are selected as 0 and computed here.
                // Opening 10, inward 5 and outward 3 give a total of 15 and a closing quantity of
                // 12; weights follow the same rule.
                foreach (var h in data)
                {
                    h.TotalQty = h.OpnQty + h.InwardQty;
                    h.TotalWht = h.OpnWht + h.InwardWht;
                    h.Quantity = (h.OpnQty + h.InwardQty) - h.OutwardQty;
                    h.Weight= (h.OpnWht + h.InwardWht) -h.OutwardWht;
                }

                // The result is ordered by item name, then variant. ItemId lets a row open the
                // item's ledger. TaxCategory is never selected, so the null-skipping setting drops
                // it from the output.
                var json = JsonConvert.SerializeObject(data.Select(o => new { Godown = o.Godown, GodownId = o.GodownId, ItemId = o.ItemId,ItemGroup1 =o.ItemGroup1, ItemGroup2=o.ItemGroup2, ItemGroup3=o.ItemGroup3, ItemGroup4=o.ItemGroup4, TaxCategory=o.TaxCategory, Name = o.Name, Variant = o.Variant, OpnQty = o.OpnQty, OpnWht = o.OpnWht, InwardQty = o.InwardQty, InwardWht = o.InwardWht, TotalQty = o.TotalQty, TotalWht = o.TotalWht, OutwardQty = o.OutwardQty, OutwardWht = o.OutwardWht, Quantity = o.Quantity, Weight = o.Weight }).OrderBy(o => o.Name).ThenBy(o => o.Variant), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Sums AccountsBooks amounts per ledger group, ledger and narration for the Mode and
        /// voucher date range, and splits each net sum into Dr or Cr. A sum of 400 gives Dr 400 and
        /// Cr 0; a sum of -250 gives Dr 0 and Cr 250.
        /// </summary>
        public HttpResponseMessage CashSummary(int FromDate, int ToDate, string Mode = "Business")
        {
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                // Here Mode selects the AccountsBooks flag column.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // Narration is part of the grouping, so a ledger appears once for each distinct
                // narration it has in the range.
                var data = con.Query<ModCashSummary>(@"SELECT  LedgerGroups.Name as LedgerGroup, Ledgers.Name AS Ledger,   IIf(Sum(AccountsBooks.Amount) > 0, Sum(AccountsBooks.Amount), 0) AS Dr, IIf(Sum(AccountsBooks.Amount) < 0, -1 * Sum(AccountsBooks.Amount), 0) AS Cr, AccountsBooks.Narration  FROM  LedgerGroups RIGHT OUTER JOIN Ledgers ON LedgerGroups.Id = Ledgers.GroupId RIGHT OUTER JOIN AccountsBooks ON Ledgers.Id = AccountsBooks.Ledger_Id LEFT OUTER JOIN   Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(AccountsBooks." + Mode + " = 1) AND(AccountsBooks.VoucherId is null or Vouchers.Status > 0) AND(Vouchers.VoucherDate >= " + FromDate.ToString() + " AND Vouchers.VoucherDate <= " + ToDate.ToString() + ") GROUP BY LedgerGroups.Name, Ledgers.Name, AccountsBooks.Narration").ToList();
                // This list is serialized with default settings, unlike most actions here, so it
                // is not indented and null fields are written out.
                var json = JsonConvert.SerializeObject(data);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Returns one ledger's balance from the AccountsBooks entries dated strictly before
        /// OnDate, as a JSON string with a Dr. or Cr. suffix.
        /// </summary>
        public HttpResponseMessage ClosingBalance(string LedgerId, int OnDate, string Mode = "Business")
        {
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                decimal result = 0;

                // Entries with no voucher are counted; entries with a voucher are counted only
                // when its Status is above 0. The ledger id is a parameter, while the date and the
                // Mode column are written into the text.
                result = con.ExecuteScalar<decimal>(@"SELECT SUM(AccountsBooks.Amount) AS Balance FROM AccountsBooks " +
                    "LEFT OUTER JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(AccountsBooks.VoucherId is null  or Vouchers.Status > 0) AND(AccountsBooks.Dated < " + OnDate.ToString() + ") AND(AccountsBooks." + Mode + " = 1) AND(AccountsBooks.Ledger_Id = @LedgerId)", new { LedgerId });

                // A zero balance stays "0.00" with no suffix. A positive balance is labelled Dr.;
                // a negative one is made positive and labelled Cr.
                var Op = "0.00";
                if (result != 0m)
                {

                    if (result >= 0)
                    {
                        // Math.Round with two digits uses banker's rounding by default, so 2.345
                        // becomes 2.34 and 2.355 becomes 2.36. ToString follows the current
                        // culture's decimal separator.
                        Op = Math.Round(result, 2).ToString() + "Dr.";
                    }
                    else
                    {
                        result = -1 * result;
                        // Example: a sum of -1234.567 becomes 1234.567, is rounded to 1234.57 and
                        // is labelled Cr.
                        Op = Math.Round(result, 2).ToString() + "Cr.";
                    }
                }
                // A plain string serializes to a quoted JSON string literal, such as "0.00" for a
                // zero balance.
                var json = JsonConvert.SerializeObject(Op, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }




        /// <summary>
        /// Totals quantity and taxable amount per item group, ledger, ledger group and item, for
        /// voucher lines in series whose VoucherGroupId is the fixed 'MHO1' value, with VoucherDate
        /// between FromDate and ToDate inclusive.
        /// </summary>
        public HttpResponseMessage StockIssueReport(int FromDate, int ToDate, string Mode)
        {
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                var data = new List<StockIssueReport>();

                // The nested outer joins keep VoucherMetas rows as the base. Items with no first
                // group are reported as UNDEFINED. The WHERE tests on VoucherSeries and Vouchers
                // drop any line whose voucher or series is missing.
                data = con.Query<StockIssueReport>("SELECT isnull(ItemGroups.Name,'UNDEFINED') AS ItemGroup, " +
                    "LedgerGroups.Name AS LedgerGroup, Ledgers.Name as Ledger, Items.Name as ItemName," +
                    "SUM(VoucherMetas.Quantity) AS Qty, SUM(VoucherMetas.TaxableAmount) AS Amt FROM " +
                    "VoucherSeries RIGHT OUTER JOIN " +
                    "Ledgers LEFT OUTER JOIN " +
                    "LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id RIGHT OUTER JOIN " +
                    "Vouchers ON Ledgers.Id = Vouchers.Ledger_Id ON VoucherSeries.Id = Vouchers.VoucherSeriesId RIGHT OUTER JOIN " +
                    "Items LEFT OUTER JOIN " +
                    " ItemGroups ON Items.ItemGroup1 = ItemGroups.Id RIGHT OUTER JOIN " +
                    " VoucherMetas ON Items.Id = VoucherMetas.ItemId ON Vouchers.Id = VoucherMetas.VoucherId " +
                    " WHERE VoucherSeries.VoucherGroupId = 'MHO1' and Vouchers.VoucherDate >= " + FromDate.ToString() + " and Vouchers.VoucherDate <= " + ToDate.ToString() + " " +
                    "GROUP BY ItemGroups.Name, Ledgers.Name, LedgerGroups.Name,Items.Name").ToList();


                var json = JsonConvert.SerializeObject(data, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }); ;
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }

        /// <summary>
        /// Lists audit trail entries with Date between FromDate and ToDate inclusive, each with the
        /// acting user's name and the name of the series of the voucher it refers to.
        /// </summary>
        public HttpResponseMessage AuditTrail(int FromDate, int ToDate)
        {
            string DbConnectionString = Utility.GetDbConnectionString(Request);
            using (IDbConnection con = new SqlConnection(DbConnectionString))
            {
                var data = new List<ModAuditTrail>();

                // AuditTrails is the preserved side of the nested joins, so an entry with no
                // matching voucher or user still appears, with those names null. The serializer
                // then leaves those null names out. AuditTrails.* is mapped onto ModAuditTrail by
                // column name.
                data = con.Query<ModAuditTrail>("SELECT VoucherSeries.Name as VoucherSeriesName, UserInfoes.Name AS UserName, AuditTrails.* FROM VoucherSeries RIGHT OUTER JOIN Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId RIGHT OUTER JOIN AuditTrails LEFT OUTER JOIN UserInfoes ON AuditTrails.UserId = UserInfoes.Id ON Vouchers.Id = AuditTrails.VoucherId where AuditTrails.Date >= " + FromDate.ToString() + " and AuditTrails.Date <= " + ToDate.ToString()).ToList();


                var json = JsonConvert.SerializeObject(data, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }); ;
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return response;
            }
        }



    }
}
