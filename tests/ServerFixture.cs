using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using BusinessLogic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in and the server as the program does (OblazoApiHelper → WebServer → Startup),
    /// on a firm database made new for the run, and calls it over HTTP as the client does.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Url = ConfigurationManager.AppSettings["url"];
        public readonly string DbKey;
        public readonly HttpClient Anonymous = new HttpClient();
        public readonly HttpClient Client = new HttpClient();
        private readonly Process sqlServer;
        public readonly AppDomain ServerDomain;

        private static void StartServer() => OblazoApiHelper.StartServer(ConfigurationManager.AppSettings["url"]);

        private static void StopServer() => OblazoApiHelper.StopServer();

        public ServerFixture()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Directory.CreateDirectory(data);
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp"));

            var port = new SqlConnectionStringPort(ConfigurationManager.AppSettings["DbServer"]).Port;
            sqlServer = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + Path.Combine(Root, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServer.dll") + "\" --port " + port
                + " --log \"" + Path.Combine(data, "SqlServer.log") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            string line;
            while ((line = sqlServer.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }

            // The server runs in a domain of its own whose base directory ends with a separator, as the program's does
            // and as the server's paths expect (the test host's has none under Mono).
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/",
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
            };
            ServerDomain = AppDomain.CreateDomain("Server", null, setup);
            ServerDomain.DoCallBack(StartServer);

            DbKey = new dbCredentials
            {
                dbType = LorbenexDBType.Sqlserver,
                dbServer = "Data",
                dbName = "Test2223.mdf",
                dbUser = "sa",
                dbPwd = "",
                locId = "SER",
            }.GetEncode();
            Anonymous.BaseAddress = Client.BaseAddress = new Uri(Url);
            Client.DefaultRequestHeaders.Add("DbKey", DbKey);
            Client.DefaultRequestHeaders.Add("Auth", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:admin")));
        }

        /// <summary>Stops and starts the server as the program does, so that its start reads the working folder again.</summary>
        public void Restart()
        {
            ServerDomain.DoCallBack(StopServer);
            ServerDomain.DoCallBack(StartServer);
        }

        /// <summary>Logs in as the client's login page does and keeps the Authorization it is given.</summary>
        public JObject Login(string user = "admin", string password = "admin")
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "api/Login");
            request.Headers.Add("DbKey", DbKey);
            request.Headers.Add("UserName", user);
            request.Headers.Add("Password", password);
            var response = Anonymous.SendAsync(request).Result;
            if (!response.IsSuccessStatusCode) return null;
            var login = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            Client.DefaultRequestHeaders.Remove("Authorization");
            Client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", (string)login["Authorization"]);
            return login;
        }

        public HttpResponseMessage Send(HttpMethod method, string path, object body = null, IDictionary<string, string> headers = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(body as string ?? JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            if (headers != null)
                foreach (var header in headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return Client.SendAsync(request).Result;
        }

        /// <summary>Creates a record as the client's Save does and returns what the server gives back.</summary>
        public JToken Post(string path, object body)
        {
            var response = Send(HttpMethod.Post, path, body);
            Assert.True(response.IsSuccessStatusCode, path + ": " + Text(response));
            return Json(response);
        }

        /// <summary>Runs SQL as the admin's query page does (PATCH ExecuteQuery).</summary>
        public void Execute(string query)
        {
            var response = Send(new HttpMethod("PATCH"), "api/ExecuteQuery", null, new Dictionary<string, string> { { "Query", Uri.EscapeDataString(query) } });
            if (!response.IsSuccessStatusCode) throw new InvalidOperationException(query + ": " + Text(response));
        }

        /// <summary>The group of a new firm that the tests' ledger groups hang under: Sundry Debtors.</summary>
        public string PrimaryGroup() => "MHO20";

        public string Text(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

        public JToken Json(HttpResponseMessage response) => JToken.Parse(Text(response));

        public void Dispose()
        {
            ServerDomain.DoCallBack(StopServer);
            try { sqlServer.Kill(); } catch (InvalidOperationException) { }
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir?.FullName;
        }

        private class SqlConnectionStringPort
        {
            public readonly int Port;

            public SqlConnectionStringPort(string connection)
            {
                var source = new System.Data.SqlClient.SqlConnectionStringBuilder(connection).DataSource;
                Port = int.Parse(source.Split(',').Last());
            }
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
