// Stand-in for the licence and CRM server (registration check, API credit and the AMC document the
// client asks for under OblazoAPI), which is not served here. It registers no installation: every
// request, whatever its path or headers, is refused with 403 and
// {"Value":{"message":"This system is not registered."}}, naming the USID the caller sent.
// Usage: Crm --port N
using System;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Crm
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else port = -1;
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: Crm --port N");
                return 2;
            }
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            app.Run(context =>
            {
                string usid = context.Request.Headers["USID"];
                string message = string.IsNullOrWhiteSpace(usid)
                    ? "This system is not registered."
                    : "This system (" + usid.Trim() + ") is not registered.";
                return Results.Json(new { Value = new { message } }, new JsonSerializerOptions(), statusCode: 403).ExecuteAsync(context);
            });
            app.Start();
            Console.WriteLine("Crm listening on http://127.0.0.1:" + port + "/");
            app.WaitForShutdown();
            return 0;
        }
    }
}
