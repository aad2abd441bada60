/*
 * Integration tests that create ledger groups, ledgers, tax categories, sundries, items and sale
 * vouchers through the server's API, then request each voucher's PDF in named print layouts and
 * check what the pages show and where. Pdf sends the request through Print, fails on any body
 * containing "Message" and otherwise deserializes a JSON byte array. Text pulls the literal
 * strings shown with Tj out of each page's content stream, and Placed also takes the x and y of
 * the Tm before each string, so tests can check page breaks and overlaps. Sale builds a fresh set
 * of records per call from the shared suffix and counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Classes in the same xUnit collection share one ServerFixture instance and do not run in
    /// parallel with each other, so tests here see records other tests in the collection left on
    /// the same server.
    /// </summary>
    [Collection("Server")]
    public class PrintTests
    {
        private readonly ServerFixture server;
        /// <summary>
        /// Six hex characters of a new GUID; xUnit builds a new instance for each test, so each
        /// test gets its own suffix, and appending it to record names keeps one test's ledgers,
        /// items and series from clashing with another's.
        /// </summary>
        private readonly string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
        /// <summary>
        /// Counts Sale calls within one test, so each call's records get a distinct name such as
        /// suffix + "1", then suffix + "2".
        /// </summary>
        private int sales;

        public PrintTests(ServerFixture server)
        {
            this.server = server;
            // Runs once per test, before any request the test sends.
            server.Login();
        }

        /// <summary>GET api/Print/{id} with the headers the client's LoadPrint sends.</summary>
        private HttpResponseMessage Print(string id, string printName)
        {
            // The layout travels in the PrintName header while the voucher id is the only path
            // segment; the other three headers are sent fixed.
            return server.Send(HttpMethod.Get, "api/Print/" + id, null, new Dictionary<string, string>
            {
                { "IsBarcode", "No" }, { "EwayBill", "" }, { "CopyName", "" }, { "PrintName", printName },
            });
        }

        /// <summary>The text the pages show: the layouts write WinAnsi strings with Tj.</summary>
        internal static string Text(byte[] pdf)
        {
            // Pages in iTextSharp are numbered from 1, which is why the loop below runs 1 to
            // NumberOfPages inclusive.
            var reader = new PdfReader(pdf);
            var text = new StringBuilder();
            for (int page = 1; page <= reader.NumberOfPages; page++)
                foreach (Match m in Regex.Matches(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page)), @"\(((?:\\.|[^\\)])*)\)\s*Tj"))
                    text.AppendLine(m.Groups[1].Value);
            // Each string ends in a line break, so a test can look for a string that starts a line
            // by searching for "\n" before it.
            return text.ToString();
        }

        [Fact]
        public void SaleVoucherPrintsWithLayoutsOfTwoFamilies()
        {
            // One item line of 2 at 1000 gives a taxable 2000, CGST and SGST at 9% give 180 each,
            // and the voucher amount is 2000 + 180 + 180 = 2360.
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Debtors " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Sharma Traders " + suffix, GroupId = group, GSTIN = "27ABCDE1234F1Z5", Status = 1 })["Id"];
            string sales = (string)server.Post("api/Ledger", new { Name = "Sales " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 18 " + suffix, GST = 18, SaleLedgerId = sales })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Almirah " + suffix, TaxCategoryId = tax, HSNCode = "94032010" })["Id"];
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1",
                VoucherDate = 20220501,
                Dated = 20220501,
                Ledger_Id = party,
                LedgerId2 = party,
                Amount = 2360,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 2, Rate = 1000, TaxableAmount = 2000, Amount = 2000, CPer = 9, SPer = 9, CAmt = 180, SAmt = 180, TaxCategoryId = tax } }
            })["Id"];

            // KP is an A4 GST invoice, GP an A5 one, CT one that draws an image from Icons.
            foreach (var layout in new[] { "KP", "GP", "CT" })
            {
                // Each of the three layouts must show the party name, the item name, the HSN code,
                // the taxable amount and the grand total with thousands grouping and two decimals.
                var text = Text(Pdf(voucher, layout));
                Assert.Contains("Sharma Traders " + suffix, text);
                Assert.Contains("Almirah " + suffix, text);
                Assert.Contains("94032010", text);
                Assert.Contains("2,000.00", text);
                Assert.Contains("2,360.00", text);
            }
            // The delivery order DoPdfAS writes "Same" in the font its text before it set.
            Assert.Contains("Same", Text(Pdf(voucher, "DoPdfAS")));
        }

        /// <summary>Each text the pages show with its page and the x and y its Tm places it at.</summary>
        private static List<(int Page, float X, float Y, string Text)> Placed(byte[] pdf)
        {
            // Same decoding as Text, but each match also needs a Tm before it.
            var reader = new PdfReader(pdf);
            // Of Tm's six operands, the last two are the x and y translation, and the regex takes
            // the two numbers just before "Tm" as those. [^()]* lets other operators sit between
            // Tm and the string but not another string, so only the first string after each Tm is
            // captured. PDF y grows upward from the bottom of the page, so in the tests a larger Y
            // means higher up. Invariant culture keeps "." as the decimal point whatever the
            // machine's culture.
            return Enumerable.Range(1, reader.NumberOfPages).SelectMany(page => Regex.Matches(Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page)), @"([-\d.]+) ([-\d.]+) Tm[^()]*\(((?:\\.|[^\\)])*)\)\s*Tj").Cast<Match>()
                .Select(m => (page, float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture), m.Groups[3].Value))).ToList();
        }

        /// <summary>A sale of one item in as many rows as asked, in the given series.</summary>
        private string Sale(int rows, string series = "MHO1", string cashCustomer = null, object[] footers = null)
        {
            // The prefix increment runs before concatenation, so the first call in a test uses
            // suffix + "1".
            string name = suffix + ++sales;
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Debtors " + name, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Sharma Traders " + name, GroupId = group, GSTIN = "27ABCDE1234F1Z5", Status = 1 })["Id"];
            // The tax category's sale ledger is the party itself; each call creates its own group,
            // party, tax category and item.
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 18 " + name, GST = 18, SaleLedgerId = party })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Almirah " + name, TaxCategoryId = tax, HSNCode = "94032010", UOM = "NOS" })["Id"];
            // Every row is 1 at 100, with CGST and SGST at 9% giving 9 each, so a row is worth 118
            // and the voucher amount is 118 * rows; for example 40 rows give 4720. Footers default
            // to an empty array rather than null, and CashCustomerName is null unless a name is
            // given.
            return (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = series, VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 118 * rows,
                CashCustomerName = cashCustomer, Footers = footers ?? new object[0],
                Metas = Enumerable.Range(1, rows).Select(i => new { Serial = i, ItemId = item, Quantity = 1, Rate = 100, TaxableAmount = 100, Amount = 100, CPer = 9, SPer = 9, CAmt = 9, SAmt = 9, TaxCategoryId = tax }).ToArray()
            })["Id"];
        }

        /// <summary>The PDF a layout prints; a print that fails answers a Message instead.</summary>
        private byte[] Pdf(string id, string layout)
        {
            // A failed print answers a JSON object with a Message; the assertion puts the layout
            // and the whole body in its failure text.
            var body = server.Text(Print(id, layout));
            Assert.True(!body.Contains("Message"), layout + ": " + body);
            // Json.NET reads a byte array from a base64 JSON string, so a successful body is the
            // PDF serialized that way.
            return JsonConvert.DeserializeObject<byte[]>(body);
        }

        [Fact]
        public void VoucherWhoseSeriesIsGonePrints()
        {
            // A series under the MHO1 group that the voucher is saved in and which is deleted
            // before printing.
            string series = (string)server.Post("api/VoucherSeries", new { Name = "Bills " + suffix, VoucherGroupId = "MHO1", Style = 2, Status = 1, MinimumWidth = 3 })["Id"];
            string voucher = Sale(1, series);
            // The delete must succeed, so each print below runs against a voucher whose series
            // record no longer exists.
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/VoucherSeries/" + series).StatusCode);
            // StartsWith is used because Sale names the item with the suffix plus its call number,
            // e.g. suffix + "1".
            foreach (var layout in new[] { "GALNELIN", "Belvedex", "BelvedexForBackup20220331", "Belvedex2", "MivivioTelecom", "KPEstimate", "KP" })
                Assert.Contains(Placed(Pdf(voucher, layout)), l => l.Text.StartsWith("Almirah " + suffix));
        }

        [Fact]
        public void LaterPagesRepeatTheFirstPagesHeader()
        {
            // Forty rows force a second page, and the cash customer's name must appear again on
            // it.
            var cash = Placed(Pdf(Sale(40, "MHO1", "Ramesh Kumar"), "LanvotraTraders"));
            Assert.Contains(cash, l => l.Page == 2 && l.Text == "Ramesh Kumar");
            // The MHO4 series prints in GP with the reference label repeated on page 2 and no bank
            // detail on any page.
            var debitNote = Placed(Pdf(Sale(40, "MHO4"), "GP"));
            Assert.Contains(debitNote, l => l.Page == 2 && l.Text == "Reff No. :");
            Assert.DoesNotContain(debitNote, l => l.Text == "Bank Detail :");
            // Rows on a later page start under the column heading band at 500-515.
            var rs = Placed(Pdf(Sale(40), "RS"));
            // Only page-2 item rows are checked; each must sit below the heading band, that is, at
            // y under 500.
            Assert.All(rs.Where(l => l.Page == 2 && l.Text.StartsWith("Almirah")), l => Assert.True(l.Y < 500, l.Y + ""));
        }

        [Fact]
        public void TotalsDoNotOverprintTheLastItemRows()
        {
            // One 22-row voucher is printed in all three layouts.
            string voucher = Sale(22);
            foreach (var layout in new[] { "MivivioTelecom", "RS", "RSOld" })
            {
                var lines = Placed(Pdf(voucher, layout));
                // Single fails if a layout draws "Total" more than once or not at all.
                var total = lines.Single(l => l.Text == "Total");
                // Item rows on the totals' page must sit more than 13 units above the Total text,
                // so a row cannot share or touch its line.
                Assert.All(lines.Where(l => l.Page == total.Page && l.Text.StartsWith("Almirah")), l => Assert.True(l.Y > total.Y + 13, layout + " " + l.Y));
            }
        }

        [Fact]
        public void SaleOfASeriesWithoutAliasPrintsWithEachLayout()
        {
            // A series saved again (PUT) with no Alias keeps a null Alias.
            string series = (string)server.Post("api/VoucherSeries", new { Name = "Counter " + suffix, VoucherGroupId = "MHO1", Style = 2, A = 1, AB = 1 })["Id"];
            // The saved series is fetched, its Alias set to null and written back with PUT, which
            // must succeed before the sale is made.
            var saved = server.Json(server.Send(HttpMethod.Get, "api/VoucherSeries/" + series));
            saved["Alias"] = null;
            Assert.True(server.Send(HttpMethod.Put, "api/VoucherSeries/" + series, saved.ToString()).IsSuccessStatusCode);
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Buyers " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Verma Stores " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 12 " + suffix, GST = 12, SaleLedgerId = party })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Tiles " + suffix, TaxCategoryId = tax, HSNCode = "69072100", UOM = "KG" })["Id"];
            // 4 at 250 gives 1000 taxable; CGST and SGST at 6% give 60 each, so the tax is 120 and
            // the voucher 1120.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = series, VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 1120,
                // A two-letter unit, and a Remark2 of over 50 characters beside a short item name.
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 4, Rate = 250, TaxableAmount = 1000, Amount = 1000, CPer = 6, SPer = 6, CAmt = 60, SAmt = 60, TaxCategoryId = tax,
                    Remark2 = "Glazed floor tiles, 600 x 600 mm, packed four to a box" } }
            })["Id"];

            // Every layout must print the taxable 1,000.00.
            foreach (var layout in new[] { "AM", "AE", "SSE_A4", "DaldelorMarblesA4", "IxroraEnt", "SolmedorTC", "CPSEstimate", "LT", "GALNELINEstimate", "GALNELINSaleOrder" })
            {
                var text = Text(Pdf(voucher, layout));
                Assert.Contains("1,000.00", text);
                // The tax in words is the GST total, 120, not the invoice amount.
                if (layout == "DaldelorMarblesA4") Assert.Contains("\nOne Hundred And Twenty .", text);
            }
        }

        [Fact]
        public void FooterChargesPrintOnLinesOfTheirOwn()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Dealers " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Gupta Agencies " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 18 " + suffix, GST = 18, SaleLedgerId = party })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Chair " + suffix, TaxCategoryId = tax, HSNCode = "94017100", UOM = "NOS" })["Id"];
            // Freight is charged before GST, packing after it.
            string freight = (string)server.Post("api/Sundry", new { Name = "Freight " + suffix, Type = 1, EffectSalePurchaseLedger = 1, Status = 1 })["Id"];
            // Both charges are Type 1; EffectSalePurchaseLedger is 1 for freight and 0 for
            // packing.
            string packing = (string)server.Post("api/Sundry", new { Name = "Packing " + suffix, Type = 1, EffectSalePurchaseLedger = 0, Status = 1 })["Id"];
            // The amount is the plain sum 2000 + 180 + 180 + 50 + 20 = 2430; no tax is added on
            // either charge.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 2430,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 2, Rate = 1000, TaxableAmount = 2000, Amount = 2000, CPer = 9, SPer = 9, CAmt = 180, SAmt = 180, TaxCategoryId = tax } },
                Footers = new[] { new { Serial = 1, Sundry_Id = freight, Name = "Freight", Amount = 50 }, new { Serial = 2, Sundry_Id = packing, Name = "Packing", Amount = 20 } }
            })["Id"];

            // The labels of the totals column (x 375 or 410) must not share a line.
            foreach (var layout in new[] { "IxroraEnt", "AM", "LT", "SyraRoOld" })
            {
                // Page-1 strings exactly at x 375 or 410 and below y 215 are taken as the
                // totals-column labels, sorted by height.
                var ys = Placed(Pdf(voucher, layout))
                    .Where(t => t.Page == 1 && (t.X == 375 || t.X == 410) && t.Y < 215).Select(t => t.Y).OrderBy(y => y).ToList();
                // Without this, a layout whose labels sit elsewhere would pass the spacing loop
                // with nothing in it.
                Assert.NotEmpty(ys);
                // Each pair of neighbouring labels must be at least 9 units apart, so two charges
                // cannot print over one another.
                for (int i = 1; i < ys.Count; i++)
                    Assert.True(ys[i] - ys[i - 1] >= 9, layout + ": " + string.Join(", ", ys));
            }
        }

        [Fact]
        public void DeliveryOrderDrawsARecurringPartyPairOnce()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Buyers " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string buyer = (string)server.Post("api/Ledger", new { Name = "Gupta Sugar " + suffix, GroupId = group, State_Id = "MHO1", Status = 1 })["Id"];
            string first = (string)server.Post("api/Ledger", new { Name = "Verma Stores " + suffix, GroupId = group, State_Id = "MHO1", Status = 1 })["Id"];
            string second = (string)server.Post("api/Ledger", new { Name = "Joshi Mart " + suffix, GroupId = group, State_Id = "MHO1", Status = 1 })["Id"];
            // This ledger's Alias equals the second consignee's name, so it reads the same as the
            // second while being another ledger.
            string twin = (string)server.Post("api/Ledger", new { Name = "Joshi Mart Annex " + suffix, Alias = "Joshi Mart " + suffix, GroupId = group, State_Id = "MHO1", Status = 1 })["Id"];
            string sales = (string)server.Post("api/Ledger", new { Name = "Sugar Sales " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 5 " + suffix, GST = 5, SaleLedgerId = sales })["Id"];
            // The twin's line uses the second item, so its name counts that line alone.
            string item = (string)server.Post("api/Item", new { Name = "M30 " + suffix, TaxCategoryId = tax })["Id"];
            string other = (string)server.Post("api/Item", new { Name = "S30 " + suffix, TaxCategoryId = tax })["Id"];
            // Lines in serial order go to the first consignee, the second, the first again, then one that shares the second's alias.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, ReferenceNumber = "7", Ledger_Id = buyer, LedgerId2 = buyer, Amount = 35000,
                Metas = new[] { first, second, first, twin }.Select((shipTo, i) => new { Serial = i + 1, ItemId = shipTo == twin ? other : item, Ledger_Id = buyer, LedgerId2 = shipTo, Quantity = 1 + i, Remark = "Lot " + (i + 1), Rate = 3500, Amount = 3500 * (1 + i), TaxableAmount = 3500 * (1 + i), TaxCategoryId = tax }).ToArray()
            })["Id"];

            foreach (var layout in new[] { "DoPdfAS", "DoPdfAS2", "DoPdf1", "DoPdf2", "DoPdf3", "DoPdf4", "DoPdf5", "DoPdf6", "DoPdf7", "DoPdf8", "DoPdf9", "DoPdf10" })
            {
                var text = Text(Pdf(voucher, layout));
                Assert.True(Regex.Matches(text, "Verma Stores " + suffix).Count == 1, layout);
                // The twin's item appears once, so its line is printed and printed only once.
                Assert.True(Regex.Matches(text, "S30 " + suffix).Count == 1, layout);
            }
        }

        [Fact]
        public void DeliveryOrderMovesALongPartyBlockToANewPage()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Mills " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string buyer = (string)server.Post("api/Ledger", new { Name = "Bansal Foods " + suffix, GroupId = group, State_Id = "MHO1", Status = 1 })["Id"];
            // Four ship-to ledgers, one per depot, indexed 0 to 3 by the line array below.
            var shipTo = new[] { "Depot A", "Depot B", "Depot C", "Depot D" }.Select(name => (string)server.Post("api/Ledger", new { Name = name + " " + suffix, GroupId = group, State_Id = "MHO1", Status = 1 })["Id"]).ToArray();
            string sales = (string)server.Post("api/Ledger", new { Name = "Mill Sales " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 5 M " + suffix, GST = 5, SaleLedgerId = sales })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "S30 " + suffix, TaxCategoryId = tax })["Id"];
            // Three one-line blocks leave the fourth block, of twenty lines, to start at y 242, where it would run below the page.
            var lines = new[] { 0, 1, 2 }.Concat(Enumerable.Repeat(3, 20)).ToArray();
            // 23 lines at 3500 each give 80500.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, ReferenceNumber = "8", Ledger_Id = buyer, LedgerId2 = buyer, Amount = 80500,
                Metas = lines.Select((depot, i) => new { Serial = i + 1, ItemId = item, Ledger_Id = buyer, LedgerId2 = shipTo[depot], Quantity = 1, Remark = "Lot " + (i + 1), Rate = 3500, Amount = 3500, TaxableAmount = 3500, TaxCategoryId = tax }).ToArray()
            })["Id"];

            foreach (var layout in new[] { "DoPdf1", "DoPdf2", "DoPdf3", "DoPdf5", "DoPdfAS2", "DoPdf10" })
            {
                // No string may be placed at a negative y, that is, below the bottom of the page.
                Assert.DoesNotContain(Placed(Pdf(voucher, layout)), t => t.Y < 0);
            }
        }

        [Fact]
        public void LongReceiptGrowsToHoldEveryLine()
        {
            // Fourteen rows make the receipt taller than its base roll.
            var pdf = Pdf(Sale(14), "Solmedor");
            // The receipt is drawn for a 600-point roll and shifted up by what the roll grew.
            float grown = new PdfReader(pdf).GetPageSize(1).Height - 600;
            var lines = Placed(pdf);
            // The closing line must still be printed.
            Assert.Contains(lines, l => l.Text == "Authorised Signatory");
            // Even before the shift by the growth, no line may fall below the page bottom.
            Assert.DoesNotContain(lines, l => l.Y + grown < 0);
        }

        [Fact]
        public void NinthRowGoesToANewPage()
        {
            // Eight rows fill the A5 item table above its totals band at 160-175.
            var rows = Placed(Pdf(Sale(9), "GP1")).Where(l => l.Text.StartsWith("Almirah")).ToList();
            // The count proves every row printed exactly once, not dropped or repeated.
            Assert.Equal(9, rows.Count);
            // Every row, on either page, must stay above 175, the top of the totals band, which
            // forces the ninth onto page 2.
            Assert.All(rows, l => Assert.True(l.Y > 175, l.Page + " " + l.Y));
        }

        [Fact]
        public void LongHsnSummaryContinuesOnANewPage()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Contractors " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Desai Electricals " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 18 E " + suffix, GST = 18, SaleLedgerId = party })["Id"];
            // Nine items with HSN codes 85366901 to 85366909, so the HSN summary has nine distinct
            // rows.
            var items = Enumerable.Range(1, 9).Select(k => (string)server.Post("api/Item", new { Name = "Fitting " + k + " " + suffix, TaxCategoryId = tax, HSNCode = "8536690" + k })["Id"]).ToArray();
            // Nine lines of 118 each give 1062.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 1062,
                Metas = items.Select((item, i) => new { Serial = i + 1, ItemId = item, Quantity = 1, Rate = 100, TaxableAmount = 100, Amount = 100, CPer = 9, SPer = 9, CAmt = 9, SAmt = 9, TaxCategoryId = tax }).ToArray()
            })["Id"];

            // Each layout's HSN summary column and the line under the summary the rows must stay above.
            foreach (var (layout, x, floor) in new[] { ("SyraRoOld", 37, 125), ("GP1", 17, 95), ("KP", 23, 95), ("DrasatroAutoWithSummary", 23, 150) })
            {
                // The x filter keeps only the summary column, so HSN codes printed in the item
                // table at another x are not counted.
                var rows = Placed(Pdf(voucher, layout)).Where(l => l.X == x && l.Text.StartsWith("853669")).ToList();
                Assert.Equal(9, rows.Count);
                // Summary rows on every page must stay above the line under the summary.
                Assert.All(rows, l => Assert.True(l.Y > floor, layout + ": " + l.Page + " " + l.Y));
            }
        }

        [Fact]
        public void InvoiceShowsBothAddressLinesOfTheBuyer()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Retail " + suffix, Under = "Primary", Nature = "A" })["Id"];
            // Both address lines are set so the layouts can join them.
            string party = (string)server.Post("api/Ledger", new { Name = "Rao Motors " + suffix, GroupId = group, Address1 = "12 MG Road", Address2 = "Near Bus Stand", State_Id = "MHO1", Status = 1 })["Id"];
            string sales = (string)server.Post("api/Ledger", new { Name = "Parts Sales " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 28 " + suffix, GST = 28, SaleLedgerId = sales })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Brake Pad " + suffix, TaxCategoryId = tax })["Id"];
            // 1000 taxable with CGST and SGST at 14% giving 140 each makes 1280.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 1280,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 1, Rate = 1000, TaxableAmount = 1000, Amount = 1000, CPer = 14, SPer = 14, CAmt = 140, SAmt = 140, TaxCategoryId = tax } }
            })["Id"];

            foreach (var layout in new[] { "DrasatroAuto", "DrasatroAutoWithSummary" })
            {
                // The two lines must print as one string joined by a comma and a space.
                Assert.Contains("12 MG Road, Near Bus Stand", Text(Pdf(voucher, layout)));
            }
        }

        [Fact]
        public void MissingVoucherGivesTheMessageTheClientReads()
        {
            // The id does not exist and no layout name is sent, so the server answers a message
            // instead of a PDF.
            var body = server.Text(Print("NO" + suffix, ""));
            Assert.Contains("Message", body);
            dynamic json = JsonConvert.DeserializeObject(body);
            // The print is checked against this exact message text.
            Assert.Equal("Format Name Required", (string)json.Message);
        }

        [Fact]
        public void FooterChargesMoveTheTotalsOffTheLastItemRows()
        {
            // The same two charges as in FooterChargesPrintOnLinesOfTheirOwn, made once and
            // attached to every voucher below.
            string freight = (string)server.Post("api/Sundry", new { Name = "Freight " + suffix, Type = 1, EffectSalePurchaseLedger = 1, Status = 1 })["Id"];
            string packing = (string)server.Post("api/Sundry", new { Name = "Packing " + suffix, Type = 1, EffectSalePurchaseLedger = 0, Status = 1 })["Id"];
            var footers = new object[] { new { Serial = 1, Sundry_Id = freight, Name = "Freight", Amount = 50 }, new { Serial = 2, Sundry_Id = packing, Name = "Packing", Amount = 20 } };
            // Two charges lift the totals row to 20 and its rule to 35 above the first charge; the last row lands just under that rule.
            foreach (var (layout, rows) in new[] { ("MRTC", 17), ("STC", 17), ("MTC", 19) })
            {
                // Each layout gets its own voucher with the row count that reaches down to its
                // totals; the footers are passed through Sale.
                var lines = Placed(Pdf(Sale(rows, footers: footers), layout));
                // Single fails unless the charge name is printed exactly once.
                var charge = lines.Single(l => l.Text == "Freight");
                // Rows on the charge's page must sit more than 35 units above the first charge,
                // clear of the totals row and its rule.
                Assert.All(lines.Where(l => l.Page == charge.Page && l.Text.StartsWith("Almirah")), l => Assert.True(l.Y > charge.Y + 35, layout + " " + l.Y));
            }
        }

        [Fact]
        public void EleventhRowGoesToANewPage()
        {
            // The layout prints the branch's city.
            var branch = (JObject)server.Json(server.Send(HttpMethod.Get, "api/Branch/MHO"));
            // City takes the id of a newly created city, not its name.
            branch["City"] = (string)server.Post("api/City", new { Name = "Raipur " + suffix })["Id"];
            Assert.True(server.Send(HttpMethod.Put, "api/Branch/MHO", branch.ToString()).IsSuccessStatusCode);
            // The totals row sits 20 and its rule 35 above Taxable Amount.
            var lines = Placed(Pdf(Sale(11), "SytatixNorverex2"));
            var taxable = lines.Single(l => l.Text == "Taxable Amount");
            // Rows on the Taxable Amount page must sit more than 35 units above it, clear of the
            // totals row and its rule.
            Assert.All(lines.Where(l => l.Page == taxable.Page && l.Text.StartsWith("Almirah")), l => Assert.True(l.Y > taxable.Y + 35, l.Y + ""));
        }

        [Fact]
        public void LongInvoicesContinueOnANewPageAboveTheTotals()
        {
            // One 18-row voucher printed in each layout.
            string voucher = Sale(18);
            // Each layout's totals line or band, which item rows must stay above on every page.
            foreach (var (layout, totals) in new[] { ("CreateTaxInvoicePaper", 285), ("CreateTaxInvoicePaperK", 325), ("ECreateTaxInvoicePaperK", 370), ("Lorbenex", 303), ("Faspiold", 243) })
            {
                var lines = Placed(Pdf(voucher, layout));
                var rows = lines.Where(l => l.Text.StartsWith("Almirah")).ToList();
                // All 18 rows must print once each across the pages.
                Assert.Equal(18, rows.Count);
                Assert.All(rows, l => Assert.True(l.Y > totals, layout + ": " + l.Page + " " + l.Y));
                // The totals must land on the last page that holds item rows, and only once.
                Assert.Equal(rows.Max(l => l.Page), lines.Single(l => l.Text == "Taxable Amt").Page);
            }
        }

        [Fact]
        public void BillsListEveryDeductionAndCharge()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Stockists " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Patil Stores " + suffix, GroupId = group, Status = 1 })["Id"];
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 18 P " + suffix, GST = 18, SaleLedgerId = party })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Soap " + suffix, TaxCategoryId = tax })["Id"];
            string packing = (string)server.Post("api/Sundry", new { Name = "Packing " + suffix, Type = 1, EffectSalePurchaseLedger = 0, Status = 1 })["Id"];
            // Each call saves a new voucher with a rebate of 5 and a Q.D. of qd on a rate of 100,
            // so the taxable amount is 95 - qd, plus a packing charge of 20; the voucher amount
            // stays 138 whatever qd is.
            Func<decimal, string> sale = qd => (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 138,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 1, Rate = 100, Rebate1Amount = 5, Rebate1Nature = -1, Rebate2Amount = qd, Rebate2Nature = -1, TaxableAmount = 95 - qd, Amount = 95 - qd, TaxCategoryId = tax } },
                Footers = new[] { new { Serial = 1, Sundry_Id = packing, Name = "Packing", Amount = 20 } }
            })["Id"];
            // A rebate and a Q.D. on the line, no discount: the bill lists the Q.D. as well.
            Assert.Contains("Q.D.", Text(Pdf(sale(3), "CPS")));
            // No Q.D.: the estimate still lists the charge after tax.
            Assert.Contains("Packing", Text(Pdf(sale(0), "CPSEstimate")));
        }

        [Fact]
        public void LTAndAEPrintBothAddressLinesOfTheBranch()
        {
            var branch = (JObject)server.Json(server.Send(HttpMethod.Get, "api/Branch/MHO"));
            // Both branch address lines are changed and saved with PUT, then read back by each
            // layout.
            branch["Address1"] = "Plot 7 MIDC";
            branch["Address2"] = "Andheri East " + suffix;
            Assert.True(server.Send(HttpMethod.Put, "api/Branch/MHO", branch.ToString()).IsSuccessStatusCode);
            // Each layout prints a fresh one-row sale and must join the two lines with a comma and
            // a space.
            foreach (var layout in new[] { "LT", "AE" }) Assert.Contains("Plot 7 MIDC, Andheri East " + suffix, Text(Pdf(Sale(1), layout)));
        }

        [Fact]
        public void EstimateRateIsTheOneItsAmountTakes()
        {
            string group = (string)server.Post("api/LedgerGroup", new { Name = "Buyers E " + suffix, Under = "Primary", Nature = "A" })["Id"];
            string party = (string)server.Post("api/Ledger", new { Name = "Kale Stores " + suffix, GroupId = group, Status = 1 })["Id"];
            // A 0% category, so no tax enters the amounts.
            string tax = (string)server.Post("api/TaxCategory", new { Name = "GST 0 E " + suffix, GST = 0, SaleLedgerId = party })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Rice " + suffix, TaxCategoryId = tax })["Id"];
            // 3 at 100 with Rebate1 5 and Rebate3 2 is saved with TaxableAmount 285 and Amount
            // 300.
            string voucher = (string)server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220501, Dated = 20220501, Ledger_Id = party, LedgerId2 = party, Amount = 285,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 3, Rate = 100, Rebate1 = 5, Rebate1Nature = -1, Rebate3 = 2, Rebate3Nature = -1, TaxableAmount = 285, Amount = 300, TaxCategoryId = tax } }
            })["Id"];
            // 95 x 3 = 285.00, the amount printed beside it.
            var row = Placed(Pdf(voucher, "KPEstimate")).Where(l => l.Y == 480).Select(l => l.Text.Trim()).ToList();
            Assert.Contains("285.00", row);
            Assert.Contains("95.00", row);
            // Both estimate layouts must also print the rate net of the 5 rebate.
            foreach (var layout in new[] { "VallaraPaintsEstimate", "MivirexAgroEstimate" }) Assert.Contains("95.00", Text(Pdf(voucher, layout)));
            // LT prints an item saved without a unit.
            Assert.Contains("Rice " + suffix, Text(Pdf(voucher, "LT")));
        }

        [Fact]
        public void TwentySeventhKPRowGoesToANewPage()
        {
            // Twenty-six rows fill the A4 item table above its totals band at 185-200.
            var lines = Placed(Pdf(Sale(27), "KP"));
            var rows = lines.Where(l => l.Text.StartsWith("Almirah")).ToList();
            Assert.Equal(27, rows.Count);
            // Every row must stay above 200, the top of the totals band, so the 27th moves to page
            // 2.
            Assert.All(rows, l => Assert.True(l.Y > 200, l.Page + " " + l.Y));
            // The party's name must be printed again on page 2.
            Assert.Contains(lines, l => l.Page == 2 && l.Text.StartsWith("Sharma Traders"));
        }

        [Fact]
        public void ThirtyTwoRowsContinueOnANewPage()
        {
            // One 32-row voucher printed in both layouts.
            string voucher = Sale(32);
            // Each layout's totals band, which item rows must stay above on every page.
            foreach (var (layout, totals) in new[] { ("IxtaRaK", 116), ("DrasatroAutoWithSummary", 262) })
            {
                var lines = Placed(Pdf(voucher, layout));
                var rows = lines.Where(l => l.Text.StartsWith("Almirah")).ToList();
                Assert.Equal(32, rows.Count);
                // Rows on every page must stay above the layout's totals band.
                Assert.All(rows, l => Assert.True(l.Y > totals, layout + ": " + l.Page + " " + l.Y));
                // Each layout must repeat the party's name on page 2.
                Assert.Contains(lines, l => l.Page == 2 && l.Text.StartsWith("Sharma Traders"));
            }
        }
    }
}
