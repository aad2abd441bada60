/*
 * Integration tests that post one sale and one purchase order through the API, then query reports
 * and lookups to find them. Every test instance shares the static ids dictionary, which WriteSale
 * fills once under Lock on the first construction; the tests then read it by key. Each constructor
 * first logs in on the shared ServerFixture, because every later call goes through it. The tests
 * expect the sale on the Business book, a closing quantity of minus three for its item, and the
 * order's seven units still pending.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("Server")]
    public class SlipTests
    {
        private static readonly object Lock = new object();
        /// <summary>
        /// Keys Party, Sales, Item, Sale and Order, each mapped to the Id the server returned when
        /// WriteSale posted it.
        /// </summary>
        private static Dictionary<string, string> ids;
        private readonly ServerFixture server;

        public SlipTests(ServerFixture server)
        {
            this.server = server;
            server.Login();
            // xUnit constructs the class once per test, so the null check under Lock leaves a
            // single set of records however many tests run.
            lock (Lock)
            {
                if (ids == null) ids = WriteSale();
            }
        }

        [Fact]
        public void GstRegisterShowsTheBookOfTheMode()
        {
            // The same voucher must be absent from the Personal register and present in the
            // Business one.
            Assert.DoesNotContain(GstRegister("Personal"), o => (string)o["VoucherId"] == ids["Sale"]);
            Assert.Contains(GstRegister("Business"), o => (string)o["VoucherId"] == ids["Sale"]);
        }

        [Fact]
        public void VoucherLinesListWithoutAFilter()
        {
            var lines = server.Json(server.Send(HttpMethod.Get, "api/VoucherMeta"));
            Assert.Contains(lines, o => (string)o["VoucherId"] == ids["Sale"]);
        }

        [Fact]
        public void VoucherIsFoundByItsIrn()
        {
            // The IRN is written straight into the table, since WriteSale posts the sale without
            // one; the lookup then returns the voucher id as a bare JSON string.
            server.Execute("Update Vouchers set Irn = 'IRN-SLIP-1' where Id = '" + ids["Sale"] + "'");
            var response = server.Send(HttpMethod.Get, "api/Report/VoucherByIRN", null, new Dictionary<string, string> { { "IRN", "IRN-SLIP-1" } });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(ids["Sale"], (string)server.Json(response));
        }

        [Fact]
        public void ItemStockAndBatchesAnswerForTheModeByEitherName()
        {
            // Both mode names must give the same answer: the sale of 3 units takes the item to -3,
            // while the purchase order's 7 units leave stock unchanged.
            foreach (var mode in new[] { "A", "Business" })
            {
                var stock = server.Send(HttpMethod.Get, "api/ReWrite/ItemStock", null, new Dictionary<string, string> { { "ItemId", ids["Item"] }, { "BatchNo", "" }, { "Mode", mode } });
                Assert.True(stock.StatusCode == HttpStatusCode.OK, mode + ": " + server.Text(stock));
                Assert.Equal(-3m, (decimal)server.Json(stock)["ClosingQty"]);
            }
            // The batch list for the Business mode must include the item with the same closing
            // quantity of -3.
            var batches = server.Send(HttpMethod.Get, "api/ReWrite/ItemBatchNo", null, new Dictionary<string, string> { { "IsEdit", "N" }, { "Mode", "Business" } });
            Assert.True(batches.StatusCode == HttpStatusCode.OK, server.Text(batches));
            Assert.Contains(server.Json(batches), o => (string)o["Id"] == ids["Item"] && (decimal)o["ClosingQty"] == -3m);
        }

        [Fact]
        public void PendingPurchaseOrdersOfEveryPartyNameTheirVoucher()
        {
            var response = server.Send(HttpMethod.Get, "api/PendingPurchaseOrder");
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // Other3 and the quantity come from the order that WriteSale posts under series MHO10.
            Assert.Contains(server.Json(response), o => (string)o["Voucher_Id"] == ids["Order"] && (string)o["Other3"] == "SLIP-PO-1" && (decimal)o["Quantity"] == 7m);
        }

        private JToken GstRegister(string mode)
        {
            // Every filter but Mode is left empty, and the dates span the year holding the sale's
            // date 20220415.
            var headers = new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "LedgerId", "" }, { "VType", "" }, { "RegStatus", "" }, { "VState", "" }, { "TaxStatus", "" }, { "TaxSlab", "" }, { "Mode", mode } };
            var response = server.Send(HttpMethod.Get, "api/Report/GST Register", null, headers);
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            return server.Json(response);
        }

        /// <summary>A sale of one item on the Business book, and a purchase order for the same party.</summary>
        private Dictionary<string, string> WriteSale()
        {
            var made = new Dictionary<string, string>();
            // Local helper posts a master or voucher and keeps only the Id the server returns.
            string Post(string type, object body) => (string)server.Post("api/" + type, body)["Id"];
            string group = Post("LedgerGroup", new { Name = "Slip Debtors", Under = server.PrimaryGroup() });
            foreach (var name in new[] { "Party", "Sales" })
                made[name] = Post("Ledger", new { Name = "Slip " + name, GroupId = group });
            string tax = Post("TaxCategory", new { Name = "Slip GST", SaleLedgerId = made["Sales"] });
            made["Item"] = Post("Item", new { Name = "Slip Item", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" });
            // One line of 3 at 100 gives the Amount of 300, carried on both the line and the
            // voucher.
            made["Sale"] = Post("Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220415, Ledger_Id = made["Party"], Amount = 300m,
                Metas = new[] { new { Serial = 1, ItemId = made["Item"], Quantity = 3m, StockQuantity = 3m, Rate = 100m, Amount = 300m, TaxableAmount = 300m, Ledger_Id = made["Sales"] } },
            });
            made["Order"] = Post("Voucher", new
            {
                VoucherSeriesId = "MHO10", VoucherDate = 20220416, Ledger_Id = made["Party"], Other3 = "SLIP-PO-1", Other4 = "7",
                Metas = new[] { new { Serial = 1, ItemId = made["Item"], Quantity = 7m, StockQuantity = 7m } },
            });
            return made;
        }
    }
}
