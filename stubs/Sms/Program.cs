// Stand-in for the SMS gateway (the provider whose URL a branch keeps in SmsURL, called by
// Utility.SendSms with {@message} and {@mobile} filled in), which is not served here: a small HTTP
// server on 127.0.0.1 that takes any GET or POST, whatever its path and parameter names, and keeps
// it as <folder>/<time>.txt: the method and path, then each query or form parameter decoded as
// "name=value" on its own line, then any other body. The reply is JSON telling what was kept.
// Usage: Sms --port N [--folder DIR]
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Sms
{
    public static class Program
    {
        private static string folder = "Sms";

        public static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--folder" && i + 1 < args.Length) folder = args[++i];
                else port = -1;
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: Sms --port N [--folder DIR]");
                return 2;
            }
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(folder);
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            app.MapMethods("/{**path}", new[] { "GET", "POST" }, Keep);
            app.Start();
            Console.WriteLine("Sms listening on http://127.0.0.1:" + port + "/, keeping messages in " + folder);
            app.WaitForShutdown();
            return 0;
        }

        private static async Task<IResult> Keep(HttpRequest request)
        {
            var text = new StringBuilder();
            text.AppendLine(request.Method + " " + request.Path);
            foreach (var parameter in request.Query)
                text.AppendLine(parameter.Key + "=" + parameter.Value);
            if (request.HasFormContentType)
            {
                foreach (var parameter in await request.ReadFormAsync())
                    text.AppendLine(parameter.Key + "=" + parameter.Value);
            }
            else
            {
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                if (body != "") text.AppendLine(body);
            }
            if (request.Query.Count == 0 && text.ToString().Count(c => c == '\n') < 2)
                return Results.Json(new { status = "error", message = "no message given" }, statusCode: 400);
            string path = Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".txt");
            await File.WriteAllTextAsync(path, text.ToString());
            return Results.Json(new { status = "success", kept = path });
        }
    }
}
