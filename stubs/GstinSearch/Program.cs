// Stand-in for the GSTIN search of the GST service provider (GstApiHelper.GetGstinDetails), which is
// not served here: a small HTTP server on 127.0.0.1. GET commonapi/v1.1/search?action=TP&Gstin=X
// checks the GSTIN's form and check digit, then answers the taxpayer's details from the register
// folder: <folder>/<GSTIN>.json holds them in the shape GSTINDetail reads (lgnm, tradeNam, pradr,
// sts, ...); gstin and stcd are filled from the GSTIN itself. A GSTIN that is malformed, or not in the
// register, is answered with an error.
// Usage: GstinSearch --port N [--folder DIR]
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GstinSearch
{
    public static class Program
    {
        private const string Characters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private static string folder = "Taxpayers";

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
                Console.Error.WriteLine("usage: GstinSearch --port N [--folder DIR]");
                return 2;
            }
            folder = Path.GetFullPath(folder);
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            app.MapGet("/commonapi/v1.1/search", Search);
            app.Start();
            Console.WriteLine("GstinSearch listening on http://127.0.0.1:" + port + "/, register in " + folder);
            app.WaitForShutdown();
            return 0;
        }

        private static IResult Search(HttpRequest request)
        {
            if (string.IsNullOrEmpty(request.Query["aspid"]) || string.IsNullOrEmpty(request.Query["password"]))
                return Error(401, "aspid and password are required");
            if (request.Query["action"] != "TP") return Error(400, "unknown action " + request.Query["action"]);
            string gstin = ((string)request.Query["Gstin"] ?? "").Trim().ToUpperInvariant();
            if (!Regex.IsMatch(gstin, "^[0-9]{2}[0-9A-Z]{13}$") || CheckDigit(gstin) != gstin[14])
                return Error(400, "Invalid GSTIN " + gstin);
            string path = Path.Combine(folder, gstin + ".json");
            if (!File.Exists(path)) return Error(404, "No records found for GSTIN " + gstin);
            var detail = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            detail["gstin"] = gstin;
            detail["stcd"] ??= gstin.Substring(0, 2);
            return Results.Text(detail.ToJsonString(), "application/json");
        }

        /// <summary>The 15th character: the base-36 check over the first 14, every second one doubled.</summary>
        private static char CheckDigit(string gstin)
        {
            int sum = 0;
            for (int i = 0; i < 14; i++)
            {
                int product = Characters.IndexOf(gstin[i]) * (i % 2 == 0 ? 1 : 2);
                sum += product / 36 + product % 36;
            }
            return Characters[(36 - sum % 36) % 36];
        }

        private static IResult Error(int status, string message) =>
            Results.Json(new { error = new { error_cd = status.ToString(), message } }, statusCode: status);
    }
}
