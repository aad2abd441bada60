/*
 * Builds a stock valuation report as JSON, with one row per godown and item. One grouped SQL query
 * gathers opening, inward and outward quantity, weight and amount for the chosen date range,
 * godown, book mode and item-group filters. Two further queries load positive-amount stock rows up
 * to the start and up to the end of the range. These rows supply the rate that values opening and
 * closing stock, chosen by the valuation method and the weight setting read from ControlRooms. A
 * final pass derives profit and profit percentage, and the rows are sorted by name and variant and
 * serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web;
using Dapper;
using BusinessLogic;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http.Cors;
using System.Data.OleDb;
using ClosedXML.Excel;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using RestSharp;
using MimeKit;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Dates are ints compared directly with Vouchers.VoucherDate and spliced into the SQL
        /// text. FromDate is exclusive for opening balances, and the movement range FromDate to
        /// ToDate includes both ends. Mode defaults to the business book, and an empty ValuationN
        /// means the stored valuation method is used.
        /// </summary>
        public HttpResponseMessage StockValuation(string ItemGroup1, string ItemGroup2, string ItemGroup3, string ItemGroup4, string Variant, int FromDate, int ToDate, string Godown, string Mode = "Business", string ValuationN = "")
        {
            // The connection lives for the whole request; every query below, including the two
            // settings lookups, runs on it in turn.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                // Maps the public mode names to the StocksBooks flag column names: Business to A,
                // Personal to B, Mix to AB. Values already given as A, B or AB pass through
                // unchanged.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");

                // Anything else is refused before any query runs. The mapped value is spliced in
                // as StocksBooks.A, .B or .AB, so only these three column names reach the SQL
                // text.
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                string Godownid = "";

                // This neutral predicate keeps the outer WHERE valid when no group or variant
                // filter is given.
                string grpName = "1=1"; ;

                // "*" keeps every godown and "-Main-" selects rows with no godown. "-Main-" is
                // also the label the main query gives null godowns. Any other value is bound as
                // the @Godown parameter rather than spliced in.
                if (Godown == "*")
                {
                    Godownid = "1=1";

                }
                else if (Godown == "-Main-")
                {
                    Godownid = "GodownId is null";
                }
                else
                {
                    Godownid = "GodownId = @Godown";
                }
                // ItemGroup1 replaces the neutral predicate, while the later filters append with
                // AND. Example: only ItemGroup2 given yields "1=1 AND res.groupId2 = @ItemGroup2".
                // Groups 1 and 3 given yield "res.groupId1 = @ItemGroup1 AND res.groupId3 =
                // @ItemGroup3".
                if (!string.IsNullOrEmpty(ItemGroup1))
                {
                    grpName = "res.groupId1 = @ItemGroup1 ";
                }
                if (!string.IsNullOrEmpty(ItemGroup2))
                {
                    grpName = grpName + " AND res.groupId2 = @ItemGroup2 ";
                }
                if (!string.IsNullOrEmpty(ItemGroup3))
                {
                    grpName = grpName + " AND res.groupId3 = @ItemGroup3 ";
                }
                if (!string.IsNullOrEmpty(ItemGroup4))
                {
                    grpName = grpName + " AND res.groupId4 = @ItemGroup4 ";
                }
                if (!string.IsNullOrEmpty(Variant))
                {
                    grpName = grpName + " AND res.Variant = @Variant ";
                }

                string ValType = "";
                // The caller's ValuationN overrides the stored method. The branches below
                // recognise only "AverageRate" and "LastPurchaseRate", compared case-sensitively.
                if (string.IsNullOrEmpty(ValuationN))
                {
                    ValType = db.ExecuteScalar("Select SelectedValue from ControlRooms where Feature='Stock Valuation Method'").ToString();
                }
                else
                {
                    ValType = ValuationN;
                }

                // The Weight Required setting is lowercased and compared with "yes" or "no". With
                // "yes", the item's RateOn unit decides whether rates apply per quantity or per
                // weight.
                string Weight = db.ExecuteScalar("Select SelectedValue from ControlRooms where Feature='Weight Required'").ToString();

                // Three UNION ALL parts share one column layout. Opening sums signed movements
                // before FromDate, inward sums only positive quantity, weight and amount within
                // the range, and outward sums the negated negative parts within the range. Each
                // part keeps only stocked items with the mode flag set and voucher status above
                // zero. The outer query applies the group predicate and regroups per godown and
                // item, so one row carries all three figures. Example: +10 and -4 before FromDate,
                // then +6 and -3 inside the range, give OpnQty 6, InwardQty 6, OutwardQty 3.
                List<ModReportStockSummary> r = db.Query<ModReportStockSummary>(
                    "SELECT res.GodownId, isnull(res.Godown,'-Main-') AS Godown,res.ItemId, res.group1 as ItemGroup1, res.group2 as ItemGroup2, res.group3 as ItemGroup3, res.group4 as ItemGroup4, res.TaxCategory, res.Name, res.Variant,res.RateOn as Runit, Sum(res.OQuantity) AS OpnQty, Sum(res.OWeight) AS OpnWht, Sum(res.OAmount) AS OpnAmt, Sum(res.InQuantity) AS InwardQty, Sum(res.Inweight) AS Inwardwht, Sum(res.InAmount) AS InwardAmt, Sum(res.OutQuantity) AS OutwardQty, Sum(res.Outweight) AS Outwardwht, Sum(res.OutAmount) AS OutwardAmt,0 as Quantity,0 as Weight,0 as Amount FROM(SELECT Ledgers.Id AS GodownId, Ledgers.Name AS Godown, ItemGroups.Name AS group1, ItemGroup2.Name AS group2, ItemGroup3.Name AS group3, ItemGroup4.Name AS group4, ItemGroups.Id AS groupId1, ItemGroup2.Id AS groupId2, ItemGroup3.Id AS groupId3, ItemGroup4.Id AS groupId4, TaxCategories.Name AS TaxCategory, Items.Id AS ItemId, Items.Name, Items.Variant,Items.RateOn ,Sum(StocksBooks.Quantity) AS OQuantity, Sum(StocksBooks.Weight) AS OWeight, Sum(StocksBooks.Amount) AS OAmount, 0 as InQuantity, 0 as Inweight, 0 as InAmount, 0 as OutQuantity, 0 as Outweight, 0 as OutAmount  FROM(((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Name) LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id) LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(((Vouchers.VoucherDate) < " + FromDate + ") AND ((Items.MaintainStock) = 'True') AND " + Godownid + "  AND((StocksBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) GROUP BY Ledgers.Id, Ledgers.Name, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, ItemGroups.Id, ItemGroup2.Id, ItemGroup3.Id, ItemGroup4.Id, TaxCategories.Name, Items.Id, Items.Name, Items.Variant,Items.RateOn  Union all SELECT Ledgers.Id AS GodownId, Ledgers.Name AS Godown, ItemGroups.Name AS group1, ItemGroup2.Name AS group2, ItemGroup3.Name AS group3, ItemGroup4.Name AS group4, ItemGroups.Id AS groupId1, ItemGroup2.Id AS groupId2, ItemGroup3.Id AS groupId3, ItemGroup4.Id AS groupId4, TaxCategories.Name AS TaxCategory, Items.Id AS ItemId, Items.Name, Items.Variant,Items.RateOn , 0 , 0 , 0 , Sum(IIf(StocksBooks.Quantity > 0, StocksBooks.Quantity, 0)) AS InQuantity, Sum(IIf(StocksBooks.Weight > 0, StocksBooks.Weight, 0)) AS InWeight, Sum(IIf(StocksBooks.Amount > 0, StocksBooks.Amount, 0)) AS InAmount, 0 as OutQuantity , 0 as Outweight , 0 as OutAmount FROM(((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Name) LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id) LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(((Vouchers.VoucherDate) >= " + FromDate + " And(Vouchers.VoucherDate) <= " + ToDate + ") AND((Items.MaintainStock) = 'True') AND " + Godownid + "  AND((StocksBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) GROUP BY Ledgers.Id, Ledgers.Name, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, ItemGroups.Id, ItemGroup2.Id, ItemGroup3.Id, ItemGroup4.Id, TaxCategories.Name, Items.Id, Items.Name, Items.Variant,Items.RateOn  Union all SELECT Ledgers.Id AS GodownId, Ledgers.Name AS Godown, ItemGroups.Name AS group1, ItemGroup2.Name AS group2, ItemGroup3.Name AS group3, ItemGroup4.Name AS group4, ItemGroups.Id AS groupId1, ItemGroup2.Id AS groupId2, ItemGroup3.Id AS groupId3, ItemGroup4.Id AS groupId4, TaxCategories.Name AS TaxCategory, Items.Id AS ItemId, Items.Name, Items.Variant,Items.RateOn , 0 , 0, 0,0  AS InQuantity,0  AS InWeight,0 as InAmount , Sum(IIf(StocksBooks.Quantity < 0, -1 * StocksBooks.Quantity, 0)) AS OutQuantity, Sum(IIf(StocksBooks.Weight < 0, -1 * StocksBooks.Weight, 0)) AS OutWeight, Sum(IIf(StocksBooks.Amount < 0, -1 * StocksBooks.Amount, 0)) AS OutAmount FROM(((((((StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN ItemGroups ON Items.ItemGroup1 = ItemGroups.Id) LEFT JOIN ItemGroup2 ON Items.ItemGroup2 = ItemGroup2.Name) LEFT JOIN ItemGroup4 ON Items.ItemGroup4 = ItemGroup4.Id) LEFT JOIN ItemGroup3 ON Items.ItemGroup3 = ItemGroup3.Id) LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id) LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(((Vouchers.VoucherDate) >= " + FromDate + " And(Vouchers.VoucherDate) <= " + ToDate + ") AND((Items.MaintainStock) = 'True') AND " + Godownid + "  AND((StocksBooks." + Mode + ") = 1) AND((Vouchers.Status) > 0)) GROUP BY Ledgers.Id, Ledgers.Name, ItemGroups.Name, ItemGroup2.Name, ItemGroup3.Name, ItemGroup4.Name, ItemGroups.Id, ItemGroup2.Id, ItemGroup3.Id, ItemGroup4.Id, TaxCategories.Name, Items.Id, Items.Name, Items.Variant,Items.RateOn  )  AS res where (" + grpName + ") GROUP BY res.GodownId, res.Godown, res.group1, res.group2, res.group3, res.group4, res.TaxCategory, res.Name, res.Variant,res.RateOn,res.ItemId ; ",
                    new { Godown, ItemGroup1, ItemGroup2, ItemGroup3, ItemGroup4, Variant }).ToList();

                // Opening rates come from rows with positive quantity and amount dated before
                // FromDate. They are sorted newest first within each item (date, then number, then
                // serial), so the first match for a godown and item is its latest such row. Rate
                // is amount per quantity, and Rate1 is amount per weight, or the whole amount when
                // weight is 0. There is no godown or group filter here; rows are matched in memory
                // by GodownId and ItemId.
                List<ModReportStockRate> p = db.Query<ModReportStockRate>("SELECT StocksBooks.ItemId, StocksBooks.Weight as Wht, StocksBooks.Quantity as qty, StocksBooks.Amount/StocksBooks.Quantity AS Rate, IIf(StocksBooks.Weight=0,StocksBooks.Amount,StocksBooks.Amount/StocksBooks.Weight) AS Rate1, StocksBooks.Amount, Ledgers.Name AS Godown, StocksBooks.GodownId, Vouchers.VoucherDate, Vouchers.Number FROM (StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(StocksBooks.Quantity > 0) AND(StocksBooks.Amount > 0) AND(Vouchers.VoucherDate < " + FromDate + ") AND(StocksBooks." + Mode + " = 1) AND(Vouchers.Status > 0) ORDER BY StocksBooks.ItemId, Vouchers.VoucherDate DESC, Vouchers.Number DESC, StocksBooks.Serial DESC;").ToList();

                // The first pass values opening stock with rates known before the range. If the
                // settings match none of the four combinations, no branch runs. Quantity, Weight
                // and Amount then stay at the query's 0, and OpnAmt keeps the summed ledger
                // amount.
                if (Weight.ToLower() == "no" && ValType == "AverageRate")
                {

                    foreach (var drcr in r)
                    {

                        // Closing balance is opening plus inward minus outward, e.g. 6 + 6 - 3 =
                        // 9. The closing pass further down reads these values.
                        drcr.Quantity = drcr.OpnQty + drcr.InwardQty - drcr.OutwardQty;
                        drcr.Weight = drcr.OpnWht + drcr.InwardWht - drcr.OutwardWht;

                        if (p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {

                            // Average rate is total amount over total quantity of the matching
                            // rows. Example: rows of 10 for 1000 and 5 for 600 give 1600 / 15,
                            // about 106.67, so an OpnQty of 8 is valued at about 853.33.
                            decimal qty = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Qty);
                            decimal add = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Amount);
                            decimal and = 0;

                            // Guards the division; a zero total quantity leaves the rate at 0.
                            if (qty != 0)
                            {
                                and = add / qty;
                            }
                            drcr.Rate = and;
                            drcr.OpnAmt = and * drcr.OpnQty;
                        }
                        else
                        {
                            drcr.Rate = 0;
                            drcr.OpnAmt = 0;
                        }

                    }

                }
                else if (Weight.ToLower() == "yes" && ValType == "AverageRate")
                {
                    foreach (var drcr in r)
                    {

                        drcr.Quantity = drcr.OpnQty + drcr.InwardQty - drcr.OutwardQty;
                        drcr.Weight = drcr.OpnWht + drcr.InwardWht - drcr.OutwardWht;

                        if (p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {
                            decimal qty = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Qty);
                            decimal wei = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Wht);
                            decimal add = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Amount);
                            decimal and = 0;

                            // Units are compared lowercased: nug and box items are rated per
                            // quantity, quintal items per weight. For any other unit, neither Rate
                            // nor OpnAmt is assigned here, so OpnAmt keeps the summed amount from
                            // the query.
                            if (drcr.Runit.ToLower() == "nug" || drcr.Runit.ToLower() == "box")
                            {
                                if (qty != 0)
                                {
                                    and = add / qty;
                                }

                                drcr.Rate = and;
                                drcr.OpnAmt = and * drcr.OpnQty;
                            }
                            else if (drcr.Runit.ToLower() == "quintal")
                            {
                                // Example: matching rows weighing 2 and 3 for 1000 in total give
                                // 200 per weight, so an OpnWht of 4 is valued at 800.
                                if (wei != 0)
                                {
                                    and = add / wei;
                                }
                                drcr.Rate = and;
                                drcr.OpnAmt = and * drcr.OpnWht;
                            }

                        }
                        else
                        {
                            drcr.Rate = 0;
                            drcr.OpnAmt = 0;
                        }

                    }
                }
                else if (Weight.ToLower() == "no" && ValType == "LastPurchaseRate")
                {

                    foreach (var drcr in r)
                    {
                        drcr.Quantity = drcr.OpnQty + drcr.InwardQty - drcr.OutwardQty;
                        drcr.Weight = drcr.OpnWht + drcr.InwardWht - drcr.OutwardWht;

                        decimal inv = 0;
                        if (p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {
                            // Because p is sorted newest first, the first match is the latest
                            // qualifying row before FromDate. Its amount per quantity becomes the
                            // opening rate.
                            inv = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).FirstOrDefault().Rate;
                            drcr.Rate = inv;
                            drcr.OpnAmt = inv * drcr.OpnQty;
                        }
                        else
                        {
                            drcr.Rate = inv;
                            drcr.OpnAmt = 0;
                        }
                    }
                }
                else if (Weight.ToLower() == "yes" && ValType == "LastPurchaseRate")
                {

                    foreach (var drcr in r)
                    {
                        drcr.Quantity = drcr.OpnQty + drcr.InwardQty - drcr.OutwardQty;
                        drcr.Weight = drcr.OpnWht + drcr.InwardWht - drcr.OutwardWht;

                        decimal inv = 0;
                        if (p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {

                            if (drcr.Runit.ToLower() == "nug" || drcr.Runit.ToLower() == "box")
                            {
                                inv = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).FirstOrDefault().Rate;
                                drcr.Rate = inv;
                                drcr.OpnAmt = inv * drcr.OpnQty;
                            }
                            else if (drcr.Runit.ToLower() == "quintal")
                            {
                                // Quintal items take Rate1, the latest row's amount per weight,
                                // and multiply it by opening weight.
                                inv = p.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).FirstOrDefault().Rate1;
                                drcr.Rate = inv;
                                drcr.OpnAmt = inv * drcr.OpnWht;
                            }
                            else
                            {
                                // Units other than nug, box or quintal get a zero rate and zero
                                // opening amount.
                                drcr.Rate = inv;
                                drcr.OpnAmt = 0;
                            }

                        }
                        else
                        {
                            drcr.Rate = inv;
                            drcr.OpnAmt = 0;
                        }
                    }

                }

                // This uses the same row source as p, but up to and including ToDate, so closing
                // stock is valued with rates that include purchases inside the range. Wherever the
                // second pass assigns Rate, it replaces the opening rate set above.
                List<ModReportStockRate> pp = db.Query<ModReportStockRate>("SELECT StocksBooks.ItemId, StocksBooks.Weight as wht, StocksBooks.Quantity as qty, StocksBooks.Amount/StocksBooks.Quantity AS Rate, IIf(StocksBooks.Weight=0,StocksBooks.Amount,StocksBooks.Amount/StocksBooks.Weight) AS Rate1, StocksBooks.Amount, StocksBooks.GodownId, Ledgers.Name AS Godown, Vouchers.VoucherDate, Vouchers.Number FROM (StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id)  LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(StocksBooks.Quantity > 0) AND(StocksBooks.Amount > 0) AND(Vouchers.VoucherDate <= " + ToDate + ") AND(StocksBooks." + Mode + " = 1) AND(Vouchers.Status > 0) ORDER BY StocksBooks.ItemId, Vouchers.VoucherDate DESC, Vouchers.Number DESC, StocksBooks.Serial DESC;").ToList();

                // The second pass values closing stock from the Quantity and Weight computed in
                // the first pass, so it has to run after it.
                if (Weight.ToLower() == "no" && ValType == "AverageRate")
                {

                    foreach (var drcr in r)
                    {

                        decimal qty = 0;
                        decimal add = 0;
                        decimal and = 0;

                        if (pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {
                            qty = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Qty);
                            add = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Amount);


                            if (qty != 0)
                            {
                                and = add / qty;
                            }
                            drcr.Rate = and;

                            // Example: an average of 120 and a closing Quantity of 9 give Amount
                            // 1080.
                            drcr.Amount = and * drcr.Quantity;
                        }
                        else
                        {
                            drcr.Rate = 0;
                            drcr.Amount = 0;
                        }
                    }


                }
                else if (Weight.ToLower() == "yes" && ValType == "AverageRate")
                {
                    foreach (var drcr in r)
                    {

                        decimal qty = 0;
                        decimal wei = 0;
                        decimal add = 0;
                        decimal and = 0;

                        if (pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {
                            qty = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Qty);
                            wei = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Wht);
                            add = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Sum(o => o.Amount);


                            // As in the opening pass, units outside nug, box and quintal leave
                            // Rate and Amount untouched, so Amount stays at the query's 0.
                            if (drcr.Runit.ToLower() == "nug" || drcr.Runit.ToLower() == "box")
                            {
                                if (qty != 0)
                                {
                                    and = add / qty;
                                }
                                drcr.Rate = and;
                                drcr.Amount = and * drcr.Quantity;
                            }
                            else if (drcr.Runit.ToLower() == "quintal")
                            {
                                if (wei != 0)
                                {
                                    and = add / wei;
                                }
                                drcr.Rate = and;
                                drcr.Amount = and * drcr.Weight;
                            }

                        }
                        else
                        {
                            drcr.Rate = 0;
                            drcr.Amount = 0;
                        }
                    }
                }
                else if (Weight.ToLower() == "no" && ValType == "LastPurchaseRate")
                {

                    foreach (var drcr in r)
                    {
                        decimal inv = 0;
                        if (pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {
                            // The first match is the latest qualifying row on or before ToDate,
                            // and its amount per quantity prices the closing quantity.
                            inv = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).FirstOrDefault().Rate;
                            drcr.Rate = inv;
                            drcr.Amount = inv * drcr.Quantity;
                        }
                        else
                        {
                            drcr.Rate = 0;
                            drcr.Amount = 0;
                        }
                    }
                }
                else if (Weight.ToLower() == "yes" && ValType == "LastPurchaseRate")
                {

                    foreach (var drcr in r)
                    {
                        decimal inv = 0;
                        if (pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).Count() != 0)
                        {

                            if (drcr.Runit.ToLower() == "nug" || drcr.Runit.ToLower() == "box")
                            {
                                inv = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).FirstOrDefault().Rate;
                                drcr.Rate = inv;
                                drcr.Amount = inv * drcr.Quantity;
                            }
                            else if (drcr.Runit.ToLower() == "quintal")
                            {
                                // Closing weight is multiplied by the latest amount per weight. If
                                // that row had weight 0, Rate1 is its whole amount.
                                inv = pp.Where(o => o.GodownId == drcr.GodownId && o.ItemId == drcr.ItemId).FirstOrDefault().Rate1;
                                drcr.Rate = inv;
                                drcr.Amount = inv * drcr.Weight;
                            }
                            else
                            {
                                // inv is still 0 here, so other units get a zero rate and amount.
                                drcr.Rate = inv;
                                drcr.Amount = 0;
                            }

                        }
                        else
                        {
                            drcr.Rate = 0;
                            drcr.Amount = 0;
                        }
                    }

                }


                // Profit weighs what left and what remains against what was there and what came
                // in: (outward + closing) - (opening + inward).
                foreach (ModReportStockSummary drcr in r)
                {
                    decimal os = drcr.OpnAmt;
                    decimal inw = drcr.InwardAmt;
                    decimal outw = drcr.OutwardAmt;
                    decimal closeAmt = drcr.Amount;

                    // A zero closing amount also clears Rate, so items with no closing value show
                    // no rate.
                    if (closeAmt == 0)
                    {
                        drcr.Rate = 0;
                    }

                    decimal profit = 0;

                    // Example: opening 100, inward 500, outward 450 and closing 200 give (450 +
                    // 200) - (100 + 500) = 50, passed through Round(2).
                    profit = (outw + closeAmt) - (os + inw);
                    drcr.Profit = profit.Round(2);



                    // The percentage is profit over outward amount. With no outward amount or no
                    // profit, the field is an empty string instead of a number. Continuing the
                    // example: 50 / 450 * 100 = 11.11 %.
                    if (profit == 0 || outw == 0)
                    {
                        drcr.ProfitPer = "";
                    }
                    else
                    {
                        drcr.ProfitPer = ((profit / outw) * 100).Round(2).ToString() + " %";
                    }

                }

                // Rows are ordered by item name, then variant. The projection leaves out the rate
                // unit, and null fields are omitted from the JSON.
                var response = JsonConvert.SerializeObject(r.OrderBy(o => o.Name).ThenBy(o => o.Variant).
Select(o => new
{
    o.Godown,
    o.GodownId,
    o.ItemGroup1,
    o.ItemGroup2,
    o.ItemGroup3,
    o.ItemGroup4,
    o.TaxCategory,
    o.ItemId,
    o.Name,
    o.Variant,
    o.OpnQty,
    o.OpnWht,
    o.OpnAmt,
    o.InwardQty,
    o.InwardWht,
    o.InwardAmt,
    o.OutwardQty,
    o.OutwardWht,
    o.OutwardAmt,
    o.Quantity,
    o.Weight,
    o.Rate,
    o.Amount,
    o.Profit,
    o.ProfitPer
}).ToList(), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                // The JSON text is returned as a UTF-8 application/json body with status 200.
                HttpResponseMessage message = Request.CreateResponse(HttpStatusCode.OK);
                message.Content = new StringContent(response, Encoding.UTF8, "application/json");
                return message;
            }
        }


    }
}
