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

        public DatabaseTests(ServerFixture server)
        {
            this.server = server;
            server.Login();
        }

        [Fact]
        public void MigrationsBringAnEmptyDatabaseToTheLastStep()
        {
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
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:admin")), (string)login["Authorization"]);

            Assert.Null(server.Login("admin", "wrong"));
            server.Login();
        }

        [Fact]
        public void BackupThenNewFinancialYearMakesTheNextYearsFirm()
        {
            var backup = server.Json(server.Send(HttpMethod.Get, "api/Backup")).ToObject<List<string>>();
            Assert.Equal(2, backup.Count);

            var reply = server.Send(HttpMethod.Post, "api/NewFinancialYear", backup, new Dictionary<string, string> { { "ClientUSID", "TEST" } });
            Assert.Equal(HttpStatusCode.OK, reply.StatusCode);
            string firm = Encoding.UTF8.GetString(Convert.FromBase64String(server.Text(reply)));
            string dbKey = firm.Substring(firm.IndexOf(':') + 1);

            var request = new HttpRequestMessage(HttpMethod.Get, "api/Login");
            request.Headers.Add("DbKey", dbKey);
            request.Headers.Add("UserName", "admin");
            request.Headers.Add("Password", "admin");
            var login = JObject.Parse(server.Text(server.Anonymous.SendAsync(request).Result));
            Assert.Equal(20230401, (int)login["StartDate"]);
        }
    }
}
