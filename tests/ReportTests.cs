/*
 * Integration tests that drive a running server over HTTP and check the JSON that its report,
 * rewrite, merge and export endpoints return for data each test posts first. Tests create groups,
 * ledgers, items and vouchers through the shared fixture. They tag names with a per-instance
 * suffix so their rows can be picked out of reports that also hold other tests' data, and they
 * read results through Get, which fails on any non-200 status before parsing. Two builders supply
 * larger data sets: Books posts one fixed set of books once per process and caches it in a static
 * field under a lock, while Trade posts a fresh purchase, sale, receipt and TCS sale on each call.
 * The Books(report, ...) overload and Headers fill in a default year range and mode, which callers
 * can override, and the one test that changes a global setting through Execute puts it back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit gives every class in the "Server" collection the same ServerFixture instance and does
    /// not run those classes in parallel, so data posted by one test stays in the server for the
    /// tests that follow.
    /// </summary>
    [Collection("Server")]
    public class ReportTests
    {
        /// <summary>
        /// The shared fixture; every HTTP call, JSON parse and raw SQL statement here goes through
        /// it.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own six hex characters
        /// (the "N" format has no hyphens); Ledger appends them to names so a report row can be
        /// matched to the ledger this test made.
        /// </summary>
        private readonly string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);

        public ReportTests(ServerFixture server)
        {
            this.server = server;
            // Runs for every test, because the constructor runs once per test instance, before any
            // request the test makes.
            server.Login();
        }

        /// <summary>
        /// Sends a GET with the dictionary as Send's headers argument and parses the body as JSON,
        /// but only after asserting status 200, so a failing endpoint stops the test at this call
        /// rather than at a later cast.
        /// </summary>
        private JToken Get(string path, Dictionary<string, string> headers = null)
        {
            var response = server.Send(HttpMethod.Get, path, null, headers);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return server.Json(response);
        }

        /// <summary>
        /// Creates a group under "Primary" with nature "A" and returns its id; unlike Ledger it
        /// adds no suffix, so callers put the suffix into the name themselves.
        /// </summary>
        private string Group(string name)
        {
            return (string)server.Post("api/LedgerGroup", new { Name = name, Under = "Primary", Nature = "A" })["Id"];
        }

        /// <summary>
        /// Creates an active ledger (Status 1) with the suffix appended to its name and returns its
        /// id; balanceA and balanceB are sent as BalanceA and BalanceB, which the tests read back
        /// as opening amounts, and cityId is sent as City_Id.
        /// </summary>
        private string Ledger(string name, string groupId, decimal balanceA = 0, decimal balanceB = 0, string cityId = null)
        {
            return (string)server.Post("api/Ledger", new { Name = name + " " + suffix, GroupId = groupId, BalanceA = balanceA, BalanceB = balanceB, City_Id = cityId, Status = 1 })["Id"];
        }

        [Fact]
        public void CashLedgerGivesTheStatementOfTheCashLedgers()
        {
            // The 500 given here is the amount the report must show on this ledger's opening row.
            string cash = Ledger("Cash", "MHO16", balanceA: 500);

            var rows = Get("api/Report/CashLedger", new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "Business" } });

            // Single fails if the report lists this ledger's opening row more than once or not at
            // all.
            var opening = rows.Single(o => (string)o["LedgerId"] == cash);
            Assert.Equal("Opening Balance", (string)opening["FormatedNumber"]);
            Assert.Equal(500m, (decimal)opening["Amount"]);
        }

        [Fact]
        public void LedgerGroupGivesTheStatementOfEachLedgerOfTheGroup()
        {
            // A fresh group, so the report filtered by its id can only hold the two ledgers posted
            // below.
            string group = Group("Group " + suffix);
            Ledger("Anil", group, balanceA: 500);
            Ledger("Sunil", group, balanceA: -200);

            var rows = Get("api/Report/LedgerGroup", new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "LedgerId", group }, { "Mode", "Business" } });

            // Exactly two rows, one per ledger, with the negative opening amount kept as -200.
            Assert.Equal(2, rows.Count());
            Assert.Contains(rows, o => (string)o["LedgerName"] == "Anil " + suffix && (decimal)o["Amount"] == 500m);
            Assert.Contains(rows, o => (string)o["LedgerName"] == "Sunil " + suffix && (decimal)o["Amount"] == -200m);
        }

        [Fact]
        public void RewritingTheBillsWritesEachOpeningBillOnce()
        {
            // Posted directly rather than through Ledger so that MaintainBalanceAdjustment can be
            // set; the 300 opening balance gives the ledger its opening bill.
            string party = (string)server.Post("api/Ledger", new { Name = "Bills " + suffix, GroupId = Group("Bills " + suffix), BalanceA = 300m, MaintainBalanceAdjustment = 1 })["Id"];

            // The rewrite is a GET whose body is ignored; only the 200 status that Get asserts is
            // checked.
            Get("api/ReWrite/Adjustment");

            // Single asserts the rewrite leaves exactly one adjustment of 300, not a second copy
            // of the opening bill.
            Assert.Equal(300m, (decimal)Get("api/Ledger/" + party)["Adjustments"].Single()["Amount"]);
        }

        [Fact]
        public void LedgerBalanceOfDebtorsAndCreditorsListsThePartiesOnly()
        {
            string party = Ledger("Debtor", "MHO20");
            string cash = Ledger("Till", "MHO16");

            // GroupId is a comma-separated list of two group ids; the ledger posted as Till sits
            // in a third group and must be absent.
            var rows = Get("api/Report/LedgerBalance", new Dictionary<string, string> { { "GroupId", "MHO20,MHO23" }, { "ToDate", "20230331" }, { "IncludeChild", "1" }, { "Mode", "Business" } });

            Assert.Contains(rows, o => (string)o["Id"] == party);
            Assert.DoesNotContain(rows, o => (string)o["Id"] == cash);
        }

        [Fact]
        public void LedgerBalanceLeavingOutTheDebtorsLeavesOutThoseAllowedBothWays()
        {
            // AllowPS is set on a ledger inside the group being excluded; the assertion checks
            // that this flag does not bring it back into the list.
            string party = (string)server.Post("api/Ledger", new { Name = "Both " + suffix, GroupId = "MHO20", AllowPS = true, Status = 1 })["Id"];

            // The leading "!" on the group id is what this call exercises: the ledger in that
            // group must not be in the result.
            var rows = Get("api/Report/LedgerBalance", new Dictionary<string, string> { { "GroupId", "!MHO20" }, { "ToDate", "20230331" }, { "IncludeChild", "1" }, { "Mode", "A" } });

            Assert.DoesNotContain(rows, o => (string)o["Id"] == party);
        }

        [Fact]
        public void LedgerBalanceAsOfADateLeavesOutLaterPostings()
        {
            string party = Ledger("Dues", "MHO20", balanceA: 500);
            // A voucher dated after the report's ToDate, with one meta line posting 150 against a
            // new ledger.
            server.Post("api/Voucher", new { VoucherSeriesId = "MHO5", VoucherDate = 20220520, Dated = 20220520, Ledger_Id = party, Amount = 150m, Metas = new[] { new { Ledger_Id = Ledger("Safe", "MHO16"), Amount = 150m } } });

            var rows = Get("api/Report/LedgerBalance", new Dictionary<string, string> { { "GroupId", "MHO20" }, { "ToDate", "20220430" }, { "IncludeChild", "1" }, { "Mode", "A" } });

            // The 150 voucher falls after ToDate, so the balance stays at the 500 opening amount.
            Assert.Equal(500m, (decimal)rows.Single(o => (string)o["Id"] == party)["Balance"]);
        }

        [Fact]
        public void MergingTwoCitiesMovesTheLedgersOfOneToTheOther()
        {
            string kept = (string)server.Post("api/City", new { Name = "Surat " + suffix })["Id"];
            string merged = (string)server.Post("api/City", new { Name = "Udhna " + suffix })["Id"];
            // The ledger starts in the city that is about to be merged away.
            string ledger = Ledger("Ramesh", Group("Debtors " + suffix), cityId: merged);

            // ToMerge is joined with "|" and includes the city being kept as well as MergeWith, so
            // the assertions also check that the kept city survives its own merge.
            Get("api/Merge/City", new Dictionary<string, string> { { "ToMerge", kept + "|" + merged }, { "MergeWith", kept } });

            Assert.Equal(kept, (string)Get("api/Ledger/" + ledger)["City_Id"]);
            // A removed city reads back as a JSON null body rather than an error status, since Get
            // has already asserted 200.
            Assert.Equal(JTokenType.Null, Get("api/City/" + merged).Type);
            Assert.Equal(kept, (string)Get("api/City/" + kept)["Id"]);
        }

        [Fact]
        public void UpdateLedgerBalanceClearsTheOpeningAndKeepsTheVoucher()
        {
            string group = Group("Sundry " + suffix);
            // BalanceB 300 is the opening amount that shows as an account row with no voucher id.
            string party = Ledger("Party", group, balanceB: 300);
            string sales = Ledger("Sales", group);
            string tax = (string)server.Post("api/TaxCategory", new { Name = "Nil " + suffix, SaleLedgerId = sales })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Rice " + suffix, TaxCategoryId = tax })["Id"];
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1",
                VoucherDate = 20220501,
                Dated = 20220501,
                Ledger_Id = party,
                Amount = 200,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 1, Rate = 200, TaxableAmount = 200, Amount = 200 } }
            })["Id"];
            // Precondition: before the rewrite the 300 opening row exists with a null VoucherId,
            // so the later DoesNotContain shows that the rewrite removed it.
            Assert.Contains(Get("api/Ledger/" + party)["Accounts"], o => o["VoucherId"].Type == JTokenType.Null && (decimal)o["Amount"] == 300m);

            // The rewrite is run with Mode "Personal"; afterwards BalanceB must read as zero.
            Get("api/ReWrite/UpdateLedgerBalance", new Dictionary<string, string> { { "Mode", "Personal" } });

            var after = Get("api/Ledger/" + party);
            Assert.Equal(0m, (decimal)after["BalanceB"]);
            // No opening rows may be left, but the 200 sale voucher row must survive.
            Assert.DoesNotContain(after["Accounts"], o => o["VoucherId"].Type == JTokenType.Null);
            Assert.Contains(after["Accounts"], o => (string)o["VoucherId"] == voucher && (decimal)o["Amount"] == 200m);
        }

        /// <summary>
        /// Guards the one-time build of the books across test instances; it is static because xUnit
        /// makes a new class instance per test.
        /// </summary>
        private static readonly object BooksLock = new object();
        /// <summary>
        /// Null until Books first finishes; from then on it holds the ids of the posted books for
        /// the rest of the process.
        /// </summary>
        private static Dictionary<string, string> books;

        /// <summary>
        /// A sale by an agent to a party with a collector, a purchase with a rebate, a part receipt
        /// and a weighbridge slip, posted once for the report tests below.
        /// </summary>
        private Dictionary<string, string> Books()
        {
            // The lock makes the null check and the posting one step, so two callers cannot both
            // see null and post the books twice.
            lock (BooksLock)
            {
                // Later calls return the cached ids and post nothing, so every test that uses the
                // books sees the same vouchers.
                if (books != null) return books;
                var made = new Dictionary<string, string>();
                // Local helper that posts the body to api/<type> and returns the new Id as a
                // string.
                string Post(string type, object body) => (string)server.Post("api/" + type, body)["Id"];
                // Each entry is "name|groupId". Agent must come before Party, because Party's
                // PaymentCollectorId reads made["Agent"]; in any other order that lookup throws
                // KeyNotFoundException.
                foreach (var row in new[] { "Agent|MHO20", "Party|MHO20", "Supplier|MHO23", "Sales|MHO11", "Purchases|MHO12", "Cash|MHO16" })
                {
                    var f = row.Split('|');
                    // Names are "Books " plus the entry name, with no suffix, which is why the
                    // report checks below can match fixed names such as "Books Party".
                    made[f[0]] = Post("Ledger", new { Name = "Books " + f[0], GroupId = f[1], MaintainBalanceAdjustment = 1, PaymentCollectorId = f[0] == "Party" ? made["Agent"] : null, Status = 1 });
                }
                string tax = Post("TaxCategory", new { Name = "Books Nil", SaleLedgerId = made["Sales"], PurLedgerId = made["Purchases"] });
                made["Item"] = Post("Item", new { Name = "Books Item", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS", ItemGroup1 = Post("ItemGroup", new { Name = "Books Brand" }) });
                // Builds one item line from a quantity: Weight is ten times the quantity, and
                // Amount and TaxableAmount are a hundred times it. So Line(3, "Sales") has Weight
                // 30 and Amount 300, and Line(5, "Purchases") has Weight 50, the value the
                // MelvaVio check expects for the supplier; Rebate1 is always 2.
                object Line(decimal quantity, string ledger) => new { Serial = 1, ItemId = made["Item"], Quantity = quantity, StockQuantity = quantity, Weight = quantity * 10, Rate = 100m, Amount = quantity * 100, TaxableAmount = quantity * 100, Ledger_Id = made[ledger], VariantValue = 1m, Rebate1 = 2m, Remark2 = "" };
                // Builds a bill adjustment; DueDate is plain integer addition on the yyyyMMdd
                // number, so 20220611 gives 20220616. IsNew is 1 on the sale and purchase bills
                // and 0 on the receipt's entry against the sale's BK-S1.
                object Bill(string reffNo, decimal amount, int isNew, string ledger, int dated) => new { ReffNo = reffNo, Amount = amount, IsNew = isNew, LedgerId = made[ledger], Dated = dated, DueDate = dated + 5, Remark = "Books " + ledger };
                // A sale of 3 to Party carrying vehicle MH12BK11 and opening bill BK-S1 for 300;
                // its id is kept as "Sale".
                made["Sale"] = Post("Voucher", new { VoucherSeriesId = "MHO1", VoucherDate = 20220611, Dated = 20220611, Ledger_Id = made["Party"], Agent = made["Agent"], TransportVehicleNumber = "MH12BK11", Amount = 300m, Metas = new[] { Line(3, "Sales") }, Adjustments = new[] { Bill("BK-S1", 300, 1, "Party", 20220611) } });
                // The purchase of 5 from Supplier opens bill BK-P1 as -500; its id is not stored
                // because no check reads it.
                Post("Voucher", new { VoucherSeriesId = "MHO2", VoucherDate = 20220610, Dated = 20220610, Ledger_Id = made["Supplier"], ReferenceNumber = "BK-P1", Amount = 500m, Metas = new[] { Line(5, "Purchases") }, Adjustments = new[] { Bill("BK-P1", -500, 1, "Supplier", 20220610) } });
                // Takes 100 in cash from Party against BK-S1, leaving 200 of the 300 bill pending
                // in the outstanding checks; its id is stored for the interest check.
                made["Receipt"] = Post("Voucher", new { VoucherSeriesId = "MHO5", VoucherDate = 20220616, Dated = 20220616, Ledger_Id = made["Party"], Amount = 100m, Narration = "Books part", Metas = new[] { new { Ledger_Id = made["Cash"], Amount = 100m } }, Adjustments = new[] { Bill("BK-S1", -100, 0, "Party", 20220611) } });
                // Writes a weighbridge slip straight into the Kantas table with the fixed id
                // 'BK1', splicing in the Party and Item ids just posted; the Kanta tests find it
                // by that id and expect NetWeight 98.
                server.Execute("Insert into Kantas (Id, Number, FormatedNumber, Date, Dated, GDate, TDate, GTime, TTime, NumId, Ledger_Id, ItemId, VehicleNo, PartyWeight, GrossWeight, TareWeight, NetWeight, ReceiptWeight, DeductionWeight, Rate, Freight, GrossScale, Status) "
                    + "values ('BK1', 71, 'K-71', 20220611, 20220611, 20220611, 20220611, 0, 0, 71, '" + made["Party"] + "', '" + made["Item"] + "', 'MH12BK11', 100, 120, 20, 98, 97, 1, 50, 10, '1', 1)");
                // The ids are stored only after every post has succeeded; if one throws, books
                // stays null and the next call posts the books again.
                return books = made;
            }
        }

        /// <summary>
        /// Fetches api/Report/&lt;report&gt; with a default year range and Mode "A", then applies
        /// the extra arguments as name and value pairs, so a pair such as "Mode", "Personal"
        /// replaces the default. An odd count makes headers[i + 1] throw IndexOutOfRangeException.
        /// </summary>
        private JToken Books(string report, params string[] headers)
        {
            var all = new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "A" } };
            // Steps by two: even positions are names and odd positions are their values.
            for (int i = 0; i < headers.Length; i += 2) all[headers[i]] = headers[i + 1];
            return Get("api/Report/" + report, all);
        }

        [Fact]
        public void StockAndCopyReportsShowTheSaleAndThePurchase()
        {
            var ids = Books();

            var melva = Books("MelvaVio");
            // The sale shows as -3, an outward quantity, together with the vehicle number and the
            // item group posted in Books.
            Assert.Contains(melva, o => (string)o["Ledgers"] == "Books Party" && (string)o["VoucherGroupName"] == "Sale" && (decimal)o["Quantity"] == -3m && (string)o["VehicleNumber"] == "MH12BK11" && (string)o["ItemGroup"] == "Books Brand");
            Assert.Contains(melva, o => (string)o["Ledgers"] == "Books Supplier" && (decimal)o["Weight"] == 50m);
            // Literage 5 matches the purchase quantity, and Rebate1 2 comes from Line.
            var rebate = Books("SupplierInBillDiscount", "LedgerId", ids["Supplier"]).Single();
            Assert.Equal(new object[] { "Books Supplier", "Books Item", 5m, 2m }, new object[] { (string)rebate["BillTo"], (string)rebate["ItemName"], (decimal)rebate["Literage"], (decimal)rebate["Rebate1"] });
            // AsonDate picks the sale's day, and the row must carry the sale's 300 with a
            // Particular that starts with the item's name.
            var copy = Books("PurchaNakal", "AsonDate", "20220611");
            Assert.Contains(copy, o => (string)o["LedgerName"] == "Books Party" && (string)o["VoucherGroup"] == "Sale" && ((string)o["Particular"]).StartsWith("Books Item") && (decimal)o["Amount"] == 300m);
        }

        [Fact]
        public void OutstandingReportsShowTheBillsLeftToPay()
        {
            var ids = Books();

            var all = Books("OutstandingAll");
            // 300 billed less the 100 received leaves 200 pending on BK-S1.
            Assert.Contains(all, o => (string)o["LedgerId"] == ids["Party"] && (string)o["ReffNo"] == "BK-S1" && (decimal)o["Pending"] == 200m);
            // The purchase bill was opened as -500 and nothing was set against it, so it stays at
            // -500.
            Assert.Contains(all, o => (string)o["LedgerId"] == ids["Supplier"] && (string)o["ReffNo"] == "BK-P1" && (decimal)o["Pending"] == -500m);
            // The agent-wise report is asserted at the full 300 of BK-S1, not the 200 left after
            // the receipt.
            Assert.Contains(Books("AgentWiseOutstandingAll"), o => (string)o["AgentName"] == "Books Agent" && (string)o["ReffNo"] == "BK-S1" && (decimal)o["Pending"] == 300m);
            Assert.Equal(200m, (decimal)Books("CrissCrossOutstanding", "LedgerId", ids["Party"], "CrissCrossLedger", "Books Party", "OnlyPending", "Y").Single()["Pending"]);
            // Party was posted with Agent as its payment collector, so the collector's report
            // holds one row of 200 for Party.
            var collected = Books("PaymentCollectorOutstanding", "LedgerId", ids["Agent"]).Single();
            Assert.Equal(new object[] { "Books Party", "Books Agent", 200m }, new object[] { (string)collected["Ledger"], (string)collected["PaymentColl"], (decimal)collected["Amount"] });
            // 300 for the 5 days to the receipt, then 200 for the 288 days to the year's end, at 12% a year.
            var interest = Books("InterestCal", "LedgerId", ids["Party"], "AsonDate", "20230331", "Days", "365", "Rate", "12");
            // The values are read in report order and compared whole, so the row count is checked
            // too; 300 × 12% × 5 / 365 ≈ 0.493 rounds to 0.49, and 200 × 12% × 288 / 365 ≈ 18.937
            // rounds to 18.94.
            Assert.Equal(new[] { 0m, 0.49m, 18.94m }, interest.Select(o => (decimal)o["Interest"]).ToArray());
            // The last row belongs to the receipt, which starts the second period.
            Assert.Equal(ids["Receipt"], (string)interest.Last()["VoucherId"]);
        }

        [Fact]
        public void ABillSettledOnALaterDateIsNoLongerOutstanding()
        {
            // Uses only the defaults of the Books(report, ...) overload, not the cached books;
            // BalanceA 300 gives the ledger the opening bill that the adjustment below settles.
            string party = (string)server.Post("api/Ledger", new { Name = "Settled " + suffix, GroupId = "MHO20", BalanceA = 300m, MaintainBalanceAdjustment = 1, Status = 1 })["Id"];
            // A receipt of 300 with an adjustment of -300 against "Opening" leaves nothing pending
            // on that bill.
            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO5", VoucherDate = 20220520, Dated = 20220520, Ledger_Id = party, Amount = 300m, Metas = new[] { new { Ledger_Id = Ledger("Purse", "MHO16"), Amount = 300m } },
                Adjustments = new[] { new { ReffNo = "Opening", Amount = -300m, IsNew = 0, LedgerId = party, DueDate = 20220331, Remark = "" } },
            });

            // All three reports must drop the ledger once nothing is pending.
            Assert.DoesNotContain(Books("GroupOutstanding"), o => (string)o["LedgerId"] == party);
            Assert.Empty(Books("Outstanding", "LedgerId", party));
            Assert.DoesNotContain(Books("OutstandingAll"), o => (string)o["LedgerId"] == party);
        }

        [Fact]
        public void DetailOutstandingInPersonalModeListsThePersonalBill()
        {
            string party = (string)server.Post("api/Ledger", new { Name = "Personal " + suffix, GroupId = "MHO20", BalanceB = 400m, MaintainBalanceAdjustment = 1, Status = 1 })["Id"];

            // Mode "Personal" replaces the default "A", and Remark and ReffNo narrow the report to
            // the opening bill made from BalanceB.
            var rows = Books("DetailOutstanding", "LedgerId", party, "Remark", "", "ReffNo", "Opening", "Mode", "Personal");

            // The BalanceB of 400 must come back as the single row's amount.
            Assert.Equal(400m, (decimal)rows.Single()["Amount"]);
        }

        [Fact]
        public void FinalAccountsAndCashSummaryShowTheLedgersOfTheBooks()
        {
            var ids = Books();

            // An empty LedgerGroup is sent with the defaults; the purchase of 500 and the sale of
            // 300 from Books must appear with opposite signs.
            var profitLoss = Books("ProfitnLoss", "LedgerGroup", "");
            Assert.Contains(profitLoss, o => (string)o["LedgerId"] == ids["Purchases"] && (string)o["LedgerGroup"] == "PURCHASE ACCOUNTS" && (decimal)o["Amount"] == 500m);
            Assert.Contains(profitLoss, o => (string)o["LedgerId"] == ids["Sales"] && (decimal)o["Amount"] == -300m);
            var balanceSheet = Books("BalanceSheet", "LedgerGroup", "");
            // 300 sold less 100 received leaves Party at 200.
            Assert.Contains(balanceSheet, o => (string)o["LedgerId"] == ids["Party"] && (decimal)o["Amount"] == 200m);
            Assert.Contains(balanceSheet, o => (string)o["LedgerId"] == ids["Supplier"] && (string)o["LedgerGroup"] == "SUNDRY CREDITORS" && (decimal)o["Amount"] == -500m);
            // The receipt's cash leg appears on the debit side with the receipt's narration.
            Assert.Contains(Books("CashSummary"), o => (string)o["Ledger"] == "Books Cash" && (string)o["Narration"] == "Books part" && (decimal)o["Dr"] == 100m);
        }

        [Fact]
        public void KantaReportListsTheSlipsOfItsBook()
        {
            var ids = Books();

            // Found by the fixed id that the SQL insert in Books gave the slip.
            var slip = Books("Kanta").Single(o => (string)o["Id"] == "BK1");
            Assert.Equal(new object[] { "Books Party", "Books Item", 98m }, new object[] { (string)slip["Party"], (string)slip["Item"], (decimal)slip["NetWeight"] });
            // With Mode "B" in place of the default "A", the same slip must not appear.
            Assert.DoesNotContain(Books("Kanta", "Mode", "B"), o => (string)o["Id"] == "BK1");
        }

        [Fact]
        public void KantaOutstandingParchaNakalAndGroupLedgerPrintAsPdf()
        {
            var ids = Books();

            // Each tuple gives the export name, the LedgerId to send and the FromDate. Outstanding
            // gets Party's id and LedgerGroup gets a group id, while PurchaNakal is asked for the
            // sale's day only.
            foreach (var (export, ledger, from) in new[] { ("Kanta", "", "20220401"), ("Outstanding", ids["Party"], "20220401"), ("PurchaNakal", "", "20220611"), ("LedgerGroup", "MHO20", "20220401") })
            {
                var response = server.Send(HttpMethod.Get, "api/Export/" + export, null, new Dictionary<string, string>
                {
                    { "LedgerId", ledger }, { "LedgerId2", "" }, { "RegNo", "" }, { "CrissCrossLedger", "" }, { "Mode", "A" }, { "FromDate", from }, { "ToDate", "20220611" },
                });
                // The body text is passed as the failure message, so a server error shows in the
                // test output.
                Assert.True(response.StatusCode == HttpStatusCode.OK, export + ": " + server.Text(response));
                // The body is a JSON string, which Json.NET reads as base64 into bytes; the first
                // four bytes must spell the PDF signature.
                Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(server.Text(response)), 0, 4));
            }
        }

        [Fact]
        public void StockAndItemLedgerOfEveryGodownListTheItemsMoves()
        {
            // Trade posts fresh ledgers and an item under this test's suffix, so the rows below
            // belong to this test alone.
            var ids = Trade();

            // Godown "*" with empty group and variant filters; Headers adds the date range and
            // mode.
            var stock = Get("api/Report/Stock", Headers(new Dictionary<string, string> { { "Godown", "*" }, { "Group1", "" }, { "Group2", "" }, { "Group3", "" }, { "Group4", "" }, { "Variant", "" } })).Single(o => (string)o["Name"] == "Wheat " + suffix);
            Assert.Equal(ids["Item"], (string)stock["ItemId"]);
            // 10 bought and 3 sold leave 7 in stock.
            Assert.Equal(new[] { 10m, 3m, 7m }, new[] { (decimal)stock["InwardQty"], (decimal)stock["OutwardQty"], (decimal)stock["Quantity"] });

            var moves = Get("api/Report/ItemLedger", Headers(new Dictionary<string, string> { { "Godown", "*" }, { "ItemId", ids["Item"] } }));
            // The purchase comes before the sale, matching both their dates and the order they
            // were posted.
            Assert.Equal(new[] { 10m, -3m }, moves.Select(o => (decimal)o["Qty"]));
            Assert.Equal(new[] { ids["Purchase"], ids["Sale"] }, moves.Select(o => (string)o["VoucherId"]));

            // An empty dictionary still gets the date range and mode from Headers.
            var issue = Get("api/Report/StockIssueReport", Headers(new Dictionary<string, string>())).Single(o => (string)o["ItemName"] == "Wheat " + suffix);
            Assert.Equal("Party " + suffix, (string)issue["Ledger"]);
            Assert.Equal(3m, (decimal)issue["Qty"]);
        }

        [Fact]
        public void StockAndItemLedgerOfOneGodownListOnlyItsMoves()
        {
            // The godown ledger is new, so only the purchase below puts stock into it.
            string item = Trade()["Item"], godown = Ledger("Godown", "MHO17");
            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO2", VoucherDate = 20220418, Dated = 20220418, Ledger_Id = Ledger("Mill", "MHO23"), Amount = 400m,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 4m, StockQuantity = 4m, Rate = 100m, Amount = 400m, TaxableAmount = 400m, GodownLedger_Id = godown } },
            });

            var stock = Get("api/Report/Stock", Headers(new Dictionary<string, string> { { "Godown", godown }, { "Group1", "" }, { "Group2", "" }, { "Group3", "" }, { "Group4", "" }, { "Variant", "" } })).Single(o => (string)o["ItemId"] == item);
            // Trade's purchase of 10 has no GodownLedger_Id, so in this godown the inward and
            // closing quantities are both the 4 posted here.
            Assert.Equal(new[] { 4m, 4m }, new[] { (decimal)stock["InwardQty"], (decimal)stock["Quantity"] });
            Assert.Equal(new[] { 4m }, Get("api/Report/ItemLedger", Headers(new Dictionary<string, string> { { "Godown", godown }, { "ItemId", item } })).Select(o => (decimal)o["Qty"]));
        }

        [Fact]
        public void RegistersListTheirVouchers()
        {
            var ids = Trade();
            var none = new Dictionary<string, string>();

            // The receipt id, the cash ledger's name and the 300 all come from Trade.
            Assert.Contains(Get("api/Report/CashierReport", Headers(none)), o => (string)o["VoucherId"] == ids["Receipt"] && (string)o["DebitAcc"] == "Cash " + suffix && (decimal)o["Amount"] == 300m);
            // Sent without Headers, so no date range is given; the mobile number matches the
            // CashMobile set on Trade's sale.
            Assert.Equal(ids["Sale"], (string)Get("api/Report/CashSaleByMobile", new Dictionary<string, string> { { "Mode", "Business" }, { "MobileNumber", "98" + suffix } }).Single()["VoucherId"]);
            Assert.Contains(Get("api/Report/Dispatch", Headers(none)), o => (string)o["VoucherId"] == ids["Sale"] && (string)o["ItemName"] == "Wheat " + suffix);
            // Only the sale of 101 with a TPer line is expected in the TCS register for Party.
            Assert.Equal(ids["TcsSale"], (string)Get("api/Report/TcsSale", Headers(none)).Single(o => (string)o["BillTo"] == "Party " + suffix)["VoucherId"]);
            // Trade's purchase has no TCS line, so the supplier must not appear.
            Assert.DoesNotContain(Get("api/Report/TcsPur", Headers(none)), o => (string)o["BillTo"] == "Supplier " + suffix);
            // Mill is the supplier's id; the single row is Trade's purchase of 10.
            Assert.Equal(10m, (decimal)Get("api/Report/DOReport", Headers(new Dictionary<string, string> { { "Mill", ids["Supplier"] }, { "Branch", "" } })).Single()["Quantity"]);
            Assert.Equal("PB-" + suffix, (string)Get("api/Report/SupplierBillDue", Headers(new Dictionary<string, string> { { "LedgerId", ids["Supplier"] } })).Single()["ReferenceNumber"]);
            Assert.Contains(Get("api/Report/DetailReceipt", Headers(none)), o => (string)o["MOP"] == "Party " + suffix && (string)o["SeriesName"] == "Receipt");
        }

        [Fact]
        public void SaudaIsPendingOnBothSidesUntilDispatched()
        {
            var ids = Trade();
            // A voucher with Supplier as Ledger_Id and Party as LedgerId2, for 50 at Rate 30 and
            // Rate2 31; nothing is dispatched against it.
            string sauda = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO22", VoucherDate = 20220413, Dated = 20220413, Ledger_Id = ids["Supplier"], LedgerId2 = ids["Party"],
                Metas = new[] { new { Serial = 1, ItemId = ids["Item"], Quantity = 50m, Weight = 5000m, Rate = 30m, Rate2 = 31m, Ledger_Id = ids["Party"] } },
            })["Id"];

            var brand = Get("api/Report/PendingSaudaBrandWise", Headers(new Dictionary<string, string>())).Where(o => (string)o["RVoucherId"] == sauda);
            // Casting through int makes 50 print as "50" whatever the decimal's scale, and OrderBy
            // makes the check independent of row order; the two sides carry opposite signs.
            Assert.Equal(new[] { "Purchase 50", "Sale -50" }, brand.Select(o => (string)o["Type"] + " " + (int)(decimal)o["TotalQty"]).OrderBy(o => o));
            // Sent without Headers and asks for the sale side of this one voucher.
            var sale = Get("api/Report/PurSaleFromSauda", new Dictionary<string, string> { { "SaudaVId", sauda }, { "VType", "Sale" }, { "Mode", "Business" } }).Single();
            Assert.Equal(sauda, (string)sale["VoucherId"]);
            var party = Get("api/Report/PendingSaudaDetail", Headers(new Dictionary<string, string> { { "LedgerId", ids["Party"] } })).Single();
            Assert.Equal(new[] { sauda, "Supplier " + suffix }, new[] { (string)party["VoucherId"], (string)party["OppLedgerName"] });
            // OrderPS is called with only Type "S" and no date range.
            Assert.Contains(Get("api/Report/OrderPS", new Dictionary<string, string> { { "Type", "S" } }), o => (string)o["RVoucherId"] == sauda && (string)o["SaleLedgerName"] == "Party " + suffix);
        }

        [Fact]
        public void StockSummaryCountsEachEntryOfTheSameQuantity()
        {
            string tax = (string)server.Post("api/TaxCategory", new { Name = "Maize " + suffix, PurLedgerId = Ledger("Maize Purchase", "MHO12") })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Maize " + suffix, TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" })["Id"];
            string supplier = Ledger("Farm", "MHO23");
            // Two purchases with the same quantity, rate and amount, on consecutive days with
            // different reference numbers.
            foreach (var day in new[] { 20220420, 20220421 })
                server.Post("api/Voucher", new
                {
                    VoucherSeriesId = "MHO2", VoucherDate = day, Dated = day, Ledger_Id = supplier, ReferenceNumber = "MZ" + day, Amount = 400m,
                    Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 4m, StockQuantity = 4m, Rate = 100m, Amount = 400m, TaxableAmount = 400m } },
                });

            var stock = Get("api/Report/BarStockSummary", Headers(new Dictionary<string, string> { { "Godown", "*" } })).Single(o => (string)o["Name"] == "Maize " + suffix);
            // Both entries count: 4 + 4 = 8, not 4.
            Assert.Equal(8m, (decimal)stock["Quantity"]);
        }

        [Fact]
        public void BarStockSummaryCountsOneGodownAndUpToTheDate()
        {
            string item = Trade()["Item"], godown = Ledger("Cellar", "MHO17");
            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO2", VoucherDate = 20220418, Dated = 20220418, Ledger_Id = Ledger("Brewer", "MHO23"), ReferenceNumber = "BR" + suffix, Amount = 400m,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 4m, StockQuantity = 4m, Rate = 100m, Amount = 400m, TaxableAmount = 400m, GodownLedger_Id = godown } },
            });
            // Local helper that sets FromDate and ToDate itself instead of using Headers, so
            // ToDate can change between calls.
            decimal Stock(string inGodown, string toDate) => (decimal)Get("api/Report/BarStockSummary", new Dictionary<string, string> { { "Godown", inGodown }, { "FromDate", "20220401" }, { "ToDate", toDate }, { "Mode", "Business" } }).Single(o => (string)o["Name"] == "Wheat " + suffix)["Quantity"];

            Assert.Equal(4m, Stock(godown, "20230331"));
            // With ToDate on the purchase day, only Trade's purchase of 10 counts; the sale of 3
            // on the next day and the later 4 into the cellar are left out.
            Assert.Equal(10m, Stock("*", "20220414"));
        }

        [Fact]
        public void CashSummaryLeavesOutACancelledVoucher()
        {
            string party = Ledger("Payer", "MHO20"), cash = Ledger("Drawer", "MHO16");
            string Receipt(string narration) => (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO5", VoucherDate = 20220425, Dated = 20220425, Ledger_Id = party, Amount = 150m, Narration = narration + " " + suffix,
                Metas = new[] { new { Ledger_Id = cash, Amount = 150m } },
            })["Id"];
            Receipt("Kept");
            // Posts a second receipt and cancels it with a PUT, which must return 200 before the
            // summary is read.
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Put, "api/CancelVoucher/" + Receipt("Void")).StatusCode);

            var summary = Get("api/Report/CashSummary", Headers(new Dictionary<string, string>()));
            Assert.Contains(summary, o => (string)o["Narration"] == "Kept " + suffix);
            Assert.DoesNotContain(summary, o => (string)o["Narration"] == "Void " + suffix);
        }

        [Fact]
        public void NextReferenceNumberPassesOverVouchersWithoutOne()
        {
            string party = Ledger("Referrer", "MHO20"), cash = Ledger("Box", "MHO16");
            foreach (var reference in new[] { null, "R-7" })
                server.Post("api/Voucher", new { VoucherSeriesId = "MHO5", VoucherDate = 20220426, Dated = 20220426, Ledger_Id = party, ReferenceNumber = reference, Amount = 50m, Metas = new[] { new { Ledger_Id = cash, Amount = 50m } } });

            // Answers 8 from the R-7 reference even though a voucher with a null reference was
            // posted for the same ledger; the body is a bare JSON string, read with a string cast.
            Assert.Equal("8", (string)Get("api/Report/ReferenceNumber", new Dictionary<string, string> { { "SeriesId", "MHO5" }, { "LedgerId", party } }));
        }

        [Fact]
        public void CombinedFinalAccountsTakeTheManualClosingStockOfBothBooks()
        {
            // ClosingA and ClosingB are sent as the strings "500" and "300".
            string stock = (string)server.Post("api/Ledger", new { Name = "Stock " + suffix, GroupId = "MHO13", ClosingA = "500", ClosingB = "300", Status = 1 })["Id"];
            // Changes a ControlRooms setting for the whole database, which is why the reset below
            // sits in finally.
            server.Execute("Update ControlRooms set SelectedValue = 'Manual' where Feature = 'Stock Valuation Method'");
            try
            {
                var mix = new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "Mix" }, { "LedgerGroup", "" } };
                // Mode "Mix" combines both closing amounts: -(500 + 300) = -800 in profit and
                // loss, and +800 in the balance sheet.
                Assert.Equal(-800m, (decimal)Get("api/Report/ProfitnLoss", mix).Single(o => (string)o["LedgerId"] == stock)["Amount"]);
                Assert.Equal(800m, (decimal)Get("api/Report/BalanceSheet", mix).Single(o => (string)o["LedgerId"] == stock)["Amount"]);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests on the shared server read
                // AverageRate; it writes that value rather than whatever was set before.
                server.Execute("Update ControlRooms set SelectedValue = 'AverageRate' where Feature = 'Stock Valuation Method'");
            }
        }

        /// <summary>
        /// Sets FromDate, ToDate and Mode on the caller's dictionary, overwriting any of those keys
        /// it already has, and returns the same object so it can wrap an inline dictionary.
        /// </summary>
        private Dictionary<string, string> Headers(Dictionary<string, string> headers)
        {
            headers["FromDate"] = "20220401";
            headers["ToDate"] = "20230331";
            headers["Mode"] = "Business";
            return headers;
        }

        /// <summary>A purchase of 10 and a cash sale of 3 of one item, a receipt for the sale, and a sale with TCS of another item.</summary>
        private Dictionary<string, string> Trade()
        {
            // Unlike Books, nothing is cached: each call posts new suffixed ledgers, items and
            // vouchers.
            var made = new Dictionary<string, string>();
            made["Party"] = Ledger("Party", "MHO20");
            made["Supplier"] = Ledger("Supplier", "MHO23");
            made["Cash"] = Ledger("Cash", "MHO16");
            // The sales ledger goes into the same group as Party and is the line ledger on both
            // sales.
            string sales = Ledger("Sales", "MHO20");
            string tax = (string)server.Post("api/TaxCategory", new { Name = "Trade " + suffix, SaleLedgerId = sales })["Id"];
            made["Item"] = (string)server.Post("api/Item", new { Name = "Wheat " + suffix, TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" })["Id"];
            made["Purchase"] = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO2", VoucherDate = 20220414, Dated = 20220414, Ledger_Id = made["Supplier"], ReferenceNumber = "PB-" + suffix, Amount = 800m,
                Metas = new[] { new { Serial = 1, ItemId = made["Item"], Quantity = 10m, StockQuantity = 10m, Rate = 80m, Amount = 800m, TaxableAmount = 800m } },
            })["Id"];
            // CashMobile is "98" plus the suffix, the number CashSaleByMobile searches for.
            made["Sale"] = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220415, Dated = 20220415, Ledger_Id = made["Party"], Amount = 300m, CashMobile = "98" + suffix,
                Metas = new[] { new { Serial = 1, ItemId = made["Item"], Quantity = 3m, StockQuantity = 3m, Rate = 100m, Amount = 300m, TaxableAmount = 300m, Ledger_Id = sales } },
            })["Id"];
            made["Receipt"] = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO5", VoucherDate = 20220416, Dated = 20220416, Ledger_Id = made["Party"], Amount = 300m,
                Metas = new[] { new { Ledger_Id = made["Cash"], Amount = 300m } },
            })["Id"];
            // 100 taxable plus a TAmt of 1 at TPer 1 gives the amount of 101; the Packing item is
            // created inline without MaintainStock.
            made["TcsSale"] = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220417, Dated = 20220417, Ledger_Id = made["Party"], Amount = 101m,
                Metas = new[] { new { Serial = 1, ItemId = (string)server.Post("api/Item", new { Name = "Packing " + suffix, TaxCategoryId = tax })["Id"], Quantity = 1m, Rate = 100m, Amount = 100m, TaxableAmount = 100m, TPer = 1m, TAmt = 1m, Ledger_Id = sales } },
            })["Id"];
            return made;
        }
    }
}
