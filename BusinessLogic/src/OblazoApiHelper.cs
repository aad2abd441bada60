/*
 * Keeps one web server in a static field: starting stops and drops any running one first, stopping
 * leaves the field null, and the other two methods only forward to HttpUtility's URL encoding.
 */
using System.Web;

namespace BusinessLogic
{
    public static class OblazoApiHelper
    {
        private static WebServer server;

        public static void StartServer(string url)
        {
            StopServer();
            server = new WebServer(url);
            server.Start();
        }

        public static void StopServer()
        {
            server?.Stop();
            server = null;
        }

        public static string UrlEncode(string value)
        {
            return HttpUtility.UrlEncode(value);
        }

        public static string UrlDecode(string value)
        {
            return HttpUtility.UrlDecode(value);
        }
    }
}
