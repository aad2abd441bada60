using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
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
            decimal before = PartyBalance();
            var sale = SaveSale(null, 10m);
            string id = (string)sale["Id"];
            Assert.Equal(2, sale["Metas"].Count());
            Assert.Single(sale["Footers"]);

            var list = server.Json(server.Send(HttpMethod.Get, "api/Voucher?select=Vouchers.Id,Vouchers.Amount,Ledgers.Name as LedgerName &where=Vouchers.Ledger_Id eq 'X' &orderby=Vouchers.Number".Replace("X", ids["Party"])));
            Assert.Contains(list, o => (string)o["Id"] == id && (string)o["LedgerName"] == "Kiran Traders");

            Assert.Equal(before + 1100m, PartyBalance());
            Assert.Equal(-10m, Stock("Wheat"));
            Assert.Equal(-5m, Stock("Rice"));

            SaveSale(id, 20m);
            Assert.Equal(before + 2150m, PartyBalance());
            Assert.Equal(-20m, Stock("Wheat"));
            Assert.Equal(id, (string)server.Json(server.Send(HttpMethod.Get, "api/Voucher/" + id))["Id"]);

            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Voucher/" + id, null, new Dictionary<string, string> { { "AuditTrail", "1" } }).StatusCode);
            Assert.Equal(before, PartyBalance());
            Assert.Equal(0m, Stock("Wheat"));
            var trail = server.Json(server.Send(HttpMethod.Get, "api/Report/AuditTrail", null, new Dictionary<string, string> { { "FromDate", "20000101" }, { "ToDate", "29991231" } }));
            Assert.Contains(trail, o => (string)o["VoucherId"] == id && (string)o["Action"] == "Delete");
        }

        [Fact]
        public void ReceiptAdjustedAgainstTheSaleClearsItsOutstanding()
        {
            var sale = SaveSale(null, 10m, new[] { new { ReffNo = "BILL-7", Amount = 1100m, IsNew = 1, LedgerId = ids["Party"], Dated = 20220415, DueDate = 20220515 } });
            Assert.Contains(Outstanding(), o => (string)o["ReffNo"] == "BILL-7");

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
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)server.Json(saved)["Id"]);
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)sale["Id"]);
        }

        [Fact]
        public void LedgerReportNamesTheOtherSideOfTheSale()
        {
            string id = (string)SaveSale(null, 10m)["Id"];
            var party = server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", ids["Party"] } }));
            var sales = server.Json(Report("Ledger", new Dictionary<string, string> { { "LedgerId", ids["Sales"] } }));
            server.Send(HttpMethod.Delete, "api/Voucher/" + id);

            Assert.Equal("Sales V", (string)party.Single(o => (string)o["VoucherId"] == id)["Ledger"]);
            Assert.Equal("Kiran Traders", (string)sales.Single(o => (string)o["VoucherId"] == id)["Ledger"]);
        }

        [Fact]
        public void PurchaseInThePurchaseSeriesIsFoundByItsBillAndGivesItsRate()
        {
            var saved = server.Send(HttpMethod.Post, "api/Voucher", new
            {
                VoucherSeriesId = "MHO2", VoucherDate = 20220418, Ledger_Id = ids["Party"], ReferenceNumber = "PB-31", Amount = 400m,
                Metas = new[] { new { Serial = 1, ItemId = ids["Rice"], Quantity = 5m, StockQuantity = 5m, Rate = 80m, Amount = 400m, TaxableAmount = 400m } },
            });
            Assert.True(saved.IsSuccessStatusCode, server.Text(saved));

            var bill = new Dictionary<string, string> { { "BillTo", ids["Party"] }, { "InvoiceNo", "PB-31" } };
            Assert.Equal(HttpStatusCode.Conflict, server.Send(HttpMethod.Get, "api/ReWrite/SamePurchaseReffNo", null, bill).StatusCode);
            bill["InvoiceNo"] = "PB-32";
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Get, "api/ReWrite/SamePurchaseReffNo", null, bill).StatusCode);
            var rate = server.Json(server.Send(HttpMethod.Get, "api/ReWrite/ItemLastPurRate", null, new Dictionary<string, string> { { "ItemId", ids["Rice"] }, { "Mode", "Business" } }));
            Assert.Equal(80m, decimal.Parse((string)rate["StockLastPurRate"]));
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)server.Json(saved)["Id"]);
        }

        [Fact]
        public void VoucherWithoutItsSeriesIsRefused()
        {
            var response = server.Send(HttpMethod.Post, "api/Voucher", new { VoucherSeriesId = "NOSUCH", VoucherDate = 20220415, Ledger_Id = ids["Party"] });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Contains("Message", server.Text(response));
        }

        /// <summary>A stock transfer as the stock transfer page builds it, its lines numbered from 0.</summary>
        [Fact]
        public void StockTransferOfTwoLinesIsSaved()
        {
            var transfer = new
            {
                VoucherSeriesId = ids["TransferSeries"], VoucherDate = 20220331, Dated = 20220331, IncludingTax = 1, Ledger_Id = ids["Cash"], Amount = 200m,
                Metas = new[] { "Wheat", "Rice" }.Select((item, serial) => new { Serial = serial, ItemId = ids[item], Quantity = 2m, StockQuantity = 2m, Rate = 50m, TaxableAmount = 100m, Amount = 100m, GridAmount = 100m }),
            };
            var saved = server.Send(HttpMethod.Post, "api/Voucher", transfer);
            Assert.True(saved.StatusCode == HttpStatusCode.OK, server.Text(saved));
            Assert.Equal(new[] { 1, 2 }, server.Json(saved)["Metas"].Select(o => (int)o["Serial"]));
            server.Send(HttpMethod.Delete, "api/Voucher/" + (string)server.Json(saved)["Id"]);
        }

        /// <summary>Two items at 5% GST and a freight charge on the sale series, as the voucher page sends it.</summary>
        private JObject SaveSale(string id, decimal wheat, object adjustments = null)
        {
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
            var response = id == null ? server.Send(HttpMethod.Post, "api/Voucher", voucher) : server.Send(new HttpMethod("PATCH"), "api/Voucher/" + id, voucher);
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            return (JObject)server.Json(response);
        }

        private object Line(int serial, string item, decimal quantity, decimal rate)
        {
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
            return rows.Sum(o => (decimal)o["Amount"]);
        }

        private decimal Stock(string item)
        {
            var rows = server.Json(Report("StockSummary", new Dictionary<string, string> { { "Godown", "*" } }));
            return rows.Where(o => (string)o["ItemId"] == ids[item] || (string)o["Id"] == ids[item]).Sum(o => (decimal?)o["ClosingQty"] ?? (decimal?)o["Quantity"] ?? 0m);
        }

        private JToken Outstanding()
        {
            return server.Json(Report("Outstanding", new Dictionary<string, string> { { "LedgerId", ids["Party"] } }));
        }

        private HttpResponseMessage Report(string id, Dictionary<string, string> headers)
        {
            headers["FromDate"] = "20220401";
            headers["ToDate"] = "20230331";
            headers["Mode"] = "Business";
            var response = server.Send(HttpMethod.Get, "api/Report/" + id, null, headers);
            Assert.True(response.StatusCode == HttpStatusCode.OK, id + ": " + server.Text(response));
            return response;
        }

        private Dictionary<string, string> WriteMasters()
        {
            var made = new Dictionary<string, string>();
            string Post(string type, object body) => (string)server.Post("api/" + type, body)["Id"];
            string group = Post("LedgerGroup", new { Name = "Voucher Test Debtors", Under = server.PrimaryGroup() });
            foreach (var name in new[] { "Kiran Traders", "Sales", "Output CGST", "Output SGST", "Freight", "Cash" })
                made[name == "Kiran Traders" ? "Party" : name] = Post("Ledger", new { Name = name + (name == "Kiran Traders" ? "" : " V"), GroupId = group, MaintainBalanceAdjustment = name == "Kiran Traders" ? 1 : 0 });
            string tax = Post("TaxCategory", new { Name = "GST 5% V", GST = 5m, SaleLedgerId = made["Sales"], COutLedgerId = made["Output CGST"], SOutLedgerId = made["Output SGST"] });
            made["Wheat"] = Post("Item", new { Name = "Wheat V", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" });
            made["Rice"] = Post("Item", new { Name = "Rice V", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" });
            made["Freight"] = Post("Sundry", new { Name = "Freight V", Ledger_Id = made["Freight"], Nature = "Add" });
            made["ReceiptSeries"] = Post("VoucherSeries", new { Name = "Receipt V", VoucherGroupId = "MHO5", Style = 2, A = 1, AB = 1 });
            made["TransferSeries"] = "MHO14";
            return made;
        }
    }
}
