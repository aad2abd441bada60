using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("Server")]
    public class ReportTests
    {
        private readonly ServerFixture server;
        private readonly string suffix = Guid.NewGuid().ToString("N").Substring(0, 6);

        public ReportTests(ServerFixture server)
        {
            this.server = server;
            server.Login();
        }

        private JToken Get(string path, Dictionary<string, string> headers = null)
        {
            var response = server.Send(HttpMethod.Get, path, null, headers);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return server.Json(response);
        }

        private string Group(string name)
        {
            return (string)server.Post("api/LedgerGroup", new { Name = name, Under = "Primary", Nature = "A" })["Id"];
        }

        private string Ledger(string name, string groupId, decimal balanceA = 0, decimal balanceB = 0, string cityId = null)
        {
            return (string)server.Post("api/Ledger", new { Name = name + " " + suffix, GroupId = groupId, BalanceA = balanceA, BalanceB = balanceB, City_Id = cityId, Status = 1 })["Id"];
        }

        [Fact]
        public void CashLedgerGivesTheStatementOfTheCashLedgers()
        {
            string cash = Ledger("Cash", "MHO16", balanceA: 500);

            var rows = Get("api/Report/CashLedger", new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "Mode", "Business" } });

            var opening = rows.Single(o => (string)o["LedgerId"] == cash);
            Assert.Equal("Opening Balance", (string)opening["FormatedNumber"]);
            Assert.Equal(500m, (decimal)opening["Amount"]);
        }

        [Fact]
        public void LedgerGroupGivesTheStatementOfEachLedgerOfTheGroup()
        {
            string group = Group("Group " + suffix);
            Ledger("Anil", group, balanceA: 500);
            Ledger("Sunil", group, balanceA: -200);

            var rows = Get("api/Report/LedgerGroup", new Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20230331" }, { "LedgerId", group }, { "Mode", "Business" } });

            Assert.Equal(2, rows.Count());
            Assert.Contains(rows, o => (string)o["LedgerName"] == "Anil " + suffix && (decimal)o["Amount"] == 500m);
            Assert.Contains(rows, o => (string)o["LedgerName"] == "Sunil " + suffix && (decimal)o["Amount"] == -200m);
        }

        [Fact]
        public void RewritingTheBillsWritesEachOpeningBillOnce()
        {
            string party = (string)server.Post("api/Ledger", new { Name = "Bills " + suffix, GroupId = Group("Bills " + suffix), BalanceA = 300m, MaintainBalanceAdjustment = 1 })["Id"];

            Get("api/ReWrite/Adjustment");

            Assert.Equal(300m, (decimal)Get("api/Ledger/" + party)["Adjustments"].Single()["Amount"]);
        }

        [Fact]
        public void LedgerBalanceOfDebtorsAndCreditorsListsThePartiesOnly()
        {
            string party = Ledger("Debtor", "MHO20");
            string cash = Ledger("Till", "MHO16");

            var rows = Get("api/Report/LedgerBalance", new Dictionary<string, string> { { "GroupId", "MHO20,MHO23" }, { "ToDate", "20230331" }, { "IncludeChild", "1" }, { "Mode", "Business" } });

            Assert.Contains(rows, o => (string)o["Id"] == party);
            Assert.DoesNotContain(rows, o => (string)o["Id"] == cash);
        }

        [Fact]
        public void MergingTwoCitiesMovesTheLedgersOfOneToTheOther()
        {
            string kept = (string)server.Post("api/City", new { Name = "Surat " + suffix })["Id"];
            string merged = (string)server.Post("api/City", new { Name = "Udhna " + suffix })["Id"];
            string ledger = Ledger("Ramesh", Group("Debtors " + suffix), cityId: merged);

            Get("api/Merge/City", new Dictionary<string, string> { { "ToMerge", kept + "|" + merged }, { "MergeWith", kept } });

            Assert.Equal(kept, (string)Get("api/Ledger/" + ledger)["City_Id"]);
            Assert.Equal(JTokenType.Null, Get("api/City/" + merged).Type);
            Assert.Equal(kept, (string)Get("api/City/" + kept)["Id"]);
        }

        [Fact]
        public void UpdateLedgerBalanceClearsTheOpeningAndKeepsTheVoucher()
        {
            string group = Group("Sundry " + suffix);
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
            Assert.Contains(Get("api/Ledger/" + party)["Accounts"], o => o["VoucherId"].Type == JTokenType.Null && (decimal)o["Amount"] == 300m);

            Get("api/ReWrite/UpdateLedgerBalance", new Dictionary<string, string> { { "Mode", "Personal" } });

            var after = Get("api/Ledger/" + party);
            Assert.Equal(0m, (decimal)after["BalanceB"]);
            Assert.DoesNotContain(after["Accounts"], o => o["VoucherId"].Type == JTokenType.Null);
            Assert.Contains(after["Accounts"], o => (string)o["VoucherId"] == voucher && (decimal)o["Amount"] == 200m);
        }
    }
}
