using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    [Collection("Server")]
    public class SlipTests
    {
        private static readonly object Lock = new object();
        private static Dictionary<string, string> ids;
        private readonly ServerFixture server;
        private readonly ITestOutputHelper output;

        public SlipTests(ServerFixture server, ITestOutputHelper output)
        {
            this.server = server;
            this.output = output;
            server.Login();
            lock (Lock)
            {
                if (ids == null) ids = WriteSale();
            }
        }

        [Fact]
        public void Explore()
        {
            void Show(string path, Dictionary<string, string> h = null)
            {
                var r = server.Send(HttpMethod.Get, path, null, h);
                output.WriteLine(path + " -> " + (int)r.StatusCode + " " + server.Text(r));
            }
            Show("api/ReWrite/AdjustmentRemarkVeldariaJi", new Dictionary<string, string> { { "ReffNo", "SLIP-1" }, { "LedgerId", ids["Party"] }, { "Dated", "20220415" }, { "Mode", "A" } });
            Show("api/ReWrite/TDSBroughtDown", new Dictionary<string, string> { { "Type", "MHO1" }, { "BillTo", ids["Party"] }, { "TDSHead", ids["Freight"] } });
            Show("api/ReWrite/ItemLastPurRate", new Dictionary<string, string> { { "ItemId", ids["Item"] }, { "Mode", "A" } });
            Show("api/ReWrite/DistinctNarration", new Dictionary<string, string> { { "Mode", "A" } });
            Show("api/ReWrite/DistinctGodownId", new Dictionary<string, string> { { "Mode", "A" } });
            Show("api/ReWrite/ItemStock", new Dictionary<string, string> { { "ItemId", ids["Item"] }, { "BatchNo", "" }, { "Mode", "A" } });
            Show("api/ReWrite/ItemBatchNo", new Dictionary<string, string> { { "IsEdit", "N" }, { "Mode", "Business" } });
            Show("api/PendingPurchaseOrder");
            Show("api/PendingPurchaseOrder/" + ids["Party"]);
            server.Execute("Update Vouchers set Irn = 'IRN-SLIP-1' where Id = '" + ids["Sale"] + "'");
            Show("api/Report/VoucherByIRN", new Dictionary<string, string> { { "IRN", "IRN-SLIP-1" } });
            var h = new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "LedgerId", "" }, { "VType", "" }, { "RegStatus", "" }, { "VState", "" }, { "TaxStatus", "" }, { "TaxSlab", "" }, { "Mode", "Personal" } };
            Show("api/Report/GST Register", h);
            h["Mode"] = "Business";
            Show("api/Report/GST Register", h);
        }

        /// <summary>A sale of one item with a footer charge and a bill reference, and a purchase order for the same party.</summary>
        private Dictionary<string, string> WriteSale()
        {
            var made = new Dictionary<string, string>();
            string Post(string type, object body)
            {
                var response = server.Send(HttpMethod.Post, "api/" + type, body);
                Assert.True(response.IsSuccessStatusCode, type + ": " + server.Text(response));
                return (string)server.Json(response)["Id"];
            }
            string group = Post("LedgerGroup", new { Name = "Slip Debtors", Under = server.PrimaryGroup() });
            foreach (var name in new[] { "Party", "Sales", "Freight" })
                made[name] = Post("Ledger", new { Name = "Slip " + name, GroupId = group });
            string tax = Post("TaxCategory", new { Name = "Slip GST", SaleLedgerId = made["Sales"] });
            made["Item"] = Post("Item", new { Name = "Slip Item", TaxCategoryId = tax, MaintainStock = true, UOM = "KGS" });
            made["Freight"] = Post("Sundry", new { Name = "Slip Freight", Ledger_Id = made["Freight"], Nature = "Add" });
            made["Sale"] = Post("Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220415, Ledger_Id = made["Party"], Amount = 350m, Narration = "Slip narration",
                Metas = new[] { new { Serial = 1, ItemId = made["Item"], Quantity = 3m, StockQuantity = 3m, Rate = 100m, Amount = 300m, TaxableAmount = 300m, Ledger_Id = made["Sales"] } },
                Footers = new[] { new { Serial = 1, Sundry_Id = made["Freight"], Name = "Freight", Value = 50m, Amount = 50m } },
                Adjustments = new[] { new { ReffNo = "SLIP-1", Amount = 350m, IsNew = 1, LedgerId = made["Party"], Dated = 20220415, DueDate = 20220515, Remark = "Slip remark" } },
            });
            server.Execute("Insert into VoucherGroups(Id,Name,Alias,Branch_Id,EnteredBy,NumId,AccountsBook,InventoryBook,Status) "
                + "Select 'SLPG1','Purchase Order','Purchase Order','MHO','MHO1',902,0,0,1 where not exists (Select 1 from VoucherGroups where Id = 'SLPG1')");
            server.Execute("Insert into VoucherSeries(Id,Status,Name,VoucherGroupId,Branch_Id,EnteredBy,NumId,Style,MinimumWidth,DisplayIndex,A,B,AB) "
                + "Select 'MHO10',1,'Purchase Order','SLPG1','MHO','MHO1',10,2,3,0,1,0,1 where not exists (Select 1 from VoucherSeries where Id = 'MHO10')");
            made["Order"] = Post("Voucher", new
            {
                VoucherSeriesId = "MHO10", VoucherDate = 20220416, Ledger_Id = made["Party"], Other3 = "SLIP-PO-1", Other4 = "7",
                Metas = new[] { new { Serial = 1, ItemId = made["Item"], Quantity = 7m, StockQuantity = 7m } },
            });
            return made;
        }
    }
}
