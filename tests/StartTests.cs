/*
 * Exercises the hosted API through a shared server fixture: an open endpoint, a protected one, the
 * menu ribbon with the list route behind each button, and firm lookup from a per-client file. Each
 * test builds requests, sends them through the fixture's clients and checks status codes or JSON
 * fields. The menu test logs in first, and the client test writes its own input file, then reads
 * FirmInfo.txt back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Classes in the "Server" collection share one ServerFixture instance, which xUnit passes to
    /// the constructor.
    /// </summary>
    [Collection("Server")]
    public class StartTests
    {
        private readonly ServerFixture server;

        public StartTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void TestControllerAnswersWithoutCredentials()
        {
            var response = server.Anonymous.GetAsync("api/Test").Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("API is Hosted at", server.Text(response));
        }

        [Fact]
        public void ProtectedControllerRefusesRequestWithoutCredentials()
        {
            var response = server.Anonymous.GetAsync("api/City").Result;
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public void RibbonPlacesEveryButtonAndEachListAnswers()
        {
            server.Login();
            var menu = server.Json(server.Send(HttpMethod.Get, "api/Export/MenuList"));
            // Only tabs with Status 1 count, and only groups with Status 1 inside such a tab;
            // every button, whatever its own status, must then sit in one of those groups.
            var tabs = menu["menuTabs"].Where(o => (int)o["Status"] == 1).Select(o => (string)o["Id"]).ToList();
            var groups = menu["menuGroups"].Where(o => (int)o["Status"] == 1 && tabs.Contains((string)o["UiMenuTabId"])).Select(o => (string)o["Id"]).ToList();
            Assert.All(menu["menuButtons"], o => Assert.Contains((string)o["UiMenuGroupId"], groups));
            foreach (var button in menu["menuButtons"].Where(o => (string)o["Nature"] == "Transaction" || (string)o["Nature"] == "Master"))
            {
                string table = (string)button["TableName"], where = (string)button["WhereClause"];
                var query = new List<string>();
                // Blank clauses are skipped, so the query carries only the parts the button
                // defines.
                void Add(string key, string value) { if (!string.IsNullOrWhiteSpace(value)) query.Add(key + "=" + value); }
                Add("select", (string)button["SelectClause"]);
                if ((string)button["Nature"] == "Transaction")
                {
                    // As VVoucherList asks for one day's vouchers of the mode's series.
                    Add("where", string.IsNullOrWhiteSpace(where) ? "" : where.Replace("Mode", "A") + "and Vouchers.VoucherDate ge 20220401 and Vouchers.VoucherDate le 20220401 and VoucherSeries.A eq 1 ");
                    // The where clause gets "Mode" replaced by "A" and a single-day voucher range
                    // appended before the order clause is added.
                    Add("orderby", (string)button["OrderByClause"]);
                }
                else if (table == "Branches" || table == "Businesses" || table == "ControlRooms") Add("where", where);
                else
                {
                    Add("orderby", (string)button["OrderByClause"]);
                    // With no where clause but a search clause, "1=1" is sent as the filter.
                    Add("where", string.IsNullOrWhiteSpace(where) && !string.IsNullOrWhiteSpace((string)button["SearchClause"]) ? "1=1" : where);
                }
                // Turns the table name into a singular route: "Cities" gives "City", "Branches"
                // gives "Branch", "Businesses" gives "Business" and "Vouchers" gives "Voucher";
                // "VoucherSeries" is kept whole, since the first rule would give "VoucherSery".
                string route = table == "VoucherSeries" ? table : Regex.Replace(Regex.Replace(table, "ies$", "y"), "(?<=ch|ss)es$|s$", "");
                // Clauses are joined with " &" into one query string.
                var response = server.Send(HttpMethod.Get, "api/" + route + "?" + string.Join(" &", query));
                // The failure message names the button Id and the response body.
                Assert.True(response.StatusCode == HttpStatusCode.OK, button["Id"] + ": " + server.Text(response));
            }
        }

        [Fact]
        public void ClientInfoAnswersTheFirmsOfTheClientsFile()
        {
            Directory.CreateDirectory("CustCode");
            // Writes the file for client C001 with one firm carrying the fixture's DbKey and Url;
            // the firm name must come back as "value" and DbKey as "key".
            File.WriteAllText(Path.Combine("CustCode", "C001.txt"), JsonConvert.SerializeObject(new[] { new { BusinessName = "Demo Traders", server.DbKey, server.Url } }));
            HttpRequestMessage Request()
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/ClientInfo");
                request.Headers.Add("ClientId", "C001");
                return request;
            }
            var signedIn = Request();
            // TryAddWithoutValidation sends the header value as given, without header parsing.
            signedIn.Headers.TryAddWithoutValidation("Authorization", "YWRtaW46c2VjcmV0");
            var firms = server.Json(server.Anonymous.SendAsync(signedIn).Result);
            Assert.Equal("Demo Traders", (string)firms[0]["value"]);
            Assert.Equal(server.DbKey, (string)firms[0]["key"]);
            // The log must hold the ClientId header but not the Authorization value.
            Assert.Contains("ClientId", File.ReadAllText("FirmInfo.txt"));
            Assert.DoesNotContain("YWRtaW46c2VjcmV0", File.ReadAllText("FirmInfo.txt"));
            // Each send gets a fresh message, because a request message can be sent only once; all
            // 20 start before any result is read, and none carries Authorization.
            var answers = Enumerable.Range(0, 20).Select(i => server.Anonymous.SendAsync(Request())).ToArray();
            Assert.All(answers, o => Assert.Equal(HttpStatusCode.OK, o.Result.StatusCode));
        }
    }
}
