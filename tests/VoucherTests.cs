/*
 * Integration tests that drive vouchers through the API as the pages send them, then read the
 * results back from the ledger, stock, outstanding, audit and GST reports. Two static master sets
 * are built once and shared: ids by WriteMasters from the constructor, and page by PageMasters on
 * its first call, both under the same Lock. Tests on the ids masters delete the vouchers they
 * save, which keeps the party balance and stock where the next test expects them. Tests on the
 * page masters leave their vouchers and filter each report by voucher id. PageLine reads page, so
 * PageMasters must run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("Server")]
    public class VoucherTests
    {
        private static readonly object Lock = new object();
        private static Dictionary<string, string> ids;
        private readonly ServerFixture server;

        public VoucherTests(ServerFixture server)
        {
            this.server = server;
            server.Login();
            lock (Lock)
            {
                if (ids == null) ids = WriteMasters();
            }
        }

        [Fact]
        public void SaleIsSavedListedReloadedAndPostedToTheBooks()
        {
            // Balances are checked relative to this starting value rather than to zero.
            decimal before = PartyBalance();
            // With wheat at 10 the voucher totals 10*105+50 = 1100: 1000 taxable, 25 CGST, 25 SGST
            // and 50 freight; rice goes out at rate 0.
            var sale = SaveSale(null, 10m);
            string id = (string)sale["Id"];
            // The two item lines and the single freight footer must come back in the saved
            // voucher.
            Assert.Equal(2, sale["Metas"].Count());
            Assert.Single(sale["Footers"]);

            // The placeholder X is the only capital X in the query, so Replace drops in the party
            // id alone; the select aliases Ledgers.Name as LedgerName.
            var list = server.Json(server.Send(HttpMethod.Get, "api/Voucher?select=Vouchers.Id,Vouchers.Amount,Ledgers.Name as LedgerName &where=Vouchers.Ledger_Id eq 'X' &orderby=Vouchers.Number".Replace("X", ids["Party"])));
            Assert.Contains(list, o => (string)o["Id"] == id && (string)o["LedgerName"] == "Kiran Traders");

            // The sale moves the party by its 1100 total and takes 10 wheat and 5 rice out of
            // stock.
            Assert.Equal(before + 1100m, PartyBalance());
            Assert.Equal(-10m, Stock("Wheat"));
            Assert.Equal(-5m, Stock("Rice"));

            // Patching with 20 wheat replaces the first posting instead of adding to it: the
            // balance ends 20*105+50 = 2150 over the start, and wheat goes to -20.
            SaveSale(id, 20m);
            Assert.Equal(before + 2150m, PartyBalance());
            Assert.Equal(-20m, Stock("Wheat"));
            Assert.Equal(id, (string)server.Json(server.Send(HttpMethod.Get, "api/Voucher/" + id))["Id"]);

            // Deleting with the AuditTrail header must undo both the balance and the stock and log
            // a Delete entry for the id; the trail's wide date range catches it whatever the run
            // date.
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Voucher/" + id, null, new Dictionary<string, string> { { "AuditTrail", "1" } }).StatusCode);
            Assert.Equal(before, PartyBalance());
            Assert.Equal(0m, Stock("Wheat"));
            var trail = server.Json(server.Send(HttpMethod.Get, "api/Report/AuditTrail", null, new Dictionary<string, string> { { "FromDate", "20000101" }, { "ToDate", "29991231" } }));
            Assert.Contains(trail, o => (string)o["VoucherId"] == id && (string)o["Action"] == "Delete");
        }

        [Fact]
        public void ReceiptAdjustedAgainstTheSaleClearsItsOutstanding()
        {
            // The sale opens bill BILL-7 for 1100 with IsNew 1, which puts it on the party's
            // outstanding list.
            var sale = SaveSale(null, 10m, new[] { new { ReffNo = "BILL-7", Amount = 1100m, IsNew = 1, LedgerId = ids["Party"], Dated = 20220415, DueDate = 20220515 } });
            Assert.Contains(Outstanding(), o => (string)o["ReffNo"] == "BILL-7");

            // The receipt pays 1100 into the cash ledger and adjusts -1100 against the existing
            // BILL-7 with IsNew 0, which must clear the bill.
            var receipt = new
            {
                VoucherSeriesId = ids["ReceiptSeries"],
                VoucherDate = 20220420,
                Ledger_Id = ids["Party"],
                Amount = 1100m,
                Metas = new[] { new { Ledger_Id = ids["Cash"], Amount = 1100m } },
                Adjustments = new[] { new { ReffNo = "BILL-7", Amount = -1100m, IsNew = 0, LedgerId = ids["Party"], Dated = 20220415, DueDate = 20220515 } },
            };
            var saved = server.Send(HttpMethod.Post, "api/Voucher", receipt);
            Assert.True(saved.IsSuccessStatusCode, server.Text(saved));

            Assert.DoesNotContain(Outstanding(), o => (string)o["ReffNo"] == "BILL-7");
            // The receipt is removed before the sale it adjusts.
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)server.Json(saved)["Id"]);
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)sale["Id"]);
        }

        [Fact]
        public void LedgerReportNamesTheOtherSideOfTheSale()
        {
            string id = (string)SaveSale(null, 10m)["Id"];
            var party = server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", ids["Party"] } }));
            var sales = server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", ids["Sales"] } }));
            // Deletion runs before the asserts, so the sale is removed even when one of them
            // fails.
            server.Send(HttpMethod.Delete, "api/Voucher/" + id);

            // Each side of the sale names the other: the party's row shows the sales ledger with
            // its V suffix, and the sales row shows the party.
            Assert.Equal("Sales V", (string)party.Single(o => (string)o["VoucherId"] == id)["Ledger"]);
            Assert.Equal("Kiran Traders", (string)sales.Single(o => (string)o["VoucherId"] == id)["Ledger"]);
        }

        [Fact]
        public void PurchaseInThePurchaseSeriesIsFoundByItsBillAndGivesItsRate()
        {
            // A purchase of 5 rice at 80 under series MHO2, with bill number PB-31.
            var saved = server.Send(HttpMethod.Post, "api/Voucher", new
            {
                VoucherSeriesId = "MHO2", VoucherDate = 20220418, Ledger_Id = ids["Party"], ReferenceNumber = "PB-31", Amount = 400m,
                Metas = new[] { new { Serial = 1, ItemId = ids["Rice"], Quantity = 5m, StockQuantity = 5m, Rate = 80m, Amount = 400m, TaxableAmount = 400m } },
            });
            Assert.True(saved.IsSuccessStatusCode, server.Text(saved));

            var bill = new Dictionary<string, string> { { "BillTo", ids["Party"] }, { "InvoiceNo", "PB-31" } };
            // A repeat of PB-31 for the same party answers Conflict, and a new number answers OK.
            Assert.Equal(HttpStatusCode.Conflict, server.Send(HttpMethod.Get, "api/ReWrite/SamePurchaseReffNo", null, bill).StatusCode);
            bill["InvoiceNo"] = "PB-32";
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Get, "api/ReWrite/SamePurchaseReffNo", null, bill).StatusCode);
            var rate = server.Json(server.Send(HttpMethod.Get, "api/ReWrite/ItemLastPurRate", null, new Dictionary<string, string> { { "ItemId", ids["Rice"] }, { "Mode", "Business" } }));
            // The last purchase rate comes back as a string and is parsed before it is compared
            // with 80.
            Assert.Equal(80m, decimal.Parse((string)rate["StockLastPurRate"]));
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)server.Json(saved)["Id"]);
        }

        [Fact]
        public void VoucherWithoutItsSeriesIsRefused()
        {
            // A series id that does not exist must be refused with BadRequest and a body carrying
            // a Message field.
            var response = server.Send(HttpMethod.Post, "api/Voucher", new { VoucherSeriesId = "NOSUCH", VoucherDate = 20220415, Ledger_Id = ids["Party"] });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("Message", server.Text(response));
        }

        /// <summary>A stock transfer as the stock transfer page builds it, its lines numbered from 0.</summary>
        [Fact]
        public void StockTransferOfTwoLinesIsSaved()
        {
            // Two lines of 2 at 50 make the 200 total; Select's index numbers them 0 and 1.
            var transfer = new
            {
                VoucherSeriesId = ids["TransferSeries"], VoucherDate = 20220331, Dated = 20220331, IncludingTax = 1, Ledger_Id = ids["Cash"], Amount = 200m,
                Metas = new[] { "Wheat", "Rice" }.Select((item, serial) => new { Serial = serial, ItemId = ids[item], Quantity = 2m, StockQuantity = 2m, Rate = 50m, TaxableAmount = 100m, Amount = 100m, GridAmount = 100m }),
            };
            var saved = server.Send(HttpMethod.Post, "api/Voucher", transfer);
            Assert.True(saved.StatusCode == HttpStatusCode.OK, server.Text(saved));
            // The server renumbers the lines from 1.
            Assert.Equal(new[] { 1, 2 }, server.Json(saved)["Metas"].Select(o => (int)o["Serial"]));
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)server.Json(saved)["Id"]);
        }

        /// <summary>Two items at 5% GST and a freight charge on the sale series, as the voucher page sends it.</summary>
        private JObject SaveSale(string id, decimal wheat, object adjustments = null)
        {
            // Amount = wheat * 105 + 50 is the wheat line with its 5% tax plus freight; the rice
            // line adds nothing, because Line gives a taxable amount only to serial 1.
            var voucher = new
            {
                Id = id,
                VoucherSeriesId = "MHO1",
                VoucherDate = 20220415,
                Ledger_Id = ids["Party"],
                Amount = wheat * 105m + 50m,
                Metas = new[]
                {
                    Line(1, "Wheat", wheat, 100m),
                    Line(2, "Rice", 5m, 0m),
                },
                Footers = new[] { new { Serial = 1, Sundry_Id = ids["Freight"], Name = "Freight", Value = 50m, Amount = 50m } },
                Adjustments = adjustments ?? new object[0],
            };
            // A null id posts a new voucher; otherwise the same body is sent as a PATCH to the
            // existing one.
            var response = id == null ? server.Send(HttpMethod.Post, "api/Voucher", voucher) : server.Send(new HttpMethod("PATCH"), "api/Voucher/" + id, voucher);
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            return (JObject)server.Json(response);
        }

        private object Line(int serial, string item, decimal quantity, decimal rate)
        {
            // Only the first line is taxed: Line(1, Wheat, 10, 100) gives 1000 taxable with CAmt
            // and SAmt of 25 each, while any other serial gets 0 whatever its quantity and rate.
            decimal taxable = serial == 1 ? quantity * rate : 0m;
            return new
            {
                Serial = serial, ItemId = ids[item], Quantity = quantity, StockQuantity = quantity, Rate = rate, Amount = taxable, TaxableAmount = taxable,
                GST = 5m, CPer = 2.5m, CAmt = taxable * 0.025m, SPer = 2.5m, SAmt = taxable * 0.025m, Ledger_Id = ids["Sales"],
            };
        }

        private decimal PartyBalance()
        {
            var rows = server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", ids["Party"] } }));
            // The balance is the sum of every row the ledger report returns for the party over the
            // year.
            return rows.Sum(o => (decimal)o["Amount"]);
        }

        private decimal Stock(string item)
        {
            var rows = server.Json(Report("StockSummary", new Dictionary<string, string> { { "Godown", "*" } }));
            // Rows may carry the item under ItemId or Id and the quantity under ClosingQty or
            // Quantity, so both are tried, with 0 when neither is present.
            return rows.Where(o => (string)o["ItemId"] == ids[item] || (string)o["Id"] == ids[item]).Sum(o => (decimal?)o["ClosingQty"] ?? (decimal?)o["Quantity"] ?? 0m);
        }

        private JToken Outstanding()
        {
            return server.Json(Report("Outstanding", new Dictionary<string, string> { { "LedgerId", ids["Party"] } }));
        }

        private HttpResponseMessage Report(string id, Dictionary<string, string> headers)
        {
            // The caller's dictionary is changed in place: the year's dates and the Business mode
            // are added to it, overwriting any values it already held.
            headers["FromDate"] = "20220401";
            headers["ToDate"] = "20230331";
            headers["Mode"] = "Business";
            var response = server.Send(HttpMethod.Get, "api/Report/" + id, null, headers);
            // A failed report fails the test with the report's name and the response body.
            Assert.True(response.StatusCode == HttpStatusCode.OK, id + ": " + server.Text(response));
            return response;
        }

        private Dictionary<string, string> WriteMasters()
        {
            var made = new Dictionary<string, string>();
            string Post(string type, object body) => (string)server.Post("api/" + type, body)["Id"];
            // All six ledgers go under one new group below the primary group.
            string group = Post("LedgerGroup", new { Name = "Voucher Test Debtors", Under = server.PrimaryGroup() });
            // Kiran Traders keeps its own name, is stored under the key Party and is the only
            // ledger with MaintainBalanceAdjustment set; the rest get a V suffix and are keyed by
            // their plain name.
            foreach (var name in new[] { "Kiran Traders", "Sales", "Output CGST", "Output SGST", "Freight", "Cash" })
                made[name == "Kiran Traders" ? "Party" : name] = Post("Ledger", new { Name = name + (name == "Kiran Traders" ? "" : " V"), GroupId = group, MaintainBalanceAdjustment = name == "Kiran Traders" ? 1 : 0 });
            // One 5% category routes sales to the Sales ledger and its tax to the two output
            // ledgers, and both items use it.
            string tax = Post("TaxCategory", new { Name = "GST 5% V", GST = 5m, SaleLedgerId = made["Sales"], COutLedgerId = made["Output CGST"], SOutLedgerId = made["Output SGST"] });
            made["Wheat"] = Post("Item", new { Name = "Wheat V", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" });
            made["Rice"] = Post("Item", new { Name = "Rice V", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" });
            // The Freight key is overwritten here: from now on it holds the sundry's id, which
            // SaveSale sends as Sundry_Id, and the freight ledger is reached only through the
            // sundry.
            made["Freight"] = Post("Sundry", new { Name = "Freight V", Ledger_Id = made["Freight"], Nature = "Add" });
            made["ReceiptSeries"] = Post("VoucherSeries", new { Name = "Receipt V", VoucherGroupId = "MHO5", Style = 2, A = 1, AB = 1 });
            // The transfer series is not created; its fixed id is used as it stands.
            made["TransferSeries"] = "MHO14";
            return made;
        }

        /// <summary>
        /// A sale as the invoice page saves it: 5% and 18% items, 2% off the first line, to a
        /// bill-by-bill party under a typed number.
        /// </summary>
        [Fact]
        public void InvoicePageSaleIsTaxedOnItsDiscountedLinesUnderTheTypedNumber()
        {
            // Tea is 10 at 100 = 1000, less 20 (2%), giving 980 taxable and 24.5 each of CGST and
            // SGST; Sugar is 5 at 200 = 1000 at 18%, giving 90 each. Together 980 + 1000 + 2 ×
            // 114.5 = 2209, the voucher and bill amount.
            var m = PageMasters();
            var sale = new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220420, Ledger_Id = m["Buyer"], Amount = 2209m,
                Metas = new[] { PageLine("Tea", 10m, 100m, 20m), PageLine("Sugar", 5m, 200m, 0m) },
                Adjustments = new[] { new { ReffNo = "PG-41", Amount = 2209m, IsNew = 1, LedgerId = m["Buyer"], Dated = 20220420, DueDate = 20220520 } },
            };
            // The Number header carries the typed number, and the saved voucher must keep 41.
            var response = server.Send(HttpMethod.Post, "api/Voucher", sale, new Dictionary<string, string> { { "Number", "41" } });
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            var saved = server.Json(response);
            string id = (string)saved["Id"];
            Assert.Equal(41, (int)saved["Number"]);
            // Each line keeps its rate, unit and tax category, joined as text so one comparison
            // checks all three.
            Assert.Equal(new[] { "5|KGS|" + m["GST5"], "18|BAG|" + m["GST18"] }, saved["Metas"].Select(o => (decimal)o["GST"] + "|" + o["UOM"] + "|" + o["TaxCategoryId"]));
            Assert.Equal("PG-41", (string)saved["Adjustments"].Single()["ReffNo"]);

            // Sums only this voucher's rows in a ledger's report, since the shared page masters
            // also carry other tests' entries.
            decimal Posted(string ledger) => server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", m[ledger] } })).Where(o => (string)o["VoucherId"] == id).Sum(o => (decimal)o["Amount"]);
            // Credits are negative: each tax ledger takes 24.5 + 90 = 114.5, Sales takes the 1980
            // taxable and the buyer is debited the full 2209, so the four sum to zero.
            Assert.Equal(new[] { -114.5m, -114.5m, -1980m, 2209m }, new[] { "Output CGST", "Output SGST", "Sales", "Buyer" }.Select(Posted));
            Assert.Contains(server.Json(Report("Outstanding", new Dictionary<string, string> { { "LedgerId", m["Buyer"] } })), o => (string)o["ReffNo"] == "PG-41");

            var gstr1 = server.Send(HttpMethod.Get, "api/Export/GSTR1Json", null, new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "A" } });
            // The export's body is a JSON string that Newtonsoft reads as base64 bytes; these are
            // decoded as ASCII into the GSTR-1 document, whose b2b block must hold one entry for
            // the buyer's GSTIN.
            var b2b = JObject.Parse(System.Text.Encoding.ASCII.GetString(JsonConvert.DeserializeObject<byte[]>(server.Text(gstr1))))["b2b"].Single(o => (string)o["ctin"] == BuyerGstin);
            // The invoice is matched on its formatted number.
            var items = b2b["inv"].Single(o => (string)o["inum"] == (string)saved["FormatedNumber"])["itms"].Select(o => o["itm_det"]);
            // txval carries the discounted 980, not the gross 1000, and camt carries the matching
            // CGST.
            Assert.Equal(new[] { "5|980|24.5", "18|1000|90" }, items.Select(o => (decimal)o["rt"] + "|" + (decimal)o["txval"] + "|" + (decimal)o["camt"]));
        }

        /// <summary>
        /// The page's lines carry what the books and the order book read: a sale picked from the
        /// buyer's pending sauda (OrderId2) leaves the buyer what is still pending of its item,
        /// and an RCM or GST Inward voucher posts its lines' purchase and input tax ledgers
        /// against the supplier.
        /// </summary>
        [Fact]
        public void PageLinesKnockOffTheSaudaAndPostRcmAndGstInwardBalanced()
        {
            var m = PageMasters();
            // The sauda is booked with the supplier as Ledger_Id and the buyer as LedgerId2, for
            // 50 tea at 100 with Rate2 105.
            string sauda = SavePage(new { VoucherSeriesId = "MHO22", VoucherDate = 20220405, Ledger_Id = m["Supplier"], LedgerId2 = m["Buyer"],
                Metas = new[] { new { ItemId = m["Tea"], Ledger_Id = m["Buyer"], Quantity = 50m, Rate = 100m, Rate2 = 105m } } });
            // Sums the pending quantity for this sauda, buyer and item only; Report adds the dates
            // and mode to the empty dictionary.
            decimal Pending() => server.Json(Report("PendingSaudaItemWise", new Dictionary<string, string>()))
                .Where(o => (string)o["RVoucherId"] == sauda && (string)o["Ledger_Id"] == m["Buyer"] && (string)o["ItemId"] == m["Tea"]).Sum(o => (decimal)o["Qty"]);
            Assert.Equal(50m, Pending());
            // Picking 20 from the sauda through OrderId2 leaves 30 pending; 2100 is 2000 plus 5%
            // tax.
            SavePage(new { VoucherSeriesId = "MHO1", VoucherDate = 20220425, Ledger_Id = m["Buyer"], OrderId2 = sauda, Amount = 2100m, Metas = new[] { PageLine("Tea", 20m, 100m, 0m) } });
            Assert.Equal(30m, Pending());
            // The next line drops its own Ledger_Id and must still knock 10 off the sauda, leaving
            // 20.
            var line = JObject.FromObject(PageLine("Tea", 10m, 100m, 0m));
            line.Remove("Ledger_Id");
            SavePage(new { VoucherSeriesId = "MHO1", VoucherDate = 20220426, Ledger_Id = m["Buyer"], OrderId2 = sauda, Amount = 1050m, Metas = new[] { line } });
            Assert.Equal(20m, Pending());

            // Both series post the same purchase line of 10 tea at 100: Purchase is debited 1000,
            // each input tax 25, and the supplier is credited the 1050 total.
            foreach (var series in new[] { "MHO12", "MHO11" })
            {
                string id = SavePage(new { VoucherSeriesId = series, VoucherDate = 20220428, Ledger_Id = m["Supplier"], Amount = 1050m, Metas = new[] { PageLine("Tea", 10m, 100m, 0m, true) } });
                var posted = new[] { "Purchase", "Input CGST", "Input SGST", "Supplier" }.Select(ledger => server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", m[ledger] } }))
                    .Where(o => (string)o["VoucherId"] == id).Sum(o => (decimal)o["Amount"]));
                Assert.Equal(new[] { 1000m, 25m, 25m, -1050m }, posted);
            }
        }

        /// <summary>After a save at a new rate, "Update with Item Master" writes it to the item's rate for the series.</summary>
        [Fact]
        public void RateOfTheSaleIsWrittenToTheItemUnderUpdateWithItemMaster()
        {
            var m = PageMasters();
            // The setting lives in the ControlRooms table and is switched directly; the finally
            // block sets it to No even when an assertion fails.
            server.Execute("Update ControlRooms set SelectedValue = 'Update with Item Master' where Feature = 'Action On Rate Change'");
            try
            {
                // ToUpdate is sent empty, and Sugar's master rate of 200 must become 215.
                var response = server.Send(HttpMethod.Post, "api/UpdateRate?ItemId=" + m["Sugar"] + "&LedgerId=" + m["Buyer"] + "&SeriesId=MHO1&ToUpdate=&Rate=215");
                Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
                Assert.Equal(215m, (decimal)server.Json(server.Send(HttpMethod.Get, "api/Item/" + m["Sugar"]))["SaleRate"]);
            }
            finally
            {
                server.Execute("Update ControlRooms set SelectedValue = 'No' where Feature = 'Action On Rate Change'");
            }
        }

        /// <summary>
        /// The buyer's GSTIN; the GSTR-1 export lists the invoice under this value.
        /// </summary>
        private const string BuyerGstin = "27AAAPB4141C1Z5";
        /// <summary>
        /// Page masters built once by PageMasters, separate from ids, keyed Sales, Purchase, the
        /// four tax ledgers, Buyer, Supplier, Tea, Sugar, GST5 and GST18.
        /// </summary>
        private static Dictionary<string, string> page;

        /// <summary>Ledgers, 5% and 18% tax categories with their sale, purchase and tax ledgers, their items and two parties.</summary>
        private Dictionary<string, string> PageMasters()
        {
            // Shares Lock with the constructor, so the two master sets are never written at the
            // same time; later calls return the cached dictionary.
            lock (Lock)
            {
                if (page != null) return page;
                var made = new Dictionary<string, string>();
                string Post(string type, object body) => (string)server.Post("api/" + type, body)["Id"];
                foreach (var name in new[] { "Sales", "Purchase", "Output CGST", "Output SGST", "Input CGST", "Input SGST" })
                    made[name] = Post("Ledger", new { Name = name + " P", GroupId = server.PrimaryGroup() });
                // Only the buyer has balance adjustments, a GSTIN and a registration status, which
                // the outstanding and GSTR-1 checks rely on.
                made["Buyer"] = Post("Ledger", new { Name = "Shah Stores", GroupId = server.PrimaryGroup(), MaintainBalanceAdjustment = 1, GSTIN = BuyerGstin, RegStatus = "Regular Registration", State_Id = "MHO1" });
                made["Supplier"] = Post("Ledger", new { Name = "Desai Mills", GroupId = server.PrimaryGroup(), State_Id = "MHO1" });
                // The tuples pair each item with its rate and unit: Tea at 5% in KGS, Sugar at 18%
                // in BAG.
                foreach (var (item, gst, uom) in new[] { ("Tea", 5m, "KGS"), ("Sugar", 18m, "BAG") })
                {
                    // The keys come out as GST5 and GST18, since the decimals print without a
                    // fraction; PageLine builds the same keys.
                    made["GST" + gst] = Post("TaxCategory", new { Name = "GST " + gst + "% P", GST = gst, SaleLedgerId = made["Sales"], PurLedgerId = made["Purchase"],
                        COutLedgerId = made["Output CGST"], SOutLedgerId = made["Output SGST"], CInLedgerId = made["Input CGST"], SInLedgerId = made["Input SGST"] });
                    // The sale rate is 100 for the 5% item and 200 for the other.
                    made[item] = Post("Item", new { Name = item + " P", TaxCategoryId = made["GST" + gst], SaleRate = 100m * (gst == 5m ? 1 : 2), MaintainStock = true, UOM = uom });
                }
                // The dictionary is published only once it is complete, so a call that fails
                // midway leaves page null for the next attempt.
                return page = made;
            }
        }

        /// <summary>
        /// A line as the invoice page adds it: its item's rate, unit and tax category, the
        /// category's ledgers on the voucher's side, and a percentage discount taken off its amount.
        /// </summary>
        private object PageLine(string item, decimal quantity, decimal rate, decimal discount, bool purchase = false)
        {
            // half is one side of the GST, rounded to two places: Tea at 10 × 100 less 20 gives
            // 980 × 5 / 200 = 24.5. amount must not be zero, because Rebate1 divides by it.
            decimal gst = item == "Tea" ? 5m : 18m, amount = quantity * rate, taxable = amount - discount, half = Math.Round(taxable * gst / 200, 2);
            // Purchase lines use the input tax ledgers, and sale lines use the output ones.
            string side = purchase ? "Input" : "Output";
            // Amount and GridAmount stay gross and TaxableAmount is net of the discount; Rebate1
            // turns the discount back into a percentage, 20 × 100 / 1000 = 2.
            return new
            {
                ItemId = page[item], Quantity = quantity, StockQuantity = quantity, Rate = rate, Amount = amount, GridAmount = amount, TaxableAmount = taxable,
                Rebate1 = discount * 100 / amount, Rebate1Type = "Percentage", Rebate1Amount = discount, Rebate1Nature = -1, Rebate2Nature = -1, Rebate3Nature = -1,
                GST = gst, UOM = item == "Tea" ? "KGS" : "BAG", TaxCategoryId = page["GST" + gst], Ledger_Id = page[purchase ? "Purchase" : "Sales"],
                CLedgerId = page[side + " CGST"], SLedgerId = page[side + " SGST"], CPer = gst / 2, SPer = gst / 2, CAmt = half, SAmt = half,
            };
        }

        /// <summary>
        /// Posts through the fixture's Post and returns only the new voucher's Id.
        /// </summary>
        private string SavePage(object voucher) => (string)server.Post("api/Voucher", voucher)["Id"];
    }
}
