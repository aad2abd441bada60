/*
 * Integration tests that drive a running server through the shared ServerFixture over HTTP. Each
 * test builds its own parties, items and vouchers through the API, and a few write rows with
 * direct SQL. It then calls an export endpoint and checks the figures in what comes back, which is
 * PDF bytes, a zip holding one Excel workbook, JSON, or a string. Every export body arrives as a
 * JSON-encoded byte array, so it is deserialized to byte[] before it is read. The database is
 * shared, so names and HSN codes carry random parts to keep each test's rows apart. Some workbook
 * checks compare a cell against its value before the test's vouchers were saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit does not run test classes in the same named collection in parallel with each other, so
    /// these tests do not overlap with other "Server" tests.
    /// </summary>
    [Collection("Server")]
    public class ExportTests
    {
        private readonly ServerFixture server;

        /// <summary>
        /// xUnit creates a new instance for every test, so Login is called on the shared fixture
        /// before each test body runs.
        /// </summary>
        public ExportTests(ServerFixture server)
        {
            this.server = server;
            server.Login();
        }

        [Fact]
        public void OutstandingAllExportsThePendingBillsAsPdf()
        {
            // The first six hex characters of a new GUID make the group and party names unique, so
            // the text assertions below can match only this test's rows.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            string group = (string)server.Json(server.Send(HttpMethod.Post, "api/LedgerGroup", new { Name = "Export Debtors " + suffix, Under = server.PrimaryGroup() }))["Id"];
            string party = (string)server.Json(server.Send(HttpMethod.Post, "api/Ledger", new { Name = "Mehta Agencies " + suffix, GroupId = group, MaintainBalanceAdjustment = 1 }))["Id"];
            // The voucher carries one new 500 adjustment with a reference and a due date, which
            // gives the outstanding export a pending bill to list.
            var saved = server.Send(HttpMethod.Post, "api/Voucher", new
            {
                VoucherSeriesId = "MHO1",
                VoucherDate = 20220416,
                Ledger_Id = party,
                Amount = 500m,
                Adjustments = new[] { new { LedgerId = party, ReffNo = "RF-" + suffix, Amount = 500m, IsNew = 1, Dated = 20220416, DueDate = 20220430 } },
            });
            Assert.True(saved.IsSuccessStatusCode, server.Text(saved));

            var response = server.Send(HttpMethod.Get, "api/Export/OutstandingAll", null, new Dictionary<string, string>
            {
                { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "A" },
            });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Newtonsoft reads the byte[] from the JSON body as base64. The decoded PDF bytes go
            // through PrintTests.Text, and the result is searched for the reference and the party
            // name.
            string text = PrintTests.Text(JsonConvert.DeserializeObject<byte[]>(server.Text(response)));
            Assert.Contains("RF-" + suffix, text);
            Assert.Contains("Mehta Agencies " + suffix, text);
        }

        [Fact]
        public void GSTR1WorkbookHoldsThePartysInvoiceAndItsTax()
        {
            // SaveSaleAndPurchase saves a 1000 sale with 90 CGST and 90 SGST, so the b2b row for
            // its GSTIN and the hsn row for its HSN should show 1000 and 90. Single fails if
            // either key matches no row or more than one.
            var (gstin, hsn) = SaveSaleAndPurchase();
            using (var book = Workbook("GSTR1"))
            {
                var b2b = book.Worksheet("b2b").RowsUsed().Single(r => r.Cell(1).GetString() == gstin);
                Assert.Equal(1000m, Amount(b2b.Cell(12)));
                var tax = book.Worksheet("hsn").RowsUsed().Single(r => r.Cell(1).GetString() == hsn);
                Assert.Equal(1000m, Amount(tax.Cell(7)));
                Assert.Equal(90m, Amount(tax.Cell(9)));
            }
        }

        [Fact]
        public void GSTR1WorkbookSortsUnregisteredInterStateSalesAndNotesByAmount()
        {
            // An unregistered buyer with no GSTIN, in state MHO25, gets three vouchers in January
            // 2023. IAmt is the amount minus the taxable value: 54000 on 354000, 38135.59 on
            // 250000 and 45000 on 295000.
            var (_, buyer, ledger, item) = PartyAndItem(null, "Unregistered", "MHO25", "KGS");
            foreach (var (seriesId, date, amount, taxable) in new[] { ("MHO1", 20230116, 354000m, 300000m), ("MHO1", 20230118, 250000m, 211864.41m), ("MHO3", 20230120, 295000m, 250000m) })
                server.Post("api/Voucher", new
                {
                    VoucherSeriesId = seriesId, VoucherDate = date, Ledger_Id = buyer, Amount = amount, Footers = new object[0], Adjustments = new object[0],
                    Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 10m, StockQuantity = 10m, Amount = taxable, TaxableAmount = taxable,
                        GST = 18m, IPer = 18m, IAmt = amount - taxable, HSNCode = "1701", UOM = "KGS" } },
                });

            using (var book = Workbook("GSTR1", "20230101", "20230131"))
            {
                // Each assertion compares whole sequences, so exactly one row for that place may
                // exist in each sheet for January 2023. The 354000 invoice is expected in b2cl,
                // the MHO3 voucher in cdnur, and only the taxable 211864.41 of the 250000 invoice
                // in b2cs.
                Assert.Equal(new[] { 354000m }, book.Worksheet("b2cl").RowsUsed().Where(r => r.Cell(4).GetString() == "24-Gujarat").Select(r => Amount(r.Cell(3))));
                Assert.Equal(new[] { 295000m }, book.Worksheet("cdnur").RowsUsed().Where(r => r.Cell(5).GetString() == "24-Gujarat").Select(r => Amount(r.Cell(6))));
                Assert.Equal(new[] { 211864.41m }, book.Worksheet("b2cs").RowsUsed().Where(r => r.Cell(2).GetString() == "24-Gujarat").Select(r => Amount(r.Cell(5))));
            }
        }

        [Fact]
        public void GSTR3BWorkbookHoldsOutwardSuppliesItcAndTheFirmsYear()
        {
            var cells = new[] { "C11", "E11", "D26" };
            // Other tests may already have saved vouchers in the same year, so the three cells are
            // read first and only the change is asserted.
            decimal[] before;
            using (var book = Workbook("GSTR3BExcel"))
                before = cells.Select(c => Amount(book.Worksheet("GSTR-3B").Cell(c))).ToArray();
            SaveSaleAndPurchase();
            using (var book = Workbook("GSTR3BExcel"))
            {
                var sheet = book.Worksheet("GSTR-3B");
                Assert.Equal("2022-23", sheet.Cell("G5").GetString());
                // The expected rises are the sale's 1000 taxable and its 90 tax, plus 45, which is
                // the 9% split on the 500 purchase.
                Assert.Equal(new[] { 1000m, 90m, 45m }, cells.Select((c, i) => Amount(sheet.Cell(c)) - before[i]));
            }
        }

        [Fact]
        public void GSTR3BWorkbookHoldsTheTaxOfInterStateSalesToCompositionDealers()
        {
            var cells = new[] { "E79", "F79" };
            decimal[] before;
            using (var book = Workbook("GSTR3BExcel", "20220601", "20220630"))
                before = cells.Select(c => Amount(book.Worksheet("GSTR-3B").Cell(c))).ToArray();
            // Random.Next(1000, 9999) gives four digits from 1000 to 9998, so each run builds a
            // different GSTIN for the dealer.
            var (_, dealer, ledger, item) = PartyAndItem("24AAAPC" + new Random().Next(1000, 9999) + "C1Z5", "Composition Dealer", "MHO25", "KGS");
            // A ledger saved with a GSTIN is kept as a regular registration, so the dealer's status is set as the admin's query page does.
            server.Execute("Update Ledgers set RegStatus = 'Composition Dealer' where Id = '" + dealer + "'");
            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220610, Ledger_Id = dealer, Amount = 2360m, Footers = new object[0], Adjustments = new object[0],
                Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 10m, StockQuantity = 10m, Amount = 2000m, TaxableAmount = 2000m,
                    GST = 18m, IPer = 18m, IAmt = 360m, HSNCode = "1701", UOM = "KGS" } },
            });
            using (var book = Workbook("GSTR3BExcel", "20220601", "20220630"))
                Assert.Equal(new[] { 2000m, 360m }, cells.Select((c, i) => Amount(book.Worksheet("GSTR-3B").Cell(c)) - before[i]));
        }

        [Fact]
        public void GSTR9WorkbookHoldsTheYearsSuppliesAndPurchasesByHsn()
        {
            string hsn = SaveSaleAndPurchase().hsn;
            using (var book = Workbook("GSTR9"))
            {
                var outward = book.Worksheet("17 HSN Outward").RowsUsed().Single(r => r.Cell(2).GetString() == hsn);
                // Outward shows the 1000 sale with 90 tax, and inward shows the 500 purchase with
                // 45. Both rows are found by the HSN that only this test used.
                Assert.Equal(new[] { 1000m, 90m }, new[] { Amount(outward.Cell(6)), Amount(outward.Cell(10)) });
                var inward = book.Worksheet("18 HSN Inward").RowsUsed().Single(r => r.Cell(2).GetString() == hsn);
                Assert.Equal(new[] { 500m, 45m }, new[] { Amount(inward.Cell(6)), Amount(inward.Cell(10)) });
            }
        }

        [Fact]
        public void WorkbooksWriteTheFinancialYearThatHoldsThePeriod()
        {
            // Periods in April 2022 and in January 2023 both fall in the April-to-March year that
            // starts in 2022, so each export must print "2022-23".
            foreach (var (fromDate, toDate) in new[] { ("20220401", "20220430"), ("20230101", "20230131") })
                using (var book = Workbook("GSTR3BExcel", fromDate, toDate))
                    Assert.Equal("2022-23", book.Worksheet("GSTR-3B").Cell("G5").GetString());
            using (var book = Workbook("GSTR9"))
                Assert.Equal("2022-23", book.Worksheet("Home").Cell("D7").GetString());
        }

        [Fact]
        public void GSTR1JsonReportsAnInterStateSaleOfTwoAndAHalfLakhToAnUnregisteredBuyer()
        {
            // The unit here is "KG" rather than the "KGS" used by the other tests.
            var (_, buyer, ledger, item) = PartyAndItem(null, "Unregistered", "MHO25", "KG");
            // The HSN is a random six-digit number from 100000 to 999998, so the JSON rows can be
            // told apart from other runs.
            string hsn = new Random().Next(100000, 999999).ToString();
            // A 250000 sale splits into 211864.41 taxable and 38135.59 IGST, which the b2cs entry
            // must repeat exactly. The returned object supplies FormatedNumber for the doc_issue
            // check.
            var sale = server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20230210, Ledger_Id = buyer, Amount = 250000m, Footers = new object[0], Adjustments = new object[0],
                Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 100m, StockQuantity = 100m, Amount = 211864.41m, TaxableAmount = 211864.41m,
                    GST = 18m, IPer = 18m, IAmt = 38135.59m, HSNCode = hsn, UOM = "KG" } },
            });
            // The untaxed 1000 voucher on series MHO12 is expected under the
            // inward-supply-from-unregistered-person document type.
            var rcm = server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO12", VoucherDate = 20230211, Ledger_Id = buyer, Amount = 1000m, Footers = new object[0], Adjustments = new object[0],
                Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 1m, StockQuantity = 1m, Amount = 1000m, TaxableAmount = 1000m, HSNCode = hsn, UOM = "KG" } },
            });

            var response = server.Send(HttpMethod.Get, "api/Export/GSTR1Json", null, new Dictionary<string, string>
            {
                { "FromDate", "20230201" }, { "ToDate", "20230228" }, { "Mode", "A" },
            });
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // The decoded bytes are read as ASCII text before parsing, so non-ASCII characters in
            // the JSON would not survive.
            var json = Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.ASCII.GetString(JsonConvert.DeserializeObject<byte[]>(server.Text(response))));
            // Single requires exactly one b2cs entry with place "24" and rate 18 in February 2023.
            var b2cs = json["b2cs"].Single(o => (string)o["pos"] == "24" && (int)o["rt"] == 18);
            Assert.Equal("INTER", (string)b2cs["sply_ty"]);
            Assert.Equal(new[] { 211864.41m, 38135.59m }, new[] { (decimal)b2cs["txval"], (decimal)b2cs["iamt"] });
            Assert.Contains(json["doc_issue"]["doc_det"].SelectMany(o => o["docs"]), o => (string)o["to"] == (string)sale["FormatedNumber"]);
            Assert.Contains(json["doc_issue"]["doc_det"].Where(o => (string)o["doc_typ"] == "Invoices for inward supply from unregistered person").SelectMany(o => o["docs"]), o => (string)o["to"] == (string)rcm["FormatedNumber"]);
        }

        [Fact]
        public void GSTR9HsnOutwardQuantityIsNetOfCreditNotes()
        {
            // SaveSaleAndPurchase sells 10 units worth 1000 on this HSN. The MHO3 voucher below
            // takes back 4 units worth 400 on the same HSN, so the outward row should show 10 − 4
            // = 6 and 1000 − 400 = 600.
            string hsn = SaveSaleAndPurchase().hsn;
            // The party's GSTIN reuses the first four digits of the HSN, so it differs from the
            // sale party's, which starts "27AAAPK".
            var (_, party, ledger, item) = PartyAndItem("27AAAPJ" + hsn.Substring(0, 4) + "C1Z5", "Regular Registration", "MHO1", "KGS");
            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO3", VoucherDate = 20220420, Ledger_Id = party, Amount = 472m, Footers = new object[0], Adjustments = new object[0],
                Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 4m, StockQuantity = 4m, Amount = 400m, TaxableAmount = 400m,
                    GST = 18m, CPer = 9m, CAmt = 36m, SPer = 9m, SAmt = 36m, HSNCode = hsn, UOM = "KGS" } },
            });
            using (var book = Workbook("GSTR9"))
            {
                var outward = book.Worksheet("17 HSN Outward").RowsUsed().Single(r => r.Cell(2).GetString() == hsn);
                Assert.Equal(new[] { 6m, 600m }, new[] { Amount(outward.Cell(5)), Amount(outward.Cell(6)) });
            }
        }

        [Fact]
        public void TallyGroupExportKeepsAGroupWhoseParentWasDeleted()
        {
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            // A child group is created under a parent, and then the parent is deleted. The Tally
            // export must still list the child.
            string parent = (string)server.Post("api/LedgerGroup", new { Name = "Wholesale " + suffix, Under = server.PrimaryGroup() })["Id"];
            server.Post("api/LedgerGroup", new { Name = "Wholesale Pune " + suffix, Under = parent });
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/LedgerGroup/" + parent).StatusCode);

            var response = server.Send(HttpMethod.Get, "api/TallyConn/LedgerGroup", null, new Dictionary<string, string>
            {
                { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "A" },
            });
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // This endpoint's body is a JSON string rather than a byte array.
            Assert.Contains("Wholesale Pune " + suffix, JsonConvert.DeserializeObject<string>(server.Text(response)));
        }

        [Fact]
        public void DetailLedgerCountsEachPostingWithoutAVoucherOnOneDate()
        {
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            string party = (string)server.Post("api/Ledger", new { Name = "Joshi Brothers " + suffix, GroupId = server.PrimaryGroup() })["Id"];
            // Four postings go straight into AccountsBooks on one date with no voucher, each with
            // its own serial. They sum to 300 + 200 − 70 − 30 = 400, so counting every row exactly
            // once gives "400.00 Dr.".
            foreach (var (serial, amount) in new[] { (1, 300), (2, 200), (3, -70), (4, -30) })
                server.Execute("Insert into AccountsBooks(Id,Ledger_Id,Dated,Amount,A,B,AB,Serial,Narration,ReferenceNumber) values ('DL|" + suffix + "|" + serial + "','" + party + "',20220420," + amount + ",1,0,0," + serial + ",'Entry " + serial + "','')");

            var response = server.Send(HttpMethod.Get, "api/Export/DetailLedger", null, new Dictionary<string, string>
            {
                { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "A" }, { "LedgerId", party },
            });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Closing Balance:  400.00 Dr.", PrintTests.Text(JsonConvert.DeserializeObject<byte[]>(server.Text(response))));
        }

        [Fact]
        public void DetailLedgerOfTheSalesLedgerEndsASaleWithItsVehicleThoughItsReferenceNumberDiffers()
        {
            // The party has an empty GSTIN and is unregistered.
            var (_, party, ledger, item) = PartyAndItem("", "Unregistered", "MHO1", "KGS");
            // The sale's reference "Bill 8" differs from the vehicle number, and the export is
            // taken for the sales ledger rather than the party.
            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220420, ReferenceNumber = "Bill 8", TransportVehicleNumber = "MH12DL8", Ledger_Id = party, Amount = 400m, Footers = new object[0], Adjustments = new object[0],
                Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 4m, StockQuantity = 4m, Rate = 100m, Amount = 400m, TaxableAmount = 400m, UOM = "KGS" } },
            });

            var response = server.Send(HttpMethod.Get, "api/Export/DetailLedger", null, new Dictionary<string, string>
            {
                { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "A" }, { "LedgerId", ledger },
            });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Gaadi No: MH12DL8", PrintTests.Text(JsonConvert.DeserializeObject<byte[]>(server.Text(response))));
        }

        [Fact]
        public void DetailLedgerInPersonalModeHoldsThePersonalOpeningOnly()
        {
            string name = "Desai Brothers " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The ledger opens with 1000 in BalanceA and 400 in BalanceB. In mode B the closing
            // balance should be 400 Dr, so the 1000 must not be added.
            string party = (string)server.Post("api/Ledger", new { Name = name, GroupId = server.PrimaryGroup(), BalanceA = 1000m, BalanceB = 400m })["Id"];

            var response = server.Send(HttpMethod.Get, "api/Export/DetailLedger", null, new Dictionary<string, string>
            {
                { "FromDate", "20220301" }, { "ToDate", "20230331" }, { "Mode", "B" }, { "LedgerId", party },
            });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Closing Balance:  400.00 Dr.", PrintTests.Text(JsonConvert.DeserializeObject<byte[]>(server.Text(response))));
        }

        /// <summary>The export's zip, as the server sends it for the firm's year, opened on the workbook it holds.</summary>
        private XLWorkbook Workbook(string id, string fromDate = "20220401", string toDate = "20230331")
        {
            // The export is requested in mode A for the given period, which defaults to April 2022
            // to March 2023.
            var response = server.Send(HttpMethod.Get, "api/Export/" + id, null, new Dictionary<string, string>
            {
                { "FromDate", fromDate }, { "ToDate", toDate }, { "Mode", "A" },
            });
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // The body decodes to a zip archive, and Single requires it to hold exactly one entry,
            // which is copied into memory and opened as the workbook.
            var zip = new ZipArchive(new MemoryStream(JsonConvert.DeserializeObject<byte[]>(server.Text(response))));
            var workbook = new MemoryStream();
            using (var entry = zip.Entries.Single().Open()) entry.CopyTo(workbook);
            return new XLWorkbook(workbook);
        }

        private static decimal Amount(IXLCell cell)
        {
            // An empty cell counts as 0, so a snapshot of a cell with no data yet can still be
            // subtracted. The invariant culture with NumberStyles.Number accepts a value such as
            // "1,000.50" as 1000.50.
            return cell.GetString() == "" ? 0m : decimal.Parse(cell.GetString(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>A party (GSTIN, registration, state) and an 18% item whose tax category posts to a sales ledger, in a ledger group of their own.</summary>
        private (string group, string party, string ledger, string item) PartyAndItem(string gstin, string regStatus, string stateId, string uom)
        {
            // Every call makes its own group, so the party, the ledger and the item get fresh
            // names. The single ledger fills every ledger slot of the 18% tax category.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            // The local Post returns the "Id" field of the created record.
            string Post(string path, object body) => (string)server.Post("api/" + path, body)["Id"];
            string group = Post("LedgerGroup", new { Name = "GST Parties " + suffix, Under = server.PrimaryGroup() });
            string party = Post("Ledger", new { Name = "Kiran Traders " + suffix, GroupId = group, GSTIN = gstin, RegStatus = regStatus, State_Id = stateId });
            string ledger = Post("Ledger", new { Name = "Sales 18% " + suffix, GroupId = group });
            string tax = Post("TaxCategory", new { Name = "GST 18% " + suffix, GST = 18m, SaleLedgerId = ledger, PurLedgerId = ledger, COutLedgerId = ledger, SOutLedgerId = ledger, CInLedgerId = ledger, SInLedgerId = ledger });
            string item = Post("Item", new { Name = "Wheat " + suffix, TaxCategoryId = tax, MaintainStock = true, UOM = uom });
            return (group, party, ledger, item);
        }

        /// <summary>A sale of 1000 at 18% to a registered party and a purchase of 500 on a purchase series, on an HSN of their own.</summary>
        private (string gstin, string hsn) SaveSaleAndPurchase()
        {
            // The GSTIN embeds the first four HSN digits. For example, HSN 483920 gives
            // "27AAAPK4839C1Z5".
            string hsn = new Random().Next(100000, 999999).ToString(), gstin = "27AAAPK" + hsn.Substring(0, 4) + "C1Z5";
            var (group, party, ledger, item) = PartyAndItem(gstin, "Regular Registration", "MHO1", "KGS");
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            string Post(string path, object body) => (string)server.Post("api/" + path, body)["Id"];
            string supplier = Post("Ledger", new { Name = "Patel Suppliers " + suffix, GroupId = group, RegStatus = "Regular Registration", State_Id = "MHO1" });
            // The purchase voucher group is inserted only when no row with Id EXPG1 exists, so
            // repeated calls reuse one row.
            server.Execute("Insert into VoucherGroups(Id,Name,Alias,Branch_Id,EnteredBy,NumId,AccountsBook,InventoryBook,Status) "
                + "Select 'EXPG1','Purchase','Purchase','MHO','MHO1',902,1,1,1 where not exists (Select 1 from VoucherGroups where Id = 'EXPG1')");
            string series = Post("VoucherSeries", new { Name = "Purchase " + suffix, VoucherGroupId = "EXPG1", Style = 2, A = 1, AB = 1 });
            // Both vouchers are dated 20220415. The sale is 1000 on MHO1 with an Amount of 1180
            // and 90 each of CGST and SGST. The purchase is 500 on the new series with 590 and 45
            // each.
            foreach (var (seriesId, ledgerId, taxable) in new[] { ("MHO1", party, 1000m), (series, supplier, 500m) })
                server.Post("api/Voucher", new
                {
                    VoucherSeriesId = seriesId, VoucherDate = 20220415, Ledger_Id = ledgerId, Amount = taxable * 1.18m, Footers = new object[0], Adjustments = new object[0],
                    Metas = new[] { new { Serial = 1, ItemId = item, Ledger_Id = ledger, Quantity = 10m, StockQuantity = 10m, Amount = taxable, TaxableAmount = taxable,
                        GST = 18m, CPer = 9m, CAmt = taxable * 0.09m, SPer = 9m, SAmt = taxable * 0.09m, HSNCode = hsn, UOM = "KGS" } },
                });
            return (gstin, hsn);
        }
    }
}
