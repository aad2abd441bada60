using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("Server")]
    public class DatabaseTests
    {
        private readonly ServerFixture server;

        /// <summary>
        /// All classes in the Server collection share one fixture and so one database. Rows left by
        /// other tests stay, which is why names carry random suffixes and shared ledgers are
        /// compared before and after.
        /// </summary>
        public DatabaseTests(ServerFixture server)
        {
            this.server = server;
            // xUnit builds a new instance for each test, so every test starts by logging in.
            server.Login();
        }

        [Fact]
        public void MigrationsBringAnEmptyDatabaseToTheLastStep()
        {
            // Migration classes are named M plus ten digits, and the highest number must be the
            // step the database records as Upto. Ten digits parse as int only up to 2147483647; a
            // larger name makes int.Parse throw.
            int last = typeof(BusinessLogic.Utility).Assembly.GetTypes()
                .Where(t => t.Namespace == "BusinessLogic.OblazoMigrations" && Regex.IsMatch(t.Name, @"^M\d{10}$"))
                .Max(t => int.Parse(t.Name.Substring(1)));
            var upto = server.Json(server.Send(HttpMethod.Get, "api/Sql?id=" + Uri.EscapeDataString("Select Upto from OblazoMigrations")));
            Assert.Equal(last.ToString(), (string)upto[0]);
        }

        [Fact]
        public void LoginReturnsTheFirmAndRefusesAWrongPassword()
        {
            var login = server.Login();
            Assert.False(string.IsNullOrEmpty((string)login["BusinessName"]));
            Assert.Equal(20220401, (int)login["StartDate"]);
            Assert.NotEmpty(login["ControlRooms"]);
            // Authorization is Base64 of user:password, here admin:admin.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:admin")), (string)login["Authorization"]);

            Assert.Null(server.Login("admin", "wrong"));
            // Logs in again after the refused attempt, so the rest of the test class runs with a
            // logged-in session.
            server.Login();
        }

        [Fact]
        public void BackupThenNewFinancialYearMakesTheNextYearsFirm()
        {
            var backup = server.Json(server.Send(HttpMethod.Get, "api/Backup")).ToObject<List<string>>();
            // The backup comes as exactly two strings, which are posted back unchanged to open the
            // next year.
            Assert.Equal(2, backup.Count);

            var reply = server.Send(HttpMethod.Post, "api/NewFinancialYear", backup, new Dictionary<string, string> { { "ClientUSID", "TEST" } });
            Assert.Equal(HttpStatusCode.OK, reply.StatusCode);
            // The reply is Base64 text, and the part after its first colon is the new firm's
            // DbKey. With no colon, IndexOf gives -1 and the whole text is taken.
            string firm = Encoding.UTF8.GetString(Convert.FromBase64String(server.Text(reply)));
            string dbKey = firm.Substring(firm.IndexOf(':') + 1);

            var request = new HttpRequestMessage(HttpMethod.Get, "api/Login");
            request.Headers.Add("DbKey", dbKey);
            request.Headers.Add("UserName", "admin");
            request.Headers.Add("Password", "admin");
            // Logs into the new firm on the anonymous client with header credentials. Its year
            // must start one year later: 20220401 becomes 20230401.
            var login = JObject.Parse(server.Text(server.Anonymous.SendAsync(request).Result));
            Assert.Equal(20230401, (int)login["StartDate"]);
        }

        /// <summary>
        /// A new firm has every state and union territory under its GST code, Maharashtra keeping MHO1, and each voucher
        /// button of its menu finds a series of the group it names; the buttons that nothing serves are left out.
        /// </summary>
        [Fact]
        public void NewFirmHasTheStatesAndASeriesForEachVoucherButton()
        {
            var states = server.Json(server.Send(HttpMethod.Get, "api/State"));
            // 36 distinct codes: 28 states and 8 union territories.
            Assert.Equal(36, states.Select(o => (string)o["GSTCode"]).Distinct().Count());
            Assert.Equal("27", (string)states.Single(o => (string)o["Name"] == "Maharashtra")["GSTCode"]);
            Assert.Equal("MHO1", (string)states.Single(o => (string)o["GSTCode"] == "27")["Id"]);
            Assert.Equal("Karnataka", (string)states.Single(o => (string)o["GSTCode"] == "29")["Name"]);

            var buttons = server.Json(server.Send(HttpMethod.Get, "api/MenuButton")).ToDictionary(o => (string)o["Id"]);
            Assert.DoesNotContain(buttons.Keys, id => new[] { "MHO36", "MHO38", "MHO41", "MHO69", "MHO70", "MHO71" }.Contains(id));
            Assert.All(buttons.Values.Where(o => (string)o["Nature"] == "Transaction"), o => Assert.NotEmpty(Series((string)o["Id"])));
            Assert.Equal("C.Note", Group(Series("MHO67").Single()));
            Assert.Equal("D.Note", Group(Series("MHO66").Single()));
            Assert.Equal("Cover Note", Group(Series("MHO109").Single()));
        }

        /// <summary>
        /// A contra from cash to bank and a journal of a party, an expense and the bank, as their pages build them: the
        /// contra's ledger is debited and its line credited, each journal line posts its own signed amount.
        /// </summary>
        [Fact]
        public void ContraAndJournalPostBalancedBooks()
        {
            // Random name suffixes give fresh ledgers whose balances start at zero, even in the
            // shared database.
            string cash = Ledger("Cash", "MHO16"), bank = Ledger("Bank", "MHO15"), party = Ledger("Party", "MHO20"), rent = Ledger("Rent", "MHO10");
            Save("MHO24", new { Ledger_Id = bank, Amount = 1000m, Metas = new[] { Line(1, cash, 1000m) } });
            Save("MHO25", new { Amount = 800m, Metas = new[] { Line(1, party, 500m), Line(2, rent, 300m), Line(3, bank, -800m) } });

            // The contra credits cash 1000 and debits bank 1000. The journal credits bank 800,
            // leaving 200, and debits party 500 and rent 300.
            Assert.Equal(new[] { -1000m, 200m, 500m, 300m }, Trial(cash, bank, party, rent));
        }

        /// <summary>The simple credit note posts in its ledger group; a cover note keeps its number and text.</summary>
        [Fact]
        public void SimpleCreditNoteAndCoverNoteAreSaved()
        {
            string party = Ledger("Note Party", "MHO20"), rent = Ledger("Note Rent", "MHO10");
            Save("MHO67", new { Ledger_Id = party, Amount = 100m, Metas = new[] { Line(1, rent, 100m) } });
            Assert.Equal(new[] { -100m, 100m }, Trial(party, rent));

            // The number fetched must be the series' first, 1, so no other test may save a cover
            // note on this series.
            string series = (string)Series("MHO109").Single()["Id"];
            var number = server.Send(HttpMethod.Get, "api/Report/ReferenceNumber", null, new Dictionary<string, string> { { "SeriesId", series }, { "LedgerId", party } });
            var cover = Save("MHO109", new { Ledger_Id = party, ReferenceNumber = (string)server.Json(number), Other10 = "Bills sent by courier" });
            var saved = server.Json(server.Send(HttpMethod.Get, "api/Voucher/" + cover["Id"]));
            Assert.Equal("1", (string)saved["ReferenceNumber"]);
            Assert.Equal("Bills sent by courier", (string)saved["Other10"]);
        }

        /// <summary>The series a voucher button's page offers: those of its where clause.</summary>
        private JToken Series(string button)
        {
            string where = (string)server.Json(server.Send(HttpMethod.Get, "api/MenuButton/" + button))["WhereClause"];
            // The where clause names fields through VoucherSeriesNav.; the prefix is dropped
            // because the query runs on VoucherSeries itself.
            return server.Json(server.Send(HttpMethod.Get, "api/VoucherSeries?where=" + where.Replace("VoucherSeriesNav.", ""), null, new Dictionary<string, string> { { "Mode", "Business" } }));
        }

        private string Group(JToken series) => (string)server.Json(server.Send(HttpMethod.Get, "api/VoucherGroup/" + series["VoucherGroupId"]))["Name"];

        /// <summary>Saves a voucher dated 10 April 2022 on the series its button's page offers.</summary>
        private JToken Save(string button, object voucher)
        {
            var body = JObject.FromObject(voucher);
            body["VoucherSeriesId"] = Series(button).First()["Id"];
            // Every voucher saved here falls on 20220410, inside the firm's year that begins
            // 20220401.
            body["VoucherDate"] = 20220410;
            return server.Post("api/Voucher", body.ToString());
        }

        private static object Line(int serial, string ledger, decimal amount) => new { Serial = serial, Ledger_Id = ledger, Amount = amount, Dated = 20220410, ReferenceNumber = "" };

        private string Ledger(string name, string group) => (string)server.Post("api/Ledger", new { Name = name + " " + Guid.NewGuid().ToString("N").Substring(0, 6), GroupId = group })["Id"];

        /// <summary>The trial balance's amount of each ledger.</summary>
        private decimal[] Trial(params string[] ledgers)
        {
            var rows = server.Json(server.Send(HttpMethod.Get, "api/Report/StandardTrial", null, new Dictionary<string, string> { { "ToDate", "20230331" }, { "Mode", "Business" } }));
            // A ledger may have several rows in the trial balance, so its amounts are summed; a
            // ledger with no row gives 0.
            return ledgers.Select(id => rows.Where(o => (string)o["LedgerId"] == id).Sum(o => (decimal)o["Amount"])).ToArray();
        }

        /// <summary>
        /// A sale with 1% TCS and a round-off, totalled as the invoice page totals it, posts them to the firm's own "TCS ON
        /// SALE" and "Round Off" ledgers: its books balance and Parcha Nakal of its day prints.
        /// </summary>
        [Fact]
        public void SaleWithTcsAndRoundOffPostsToTheFirmsTcsAndRoundOffLedgers()
        {
            string party = Ledger("Tcs Party", "MHO20"), sales = Ledger("Tcs Sales", "MHO11");
            string tax = (string)server.Post("api/TaxCategory", new { Name = "Tcs " + sales, SaleLedgerId = sales })["Id"];
            string item = (string)server.Post("api/Item", new { Name = "Tcs Item " + sales, TaxCategoryId = tax })["Id"];
            string[] named = new[] { "TCS ON SALE", "Round Off" }
                .Select(name => (string)server.Json(server.Send(HttpMethod.Get, "api/Ledger?where=" + Uri.EscapeDataString("Status eq 1 and Name eq '" + name + "'"))).Single()["Id"]).ToArray();
            // TCS ON SALE and Round Off are shared by every test, so only their change across this
            // sale is checked.
            var before = Trial(named);

            server.Post("api/Voucher", new
            {
                VoucherSeriesId = "MHO1", VoucherDate = 20220702, Ledger_Id = party, Amount = 125m, RoundOff = 0.37m,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 1m, Rate = 123.4m, Amount = 123.4m, TaxableAmount = 123.4m, TPer = 1m, TAmt = 1.23m, Ledger_Id = sales } },
            });

            var after = Trial(party, sales, named[0], named[1]);
            // The party is debited 125: 123.4 taxable plus 1.23 TCS (1% of 123.4) plus 0.37
            // round-off. Sales, TCS and Round Off are credited those parts.
            Assert.Equal(new[] { 125m, -123.4m, -1.23m, -0.37m }, new[] { after[0], after[1], after[2] - before[0], after[3] - before[1] });
            var print = server.Send(HttpMethod.Get, "api/Export/PurchaNakal", null, new Dictionary<string, string>
            {
                { "LedgerId", "" }, { "LedgerId2", "" }, { "RegNo", "" }, { "CrissCrossLedger", "" }, { "Mode", "A" }, { "FromDate", "20220702" }, { "ToDate", "20220702" },
            });
            Assert.True(print.StatusCode == HttpStatusCode.OK, server.Text(print));
            // The body is a JSON byte array in Base64, and its first four bytes must be the PDF
            // signature.
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(server.Text(print)), 0, 4));
        }
    }
}
