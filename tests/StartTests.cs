using System.IO;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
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
        public void ClientInfoAnswersTheFirmsOfTheClientsFile()
        {
            Directory.CreateDirectory("CustCode");
            File.WriteAllText(Path.Combine("CustCode", "C001.txt"), JsonConvert.SerializeObject(new[] { new { BusinessName = "Demo Traders", server.DbKey, server.Url } }));
            var request = new HttpRequestMessage(HttpMethod.Get, "api/ClientInfo");
            request.Headers.Add("ClientId", "C001");
            var firms = server.Json(server.Anonymous.SendAsync(request).Result);
            Assert.Equal("Demo Traders", (string)firms[0]["value"]);
            Assert.Equal(server.DbKey, (string)firms[0]["key"]);
        }
    }
}
