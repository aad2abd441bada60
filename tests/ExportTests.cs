using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    [Collection("Server")]
    public class ExportTests
    {
        private readonly ServerFixture server;

        public ExportTests(ServerFixture server)
        {
            this.server = server;
            server.Login();
        }

        [Fact]
        public void OutstandingAllExportsThePendingBillsAsPdf()
        {
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);
            string group = (string)server.Json(server.Send(HttpMethod.Post, "api/LedgerGroup", new { Name = "Export Debtors " + suffix, Under = server.PrimaryGroup() }))["Id"];
            string party = (string)server.Json(server.Send(HttpMethod.Post, "api/Ledger", new { Name = "Mehta Agencies " + suffix, GroupId = group, MaintainBalanceAdjustment = 1 }))["Id"];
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
            string text = PrintTests.Text(JsonConvert.DeserializeObject<byte[]>(server.Text(response)));
            Assert.Contains("RF-" + suffix, text);
            Assert.Contains("Mehta Agencies " + suffix, text);
        }
    }
}
