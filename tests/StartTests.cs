using System.Net;
using System.Net.Http;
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
    }
}
