/*
 * Provides report endpoints that each open a SQL Server connection from the request's connection
 * string, run aggregate queries through Dapper, and return the rows as indented JSON with null
 * properties dropped. Two methods summarise voucher lines by HSN code and tax rate, one for
 * purchase-side voucher groups and one for sale-side groups. Another lists inward supplies per
 * party and ledger, negating debit-note totals and relabelling registration status and item type
 * in memory. The profit and loss method sums income and expense postings, adds stock-in-hand rows
 * according to the configured valuation method, then appends one balancing Profit or Loss row
 * before an optional group filter. HSNPurchase, HSNSale and ProfitnLossold turn a textual Mode
 * into a column suffix A, B or AB that is spliced into their SQL.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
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
        /// Returns the purchase-side HSN summary for vouchers dated from FromDate to ToDate
        /// inclusive. Both bounds are integers compared directly with Vouchers.VoucherDate, and
        /// only vouchers with Status above zero count.
        /// </summary>
        public HttpResponseMessage HSNPurchase(int FromDate, int ToDate, string Mode = "Business")
        {
            // The connection string is resolved per request. The using block disposes the
            // connection on every return path, including the early BadRequest, and Dapper opens
            // the closed connection for the query.
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Chained Replace maps Business to A, Personal to B and Mix to AB. A value that is
                // already short, such as "A", passes through unchanged, so callers may send either
                // form.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Any other text is rejected with 400 before a query runs, which keeps the suffix
                // appended to VoucherSeries limited to the A, B or AB columns.
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                // Rows are grouped by HSN code, tax category, UOM, voucher group, service flag and
                // the three rate columns, so one HSN code yields several rows when its lines
                // differ in rate or unit. Items without an HSN code are reported under
                // 'UNDEFINED'. Quantity is Quantity times VariantValue, so 3 units with
                // VariantValue 12 count as 36. TotalAmount adds the taxable value to the CAmt,
                // SAmt and IAmt columns. HAVING keeps the Purchase, GST Inward and Debit Note
                // groups whose series has the Mode flag equal to 1.
                List<ModHSN> list = db.Query<ModHSN>(
                    "SELECT isnull(Items.HSNCode,'UNDEFINED') as HSNCode, TaxCategories.Name As HSNName, VoucherMetas.UOM, " +
                    "Sum(VoucherMetas.Quantity*VoucherMetas.VariantValue) AS Quantity," +
                    "Sum(VoucherMetas.TaxableAmount+ VoucherMetas.Camt+VoucherMetas.Samt+VoucherMetas.Iamt)   as TotalAmount ,"+
                    "Sum(VoucherMetas.TaxableAmount) AS Taxable, Sum(VoucherMetas.CAmt) AS CAmount, " +
                    "Sum(VoucherMetas.SAmt) AS SAmount, Sum(VoucherMetas.IAmt) AS IAmount, VoucherGroups.Name " +
                    "FROM((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) " +
                    "LEFT JOIN((VoucherMetas LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) ON Vouchers.Id = VoucherMetas.VoucherId " +
                    "WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Vouchers.Status) > 0)) " +
                    "GROUP BY Items.HSNCode, TaxCategories.Name, VoucherMetas.UOM, VoucherGroups.Name, TaxCategories.IsService, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer, VoucherSeries.A " +
                    "HAVING(((VoucherGroups.Name) = 'Purchase' Or(VoucherGroups.Name) = 'GST Inward' Or(VoucherGroups.Name) = 'Debit Note') AND((VoucherSeries." + Mode + ") = 1)); ").ToList();

                // NullValueHandling.Ignore omits null properties from each object, so clients must
                // treat an absent key as null.
                string returnstr = JsonConvert.SerializeObject(list, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var responseMessage = Request.CreateResponse(HttpStatusCode.OK);
                responseMessage.Content = new StringContent(returnstr, System.Text.Encoding.UTF8, "application/json");
                return responseMessage;
            }
        }
        /// <summary>
        /// Builds the same query and output as HSNPurchase. Only the HAVING clause differs: it
        /// keeps the Sale, GST Outward and Credit Note groups.
        /// </summary>
        public HttpResponseMessage HSNSale(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                List<ModHSN> list = db.Query<ModHSN>(
                    "SELECT isnull(Items.HSNCode,'UNDEFINED') as HSNCode, TaxCategories.Name as HSNName, VoucherMetas.UOM, " +
                    "Sum(VoucherMetas.Quantity*VoucherMetas.VariantValue) AS Quantity, " +
                    "Sum(VoucherMetas.TaxableAmount+ VoucherMetas.Camt+VoucherMetas.Samt+VoucherMetas.Iamt)   as TotalAmount ,"+
                    "Sum(VoucherMetas.TaxableAmount) AS Taxable, Sum(VoucherMetas.CAmt) AS CAmount, " +
                    "Sum(VoucherMetas.SAmt) AS SAmount, Sum(VoucherMetas.IAmt) AS IAmount, VoucherGroups.Name " +
                    "FROM((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) " +
                    "LEFT JOIN((VoucherMetas LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id) LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) ON Vouchers.Id = VoucherMetas.VoucherId " +
                    "WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Vouchers.Status) > 0)) " +
                    "GROUP BY Items.HSNCode, TaxCategories.Name, VoucherMetas.UOM, VoucherGroups.Name, TaxCategories.IsService, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer, VoucherSeries.A " +
                    "HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note') AND((VoucherSeries." + Mode + ") = 1)); ").ToList();

                string returnstr = JsonConvert.SerializeObject(list, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var responseMessage = Request.CreateResponse(HttpStatusCode.OK);
                responseMessage.Content = new StringContent(returnstr, System.Text.Encoding.UTF8, "application/json");
                return responseMessage;
            }
        }
        /// <summary>
        /// Lists inward supplies for the date range, one row per party registration status, voucher
        /// group, party, purchase ledger, ledger nature, service flag and rate set. Only series
        /// whose A flag is 1 are included.
        /// </summary>
        public HttpResponseMessage InwardSupply(int FromDate, int ToDate, string Mode = "Business")
        {
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Taxslab takes the larger of CPer+SPer and IPer, so a line at 9 and 9 with IPer 0
                // and a line with IPer 18 both report 18. Purchase and GST Inward sums stay
                // positive. Other groups, which HAVING limits to Debit Note, are multiplied by -1
                // so that returns reduce the totals. The party comes from the voucher header, and
                // the purchase ledger (Ledgers_1) and its group nature come from each voucher
                // line.
                List<ModTransaction> list = db.Query<ModTransaction>(@"SELECT Ledgers.RegStatus as LedgerRegstatus , VoucherGroups.Name as VoucherGroupName, Ledgers.Name AS PartyLedger, IIf(TaxCategories.IsService=1,'Services','Goods') AS Itemtype, IIf(VoucherMetas.CPer+VoucherMetas.SPer>VoucherMetas.IPer,VoucherMetas.CPer+VoucherMetas.SPer,VoucherMetas.IPer) AS Taxslab, Ledgers_1.Name AS PurSaleLedger, LedgerGroups.Nature as Nature, IIf(VoucherGroups.Name='Purchase' Or VoucherGroups.Name='GST Inward',Sum(VoucherMetas.TaxableAmount),-1*Sum(VoucherMetas.TaxableAmount)) AS Taxable, IIf(VoucherGroups.Name='Purchase' Or VoucherGroups.Name='GST Inward',Sum(VoucherMetas.CAmt),-1*Sum(VoucherMetas.CAmt)) AS CAmount, IIf(VoucherGroups.Name='Purchase' Or VoucherGroups.Name='GST Inward',Sum(VoucherMetas.SAmt),-1*Sum(VoucherMetas.SAmt)) AS SAmount, IIf(VoucherGroups.Name='Purchase' Or VoucherGroups.Name='GST Inward',Sum(VoucherMetas.IAmt),-1*Sum(VoucherMetas.IAmt)) AS IAmount " +
                    "FROM(((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN(((VoucherMetas LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id) LEFT JOIN Ledgers AS Ledgers_1 ON VoucherMetas.Ledger_Id = Ledgers_1.Id) LEFT JOIN LedgerGroups ON Ledgers_1.GroupId = LedgerGroups.Id) ON Vouchers.Id = VoucherMetas.VoucherId " +
                    "WHERE(((Vouchers.VoucherDate) >= " + FromDate.ToString() + " And(Vouchers.VoucherDate) <= " + ToDate.ToString() + ") AND((Vouchers.Status) > 0)) " +
                    "GROUP BY Ledgers.RegStatus, VoucherGroups.Name, Ledgers.Name, Ledgers_1.Name, LedgerGroups.Nature, TaxCategories.IsService, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer, VoucherSeries.A " +
                    "HAVING(((VoucherGroups.Name) = 'Purchase' Or(VoucherGroups.Name) = 'Debit Note' Or(VoucherGroups.Name) = 'GST Inward') AND((VoucherSeries.A) = 1))                ").ToList();
                // Normalises each row in place before output.
                foreach (ModTransaction mod in list)
                {
                    // Any status other than exactly "Unregistered", including null, becomes
                    // "Registered".
                    if (mod.LedgerRegstatus != "Unregistered")
                    {
                        mod.LedgerRegstatus = "Registered";
                    }
                    // Item type follows the nature of the line ledger's group. A gives "Capital
                    // Goods", and E prefixes the SQL label Goods or Services with "Input". Any
                    // other nature, including a missing group, gives "UNDEFINED".
                    if (mod.Nature == "A")
                    {
                        mod.Itemtype = "Capital Goods";
                    }
                    else if (mod.Nature == "E")
                    {
                        mod.Itemtype = "Input " + mod.Itemtype;
                    }
                    else
                    {
                        mod.Itemtype = "UNDEFINED";
                    }
                }
                // Nature is compared as a string, so E rows come before A rows and null natures
                // sort last. Nature is left out of the JSON, so this ordering is its only trace in
                // the response.
                list = list.OrderByDescending(s => s.Nature).ToList();
                // The anonymous projection fixes which fields appear in the JSON and in what
                // order.
                string returnstr = JsonConvert.SerializeObject(
                  list.Select(o => new
                  {
                      o.LedgerRegstatus,


                      o.VoucherGroupName,
                      o.PartyLedger,
                      o.Itemtype,
                      o.taxslab,
                      o.PurSaleLedger,
                      o.Taxable,
                      o.CAmount,
                      o.SAmount,
                      o.IAmount
                  }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var responseMessage = Request.CreateResponse(HttpStatusCode.OK);
                responseMessage.Content = new StringContent(returnstr, System.Text.Encoding.UTF8, "application/json");
                return responseMessage;
            }
        }
        /// <summary>
        /// Builds profit and loss rows for FromDate to ToDate in the given Mode. When MyLedgerGroup
        /// is given, only rows with that ledger group id are kept. Unlike the HSN methods, Mode has
        /// no default.
        /// </summary>
        public HttpResponseMessage ProfitnLossold(int FromDate, int ToDate, string Mode, string MyLedgerGroup)
        {
            using (IDbConnection db = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Reads the stock valuation setting first because it decides which stock rows are
                // added below. A value other than Manual, LastPurchaseRate or AverageRate adds no
                // stock rows at all.
                string StockMethod = db.ExecuteScalar("SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Stock Valuation Method';").ToString();
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                List<ModReportTrading> Accounts = db.Query<ModReportTrading>("SELECT IIf(res.Nature='L' Or res.Nature='A','Balance Sheet','Profit & Loss') AS Nature, res.LedgerGpName AS LedgerGroup, res.LedgerName AS Ledger,res.LedgerId,res.GroupId, Sum(res.Amount) AS Amount FROM(SELECT LedgerGroups.Nature, LedgerGroups.Name as LedgerGpName, Ledgers.Name as LedgerName,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, AccountsBooks.Amount FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(((LedgerGroups.Nature) = 'I' Or(LedgerGroups.Nature) = 'E') AND((Vouchers.Status) > 0) AND((AccountsBooks.VoucherId)Is Not Null) AND((AccountsBooks." + Mode + ") = 1) AND((AccountsBooks.Dated) >= " + FromDate + " And(AccountsBooks.Dated) <=" + ToDate + ")) )  AS res WHERE(((res.Amount) <> 0)) GROUP BY res.LedgerGpName, res.LedgerName,res.LedgerId,res.GroupId, res.Nature;",
                    IsolationLevel.ReadUncommitted, null, true, null, System.Data.CommandType.Text
                    ).ToList();
                // Single modes read the per-mode ledger columns by suffix, while combined mode AB
                // adds the A and B columns explicitly.
                if (Mode != "AB")
                {
                    if (StockMethod == "Manual")
                    {
                        // In the Manual method, each ledger in group MHO13 whose Balance column
                        // for this mode is nonzero is added with that balance as a positive,
                        // opening-side amount.
                        var stockledger = db.Query<ModReportTrading>("SELECT 'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger, Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, Ledgers.Balance" + Mode + " as Amount FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id  WHERE(((Ledgers.GroupId) = 'MHO13') AND((Ledgers.Balance" + Mode + ") <> 0))"
                            , IsolationLevel.ReadUncommitted, null, true, null, System.Data.CommandType.Text
                            ).ToList();
                        if (stockledger.Count != 0)
                        {
                            foreach (ModReportTrading mod in stockledger)
                            {
                                Accounts.Add(mod);
                            }
                        }
                        // Closing values from the mode's Closing column are added negated, so
                        // closing stock offsets the opening side in the total below.
                        var stockledger1 = db.Query<ModReportTrading>("SELECT   'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, -1* Ledgers.Closing" + Mode + " as Amount FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id  WHERE(((Ledgers.GroupId) = 'MHO13') AND((Ledgers.Closing" + Mode + ") <> '0'))"
                           , IsolationLevel.ReadUncommitted, null, true, null, System.Data.CommandType.Text
                           ).ToList();
                        if (stockledger1.Count != 0)
                        {
                            foreach (ModReportTrading mod in stockledger1)
                            {
                                Accounts.Add(mod);
                            }
                        }
                    }
                    else if (StockMethod == "LastPurchaseRate" || StockMethod == "AverageRate")
                    {
                        // Opening stock is the closing stock at the end of the day before
                        // FromDate. The date is converted, moved back one day and reformatted as a
                        // yyyyMMdd integer, so the first of a month becomes the last day of the
                        // previous month.
                        int BackDate = int.Parse(Utility.ToDate(FromDate).AddDays(-1).ToString("yyyyMMdd"));
                        decimal OpeningStockValue = 0;
                        // Both stock values come from Utility.ClosingStock with the same method
                        // and mode, and a zero result adds no row.
                        OpeningStockValue = Utility.ClosingStock(db, BackDate, StockMethod, Mode);
                        if (OpeningStockValue != 0)
                        {
                            ModReportTrading modOpening = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = OpeningStockValue
                            };
                            Accounts.Add(modOpening);
                        }
                        decimal ClosingStock = 0;
                        // Closing stock at ToDate is added as a negative amount, matching the
                        // Manual branch. These built rows carry an empty LedgerId and GroupId.
                        ClosingStock = Utility.ClosingStock(db, ToDate, StockMethod, Mode);
                        if (ClosingStock != 0)
                        {
                            ModReportTrading modClosing = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = -1 * ClosingStock
                            };
                            Accounts.Add(modClosing);
                        }
                    }

                }
                else
                {
                    if (StockMethod == "Manual")
                    {
                        // Combined mode sums BalanceA and BalanceB per ledger, both in the nonzero
                        // filter and in the amount.
                        var stockledger = db.Query<ModReportTrading>("SELECT   'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, Ledgers.BalanceA+Ledgers.BalanceB  as Amount FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id  WHERE (((Ledgers.BalanceA+Ledgers.BalanceB)<>0) AND ((Ledgers.GroupId)='MHO13'))"
                            , IsolationLevel.ReadUncommitted, null, true, null, System.Data.CommandType.Text
                            ).ToList();
                        if (stockledger.Count != 0)
                        {
                            foreach (ModReportTrading mod in stockledger)
                            {
                                Accounts.Add(mod);
                            }
                        }
                        // ClosingA and ClosingB are cast to money before they are added, so they
                        // sum numerically. The total is negated like the single-mode closing rows.
                        var stockledger1 = db.Query<ModReportTrading>("SELECT   'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, -1*(CAST(ClosingA AS money)+CAST(ClosingB AS money))  as Amount FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id  WHERE (((CAST(ClosingA AS money)+CAST(ClosingB AS money))<>0) AND ((Ledgers.GroupId)='MHO13'))"
                           , IsolationLevel.ReadUncommitted, null, true, null, System.Data.CommandType.Text
                           ).ToList();
                        if (stockledger1.Count != 0)
                        {
                            foreach (ModReportTrading mod in stockledger1)
                            {
                                Accounts.Add(mod);
                            }
                        }
                    }
                    else if (StockMethod == "LastPurchaseRate" || StockMethod == "AverageRate")
                    {
                        decimal OpeningStockValue = 0;
                        // In combined mode too, opening stock is valued at the end of the day before
                        // FromDate.
                        int BackDate = int.Parse(Utility.ToDate(FromDate).AddDays(-1).ToString("yyyyMMdd"));
                        // Mode is "AB" here, so Utility.ClosingStock receives the combined suffix.
                        OpeningStockValue = Utility.ClosingStock(db, BackDate, StockMethod, Mode);
                        if (OpeningStockValue != 0)
                        {
                            ModReportTrading modOpening = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = OpeningStockValue
                            };
                            Accounts.Add(modOpening);
                        }
                        decimal ClosingStock = 0;
                        ClosingStock = Utility.ClosingStock(db, ToDate, StockMethod, Mode);
                        if (ClosingStock != 0)
                        {
                            ModReportTrading modClosing = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = -1 * ClosingStock
                            };
                            Accounts.Add(modClosing);
                        }
                    }
                }
                // The balancing row is considered only when at least one row exists.
                if (Accounts.Count != 0)
                {
                    // A negative total is labelled Profit and a positive one Loss. In both cases
                    // the new row's Amount is the total negated, so all rows then sum to zero. For
                    // example, a total of -500 adds Profit 500, and a total of 300 adds Loss -300.
                    decimal decdiffsum = Accounts.Sum(s => s.Amount);
                    if (decdiffsum < 0)
                    {
                        ModReportTrading modCapital = new ModReportTrading()
                        {
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Profit",
                            LedgerId = "",
                            GroupId = "",
                            Amount = decdiffsum * -1
                        };
                        if (decdiffsum != 0)
                            Accounts.Add(modCapital);

                    }
                    else
                    {
                        ModReportTrading modCapital = new ModReportTrading()
                        {
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Loss",
                            LedgerId = "",
                            GroupId = "",
                            Amount = decdiffsum * -1
                        };
                        // A zero total reaches this branch, but the guard skips the row, so a
                        // break-even period gets no Profit/Loss row.
                        if (decdiffsum != 0)
                            Accounts.Add(modCapital);
                    }
                }
                // The filter runs after balancing and matches on GroupId. Stock and Profit/Loss
                // rows built in code have an empty GroupId, so they drop out whenever a filter is
                // given.
                if (!string.IsNullOrEmpty(MyLedgerGroup))
                {
                    Accounts = Accounts.Where(o => o.GroupId == MyLedgerGroup).ToList();
                }

                // Projects the output fields in a fixed order. Nature is empty for the Profit/Loss
                // row.
                string returnstr = JsonConvert.SerializeObject(
               Accounts.Select(s => new
               {
                   s.LedgerGroup,
                   s.Ledger,
                   s.LedgerId,
                   s.GroupId,
                   s.Amount,
                   s.Nature
               }), Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                // The serialized text is sent as UTF-8 application/json content directly, so Web
                // API content negotiation is not applied.
                var responseMessage = Request.CreateResponse(HttpStatusCode.OK);
                responseMessage.Content = new StringContent(returnstr, System.Text.Encoding.UTF8, "application/json");
                return responseMessage;
            }
        }
    }
}
