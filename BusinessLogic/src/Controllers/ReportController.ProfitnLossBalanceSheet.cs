/*
 * Builds two accounting reports from ledger entries in a SQL Server database read through Dapper,
 * returned as JSON over HTTP: a profit-and-loss statement for a date range and a balance sheet as
 * at an end date, plus a slimmer balance-sheet variant. Each method opens its own connection and
 * reads the stock valuation method from ControlRooms. It then maps the Mode text to a book suffix
 * (A, B or AB) that is spliced into column names and queries per-ledger sums. Stock rows are
 * appended next, either read from ledger balance and closing columns (Manual) or computed by
 * Utility.ClosingStock for the rate methods. A balancing Profit or Loss row makes the list sum to
 * zero, an optional group filter is applied last, and a projection of the rows is serialized.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Returns profit-and-loss rows for entries dated from FromDate to ToDate inclusive, both
        /// ints in yyyyMMdd form, as the day-before arithmetic below shows by formatting back with
        /// that pattern. Mode picks the book (Business, Personal or Mix), and a non-empty
        /// MyLedgerGroup keeps only rows whose GroupId equals it. The response is 400 for an
        /// unknown mode; otherwise it is 200 with a JSON array, which is empty when nothing
        /// matches.
        /// </summary>
        public HttpResponseMessage ProfitnLoss(int FromDate, int ToDate, string Mode, string MyLedgerGroup)
        {
            // The connection string is derived from the incoming request, and the using block
            // disposes the connection on every return path, including the early BadRequest.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                // Reads the configured stock valuation method. The code below acts on "Manual",
                // "LastPurchaseRate" and "AverageRate", and any other value adds no stock rows.
                // The setting row must exist, because the scalar result is dereferenced by
                // ToString.
                var SVMethod = db.ExecuteScalar<string>(
              "SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Stock Valuation Method';").ToString();
                // Maps the caller's book name to the suffix used in column names: "Business" gives
                // "A", "Personal" gives "B" and "Mix" gives "AB". Values already given as A, B or
                // AB pass through unchanged.
                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                // Only the three suffixes get past this check. This matters because Mode is
                // concatenated into column names such as AccountsBooks.A or Ledgers.ClosingB in
                // the queries below.
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                List<ModReportTrading> Accounts = db.Query<ModReportTrading>(
         "SELECT IIf(res.Nature='L' Or res.Nature='A','Balance Sheet','Profit & Loss') AS Nature, res.Nature as LedgerGpNature,res.DisplayIndex, res.LedgerGpName AS LedgerGroup, res.LedgerName AS Ledger,res.LedgerId,res.GroupId, Sum(res.Amount) AS Amount FROM(SELECT LedgerGroups.Nature,LedgerGroups.DisplayIndex, LedgerGroups.Name as LedgerGpName, Ledgers.Name as LedgerName,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, AccountsBooks.Amount FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(((LedgerGroups.Nature) = 'I' Or(LedgerGroups.Nature) = 'E') AND((Vouchers.Status) > 0) AND((AccountsBooks.VoucherId)Is Not Null) AND((AccountsBooks."
                + Mode + ") = 1) AND((AccountsBooks.Dated) >= " + FromDate + "" +
         " And(AccountsBooks.Dated) <=" + ToDate + ")) ) "
         + " AS res WHERE(((res.Amount) <> 0)) GROUP BY res.LedgerGpName, res.LedgerName,res.LedgerId,res.GroupId, res.Nature,res.DisplayIndex;", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();

                // Stock is added in two forms: an opening figure as an expense-side row, and a
                // negated closing figure as an income-side row with DisplayIndex 2. The
                // single-book and combined branches differ only in which columns they read.
                if (Mode != "AB")
                {
                    if (SVMethod == "Manual")
                    {

                        // Manual valuation: each ledger in group 'MHO13' with a non-zero Balance
                        // column for this book becomes an 'E' row under STOCK-IN-HAND, with that
                        // balance as its amount.
                        var MyStock = db.Query<ModReportTrading>(
           "SELECT 'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger, Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, Ledgers.Balance"
            + Mode + " as Amount, 'E' as LedgerGpNature FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
                " WHERE(((Ledgers.GroupId) = 'MHO13') AND((Ledgers.Balance" + Mode + ") <> 0))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock)
                            {
                                Accounts.Add(Stock);
                            }
                        }

                        // Closing stock from the Closing column is negated. A closing value of 400
                        // therefore enters the list as -400 and lowers the total that decides
                        // Profit or Loss below.
                        var MyStock1 = db.Query<ModReportTrading>(
      "SELECT   'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, -1* Ledgers.Closing"
       + Mode + " as Amount, 'I' as LedgerGpNature,2 as DisplayIndex FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
           " WHERE(((Ledgers.GroupId) = 'MHO13') AND((Ledgers.Closing" + Mode + ") <> '0'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock1.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock1)
                            {
                                Accounts.Add(Stock);
                            }
                        }


                    }
                    else if (SVMethod == "LastPurchaseRate" || SVMethod == "AverageRate")
                    {
                        // For the rate methods, opening stock is valued as at the day before
                        // FromDate. The int date becomes a DateTime, moves back one day and is
                        // formatted back to a yyyyMMdd int, so the first day of a month becomes
                        // the last day of the previous month, across year boundaries too.
                        DateTime GetDate = Utility.ToDate(FromDate);
                        GetDate = GetDate.AddDays(-1);
                        int StartDate = int.Parse(GetDate.ToString("yyyyMMdd")); decimal ClosingStockAmount = 0;
                        ClosingStockAmount = Utility.ClosingStock(db, StartDate, SVMethod, Mode);
                        // Utility.ClosingStock receives the connection, the date, the method name
                        // and the book suffix; a zero result adds no row.
                        if (ClosingStockAmount != 0)
                        {
                            // The computed figure has no ledger behind it, so LedgerId and GroupId
                            // are empty strings. With a non-empty MyLedgerGroup, this row is
                            // filtered out at the end.
                            ModReportTrading CStock = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = ClosingStockAmount,
                                LedgerGpNature = "E"
                            };
                            Accounts.Add(CStock);
                        }

                        decimal ClosingStockAmount1 = 0;
                        // Closing stock is valued at ToDate itself and negated, mirroring the
                        // Manual branch's closing row.
                        ClosingStockAmount1 = Utility.ClosingStock(db, ToDate, SVMethod, Mode);
                        if (ClosingStockAmount1 != 0)
                        {
                            ModReportTrading CStock1 = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = -1 * ClosingStockAmount1,
                                LedgerGpNature = "I",
                                DisplayIndex = 2,
                            };

                            Accounts.Add(CStock1);
                        }
                    }
                }
                else
                {
                    // The combined book reads both the A and B columns and adds them per ledger,
                    // rather than splicing Mode into the column name.
                    if (SVMethod == "Manual")
                    {
                        var MyStock = db.Query<ModReportTrading>(
          "SELECT   'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, Ledgers.BalanceA+Ledgers.BalanceB  as Amount, 'E' as LedgerGpNature FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
          " WHERE (((Ledgers.BalanceA+Ledgers.BalanceB)<>0) AND ((Ledgers.GroupId)='MHO13'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock)
                            {
                                Accounts.Add(Stock);
                            }
                        }

                        // Closing values are cast to money before adding, and the sum is negated.
                        // For example, ClosingA 300 and ClosingB 100 give an 'I' row of -400.
                        var MyStock1 = db.Query<ModReportTrading>(
  "SELECT   'Profit & Loss' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,Ledgers.Id as LedgerId,Ledgers.GroupId as GroupId, -1*(CAST(ClosingA AS money)+CAST(ClosingB AS money))  as Amount, 'I' as LedgerGpNature,2 as DisplayIndex FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
      " WHERE (((CAST(ClosingA AS money)+CAST(ClosingB AS money))<>0) AND ((Ledgers.GroupId)='MHO13'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock1.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock1)
                            {
                                Accounts.Add(Stock);
                            }
                        }
                    }
                    else if (SVMethod == "LastPurchaseRate" || SVMethod == "AverageRate")
                    {
                        decimal ClosingStockAmount = 0;
                        // In the combined book, opening stock is valued at the day before FromDate,
                        // as in the single-book branch.
                        DateTime GetDate = Utility.ToDate(FromDate);
                        GetDate = GetDate.AddDays(-1);
                        int StartDate = int.Parse(GetDate.ToString("yyyyMMdd"));
                        // Here Mode is "AB", so Utility.ClosingStock receives the combined suffix
                        // rather than one book's.
                        ClosingStockAmount = Utility.ClosingStock(db, StartDate, SVMethod, Mode);
                        if (ClosingStockAmount != 0)
                        {
                            ModReportTrading CStock = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = ClosingStockAmount,
                                LedgerGpNature = "E"
                            };
                            Accounts.Add(CStock);
                        }

                        decimal ClosingStockAmount1 = 0;
                        ClosingStockAmount1 = Utility.ClosingStock(db, ToDate, SVMethod, Mode);
                        if (ClosingStockAmount1 != 0)
                        {
                            ModReportTrading CStock1 = new ModReportTrading()
                            {
                                Nature = "Profit & Loss",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                GroupId = "",
                                Amount = -1 * ClosingStockAmount1,
                                LedgerGpNature = "I",
                                DisplayIndex = 2,
                            };

                            Accounts.Add(CStock1);
                        }
                    }
                }
                // Balancing step: the sum of every row so far decides the result. A negative total
                // means Profit and a positive one means Loss, and the added row carries the
                // negated total, so the full list sums to zero. For example, rows summing to -300
                // add a Profit row of 300 (nature 'E', DisplayIndex 4); rows summing to 250 add a
                // Loss row of -250 (nature 'I', DisplayIndex 5).
                if (Accounts.Count != 0)
                {
                    decimal TBal = Accounts.Sum(s => s.Amount);
                    if (TBal < 0)
                    {
                        ModReportTrading Balance = new ModReportTrading()
                        {
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Profit",
                            LedgerId = "",
                            GroupId = "",
                            Amount = -1 * TBal,
                            LedgerGpNature = "E",
                            DisplayIndex = 4,
                        };
                        if (TBal != 0)
                        {
                            Accounts.Add(Balance);

                        }
                    }
                    else
                    {
                        ModReportTrading Balance = new ModReportTrading()
                        {
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Loss",
                            LedgerId = "",
                            GroupId = "",
                            Amount = -1 * TBal,
                            LedgerGpNature = "I",
                            DisplayIndex = 5,
                        };
                        // A zero total falls into this branch but adds no row, so a break-even
                        // period shows neither Profit nor Loss.
                        if (TBal != 0)
                        {
                            Accounts.Add(Balance);
                        }
                    }


                }
                // The filter runs after balancing. Rows with an empty GroupId, such as the
                // Profit/Loss row and computed stock rows, therefore drop out whenever a group is
                // requested, and the filtered list no longer has to sum to zero.
                if (!string.IsNullOrEmpty(MyLedgerGroup))
                {
                    Accounts = Accounts.Where(o => o.GroupId == MyLedgerGroup).ToList();
                }

                // Only the listed properties are serialized, with indentation. Properties that are
                // null are left out of each JSON object rather than written as null.
                string JsonData = JsonConvert.SerializeObject(Accounts.Select(s => new { s.LedgerGroup, s.Ledger, s.LedgerId, s.GroupId, s.Amount, s.Nature, s.LedgerGpNature, s.DisplayIndex }), Formatting.Indented,
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var response1 = Request.CreateResponse(HttpStatusCode.OK);
                // The JSON is written as UTF-8 content with an application/json type, bypassing
                // content negotiation.
                response1.Content = new StringContent(JsonData, Encoding.UTF8, "application/json");
                return response1;
            }
        }

        /// <summary>
        /// Returns balance-sheet rows as at ToDate. Balances are cumulative from the start of the
        /// books up to ToDate, since the main query has no lower date bound. Mode, the response
        /// codes and the MyLedgerGroup filter on GroupId behave as in ProfitnLoss.
        /// </summary>
        public HttpResponseMessage BalanceSheet(int FromDate, int ToDate, string Mode, string MyLedgerGroup)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                var SVMethod = db.ExecuteScalar<string>(
             "SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Stock Valuation Method';").ToString();


                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // Per-ledger sums for liability ('L') and asset ('A') groups in the chosen book,
                // dated on or before ToDate. Entries with no voucher are included along with those
                // on vouchers with Status above zero. Ledgers whose sum is zero are removed by
                // HAVING, and rows come out ordered by group name.
                List<ModReportTrading> Accounts = db.Query<ModReportTrading>(
         "SELECT res.GroupId,IIf(res.Nature='L' Or res.Nature='A','Balance Sheet','Profit & Loss') AS Nature, res.Nature as LedgerGpNature,res.DisplayIndex,res.LedgerGpName AS LedgerGroup, res.LedgerId, res.LedgerName AS Ledger, Sum(res.Amount) AS Amount FROM( SELECT Ledgers.GroupId as GroupId,LedgerGroups.Nature,LedgerGroups.DisplayIndex, LedgerGroups.Name as LedgerGpName, Ledgers.Id as LedgerId,Ledgers.Name as LedgerName, AccountsBooks.Amount FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(((LedgerGroups.Nature) = 'L' Or (LedgerGroups.Nature) = 'A') AND(AccountsBooks.VoucherId Is Null or   Vouchers.Status > 0)   AND((AccountsBooks."
         + Mode + ") = 1)   And(AccountsBooks.Dated) <= " + ToDate + ") ) "
         + " AS res GROUP BY res.GroupId,res.LedgerGpName,res.LedgerId, res.LedgerName, res.Nature,res.DisplayIndex HAVING(((Sum(res.Amount)) <> 0)) order by res.LedgerGpName ", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();


                // Sums the chosen book's entries that carry no voucher. Grouping by VoucherId and
                // the book flag, then keeping only the null-voucher, flag-set group, yields at
                // most one row, possibly none.
                List<ModReportAccount> DiffInOb = db.Query<ModReportAccount>(
                  "SELECT Sum(AccountsBooks.Amount) AS Amount FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id GROUP BY AccountsBooks.VoucherId, AccountsBooks."
                  + Mode + " HAVING(((AccountsBooks.VoucherId)Is Null) AND((AccountsBooks." + Mode + ") = 1))", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();

                // For every method other than Manual, stock valued at the day before the date from
                // Utility.StartDate joins these sums, so it counts toward the opening difference
                // below.
                if (SVMethod != "Manual")
                {

                    // Same day-before arithmetic as in ProfitnLoss, but anchored at the date
                    // returned by Utility.StartDate instead of FromDate.
                    DateTime GetDate = Utility.ToDate(Utility.StartDate(db));
                    GetDate = GetDate.AddDays(-1);
                    int StartDate = int.Parse(GetDate.ToString("yyyyMMdd")); decimal ClosingStockAmount = 0;
                    ClosingStockAmount = Utility.ClosingStock(db, StartDate, SVMethod, Mode);
                    if (ClosingStockAmount != 0)
                    {
                        ModReportAccount CStock = new ModReportAccount()
                        {
                            Amount = ClosingStockAmount,
                        };
                        DiffInOb.Add(CStock);
                    }
                }

                // Closing stock at ToDate is appended as an asset row ('A') under STOCK-IN-HAND;
                // unlike the profit-and-loss report, there is no opening stock row here.
                if (Mode != "AB")
                {
                    if (SVMethod == "Manual")
                    {
                        // Manual valuation reads this book's Closing column from each ledger in
                        // group 'MHO13' whose value is not '0'. It keeps the ledger's GroupId, so
                        // the row survives a MyLedgerGroup filter on that group.
                        var MyStock = db.Query<ModReportTrading>(
           "SELECT  Ledgers.GroupId as GroupId, 'Balance Sheet' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Id as LedgerId,Ledgers.Name  AS Ledger,'A' as LedgerGpNature , Ledgers.Closing"
            + Mode + " as Amount,LedgerGroups.Nature,LedgerGroups.DisplayIndex FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
                " WHERE(((Ledgers.GroupId) = 'MHO13') AND((Ledgers.Closing" + Mode + ") <> '0'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock)
                            {
                                Accounts.Add(Stock);
                            }
                        }


                    }
                    else if (SVMethod == "LastPurchaseRate" || SVMethod == "AverageRate")
                    {
                        decimal ClosingStockAmount = 0;
                        ClosingStockAmount = Utility.ClosingStock(db, ToDate, SVMethod, Mode);
                        if (ClosingStockAmount != 0)
                        {
                            // The computed row uses DisplayIndex 9 and empty ids, so a
                            // MyLedgerGroup filter removes it.
                            ModReportTrading CStock = new ModReportTrading()
                            {
                                GroupId = "",
                                Nature = "Balance Sheet",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                Amount = ClosingStockAmount,
                                LedgerGpNature="A",
                                DisplayIndex=9,
                            };
                            Accounts.Add(CStock);
                        }



                    }
                }
                else
                {
                    if (SVMethod == "Manual")
                    {
                        // Combined book: ClosingA and ClosingB are cast to money and added per
                        // ledger, and ledgers whose sum is zero are skipped.
                        var MyStock = db.Query<ModReportTrading>(
         "SELECT Ledgers.GroupId,  'Balance Sheet' as Nature,'STOCK-IN-HAND' as LedgerGroup, Ledgers.Id as LedgerId , Ledgers.Name  AS Ledger,'A' as LedgerGpNature ,CAST(ClosingA AS money)+CAST(ClosingB AS money)  as Amount,LedgerGroups.Nature,LedgerGroups.DisplayIndex FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
         " WHERE (((CAST(ClosingA AS money)+CAST(ClosingB AS money))<>0) AND ((Ledgers.GroupId)='MHO13'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock)
                            {
                                Accounts.Add(Stock);
                            }
                        }
                    }
                    else if (SVMethod == "LastPurchaseRate" || SVMethod == "AverageRate")
                    {
                        decimal ClosingStockAmount = 0;
                        ClosingStockAmount = Utility.ClosingStock(db, ToDate, SVMethod, Mode);
                        if (ClosingStockAmount != 0)
                        {
                            ModReportTrading CStock = new ModReportTrading()
                            {
                                GroupId = "",
                                Nature = "Balance Sheet",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                LedgerId = "",
                                Amount = ClosingStockAmount,
                                LedgerGpNature = "A",
                                DisplayIndex = 9,
                            };
                            Accounts.Add(CStock);
                        }
                    }
                }
                // Total stays zero when the opening query returned no rows and no stock figure was
                // added.
                decimal Total = 0;
                if (DiffInOb.Count != 0)
                {
                    Total = DiffInOb.Sum(t => t.Amount);
                }
                // A non-zero opening sum becomes a 'Difference in Opening Balances' liability row
                // with the negated total and DisplayIndex 12. For example, opening entries of 500
                // plus opening stock of 200 give a row of -700.
                if (Total != 0)
                {
                    ModReportTrading DIOB = new ModReportTrading()
                    {
                        GroupId="",
                        Nature = "",
                        LedgerGroup = "Diff",
                        Ledger = "Difference in Opening Balances",
                        LedgerId = "",
                        Amount = -1 * Total,
                        LedgerGpNature = "L",
                        DisplayIndex = 12,
                    };
                    Accounts.Add(DIOB);
                }
                // Balancing step with the opposite sign rule to ProfitnLoss. A positive total adds
                // a Profit row ('L', DisplayIndex 2) and a negative one a Loss row ('A',
                // DisplayIndex 10), each carrying the negated total so the list sums to zero. For
                // example, a total of 120 adds Profit -120, a total of -80 adds Loss 80, and zero
                // adds nothing.
                if (Accounts.Count != 0)
                {
                    decimal TBal = Accounts.Sum(s => s.Amount);
                    if (TBal > 0)
                    {
                        ModReportTrading Balance = new ModReportTrading()
                        {
                            GroupId = "",
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Profit",
                            LedgerId = "",
                            Amount = -1 * TBal,
                            LedgerGpNature = "L",
                            DisplayIndex = 2,
                        };
                        if (TBal != 0)
                        {
                            Accounts.Add(Balance);

                        }
                    }
                    else
                    {
                        ModReportTrading Balance = new ModReportTrading()
                        {
                            GroupId = "",
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Loss",
                            LedgerId = "",
                            Amount = -1 * TBal,
                            LedgerGpNature = "A",
                            DisplayIndex = 10,
                        };
                        if (TBal != 0)
                        {
                            Accounts.Add(Balance);
                        }
                    }


                }




                // As in ProfitnLoss, rows with an empty GroupId, including the balancing and
                // opening-difference rows, are dropped when a group is requested.
                if (!string.IsNullOrEmpty(MyLedgerGroup))
                {
                    Accounts = Accounts.Where(o => o.GroupId == MyLedgerGroup).ToList();
                }

                // Nature is not part of this projection; callers get LedgerGpNature and
                // DisplayIndex to place each row.
                string JsonData = JsonConvert.SerializeObject(Accounts.Select(s => new { s.GroupId, s.LedgerGroup, s.LedgerId, s.Ledger, s.Amount,s.LedgerGpNature ,s.DisplayIndex }), Formatting.Indented,
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var response1 = Request.CreateResponse(HttpStatusCode.OK);
                response1.Content = new StringContent(JsonData, Encoding.UTF8, "application/json");
                return response1;
            }
        }

        /// <summary>
        /// Builds the same balance sheet with fewer fields. Rows carry only Nature, group name,
        /// ledger name and amount, and the MyLedgerGroup filter compares the group name instead of
        /// GroupId. The JSON holds only LedgerGroup, Ledger and Amount, and results are not
        /// ordered.
        /// </summary>
        public HttpResponseMessage BalanceSheetold(int FromDate, int ToDate, string Mode, string MyLedgerGroup)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(this.Request)))
            {
                var SVMethod = db.ExecuteScalar<string>(
             "SELECT ControlRooms.SelectedValue FROM ControlRooms WHERE ControlRooms.Feature = 'Stock Valuation Method';").ToString();


                Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                if (Mode != "A" && Mode != "B" && Mode != "AB")
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                // Same selection as BalanceSheet's main query, but grouped by group name, ledger
                // name and nature only. Two ledgers with the same name in one group are therefore
                // merged into one row.
                List<ModReportTrading> Accounts = db.Query<ModReportTrading>(
         "SELECT IIf(res.Nature='L' Or res.Nature='A','Balance Sheet','Profit & Loss') AS Nature, res.LedgerGpName AS LedgerGroup, res.LedgerName AS Ledger, Sum(res.Amount) AS Amount FROM( SELECT LedgerGroups.Nature, LedgerGroups.Name as LedgerGpName, Ledgers.Name as LedgerName, AccountsBooks.Amount FROM((AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(((LedgerGroups.Nature) = 'L' Or (LedgerGroups.Nature) = 'A') AND(AccountsBooks.VoucherId Is Null or   Vouchers.Status > 0)   AND((AccountsBooks."
         + Mode + ") = 1)   And(AccountsBooks.Dated) <= " + ToDate + ") ) "
         + " AS res GROUP BY res.LedgerGpName, res.LedgerName, res.Nature HAVING(((Sum(res.Amount)) <> 0))", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();


                // At most one row: the sum of this book's entries that have no voucher, as in
                // BalanceSheet.
                List<ModReportAccount> DiffInOb = db.Query<ModReportAccount>(
                  "SELECT Sum(AccountsBooks.Amount) AS Amount FROM(AccountsBooks LEFT JOIN Ledgers ON AccountsBooks.Ledger_Id = Ledgers.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id GROUP BY AccountsBooks.VoucherId, AccountsBooks."
                  + Mode + " HAVING(((AccountsBooks.VoucherId)Is Null) AND((AccountsBooks." + Mode + ") = 1))", IsolationLevel.ReadUncommitted, null, true, null, null).ToList();

                // Stock at the day before the Utility.StartDate date is added to the opening sums
                // for any method other than Manual.
                if (SVMethod != "Manual")
                {

                    DateTime GetDate = Utility.ToDate(Utility.StartDate(db));
                    GetDate = GetDate.AddDays(-1);
                    int StartDate = int.Parse(GetDate.ToString("yyyyMMdd")); decimal ClosingStockAmount = 0;
                    ClosingStockAmount = Utility.ClosingStock(db, StartDate, SVMethod, Mode);
                    if (ClosingStockAmount != 0)
                    {
                        ModReportAccount CStock = new ModReportAccount()
                        {
                            Amount = ClosingStockAmount,
                        };
                        DiffInOb.Add(CStock);
                    }
                }

                if (Mode != "AB")
                {
                    if (SVMethod == "Manual")
                    {
                        // Manual stock rows carry only Nature, the group label, the ledger name
                        // and this book's closing amount.
                        var MyStock = db.Query<ModReportTrading>(
           "SELECT   'Balance Sheet' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger , Ledgers.Closing"
            + Mode + " as Amount FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
                " WHERE(((Ledgers.GroupId) = 'MHO13') AND((Ledgers.Closing" + Mode + ") <> '0'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock)
                            {
                                Accounts.Add(Stock);
                            }
                        }


                    }
                    else if (SVMethod == "LastPurchaseRate" || SVMethod == "AverageRate")
                    {
                        decimal ClosingStockAmount = 0;
                        ClosingStockAmount = Utility.ClosingStock(db, ToDate, SVMethod, Mode);
                        if (ClosingStockAmount != 0)
                        {
                            // Computed closing stock at ToDate has no ids or display fields, which
                            // does not matter here because the output holds only LedgerGroup,
                            // Ledger and Amount.
                            ModReportTrading CStock = new ModReportTrading()
                            {
                                Nature = "Balance Sheet",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                Amount = ClosingStockAmount,
                            };
                            Accounts.Add(CStock);
                        }



                    }
                }
                else
                {
                    if (SVMethod == "Manual")
                    {
                        var MyStock = db.Query<ModReportTrading>(
         "SELECT   'Balance Sheet' as Nature,'STOCK-IN-HAND' as LedgerGroup , Ledgers.Name  AS Ledger ,CAST(ClosingA AS money)+CAST(ClosingB AS money)  as Amount FROM Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
         " WHERE (((CAST(ClosingA AS money)+CAST(ClosingB AS money))<>0) AND ((Ledgers.GroupId)='MHO13'))", IsolationLevel.ReadUncommitted).ToList();
                        if (MyStock.Count != 0)
                        {
                            foreach (ModReportTrading Stock in MyStock)
                            {
                                Accounts.Add(Stock);
                            }
                        }
                    }
                    else if (SVMethod == "LastPurchaseRate" || SVMethod == "AverageRate")
                    {
                        decimal ClosingStockAmount = 0;
                        ClosingStockAmount = Utility.ClosingStock(db, ToDate, SVMethod, Mode);
                        if (ClosingStockAmount != 0)
                        {
                            ModReportTrading CStock = new ModReportTrading()
                            {
                                Nature = "Balance Sheet",
                                LedgerGroup = "STOCK-IN-HAND",
                                Ledger = "Stock",
                                Amount = ClosingStockAmount,
                            };
                            Accounts.Add(CStock);
                        }
                    }
                }
                decimal Total = 0;
                if (DiffInOb.Count != 0)
                {
                    Total = DiffInOb.Sum(t => t.Amount);
                }
                if (Total != 0)
                {
                    // The opening difference is added with the negated total, as in BalanceSheet,
                    // but without ids, nature or display index.
                    ModReportTrading DIOB = new ModReportTrading()
                    {
                        Nature = "",
                        LedgerGroup = "Diff",
                        Ledger = "Difference in Opening Balances",
                        Amount = -1 * Total,
                    };
                    Accounts.Add(DIOB);
                }
                // Balancing follows BalanceSheet's sign rule: a positive total gives Profit and a
                // negative one gives Loss, both carrying the negated total; zero adds nothing.
                if (Accounts.Count != 0)
                {
                    decimal TBal = Accounts.Sum(s => s.Amount);
                    if (TBal > 0)
                    {
                        ModReportTrading Balance = new ModReportTrading()
                        {
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Profit",
                            Amount = -1 * TBal,
                        };
                        if (TBal != 0)
                        {
                            Accounts.Add(Balance);

                        }
                    }
                    else
                    {
                        ModReportTrading Balance = new ModReportTrading()
                        {
                            Nature = "",
                            LedgerGroup = "Profit/Loss",
                            Ledger = "Loss",
                            Amount = -1 * TBal,
                        };
                        if (TBal != 0)
                        {
                            Accounts.Add(Balance);
                        }
                    }


                }




                // Matching on the group name means a request for "Profit/Loss", "Diff" or
                // "STOCK-IN-HAND" also returns the rows added under those labels.
                if (!string.IsNullOrEmpty(MyLedgerGroup))
                {
                    Accounts = Accounts.Where(o => o.LedgerGroup == MyLedgerGroup).ToList();
                }

                // Only three properties reach the JSON, and null ones are omitted from each
                // object.
                string JsonData = JsonConvert.SerializeObject(Accounts.Select(s => new { s.LedgerGroup, s.Ledger, s.Amount }), Formatting.Indented,
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var response1 = Request.CreateResponse(HttpStatusCode.OK);
                response1.Content = new StringContent(JsonData, Encoding.UTF8, "application/json");
                return response1;
            }
        }
    }
}
