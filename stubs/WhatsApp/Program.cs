// Stand-in for the WhatsApp message sender (the message-sending service of WebServer's report
// notifications and Utility.SendWhatsApp/SendWhatsAppAPI), which is not served here: a small HTTP
// server on 127.0.0.1 that delivers into a folder instead of to phones.
//   POST message/new: multipart username, password, receiverMobileNo and the file uploadFile; the
//     file is kept as <folder>/<receiverMobileNo>/<time> <file name>.
//   POST api/v1/message/create: Basic authorization and JSON {receiverMobileNo, recipientIds?,
//     message: [text, ...]}; the text is kept as <folder>/<each receiver>/<time>.txt.
// Each reply is JSON telling what was kept; a call without credentials or receiver is refused.
// Usage: WhatsApp --port N [--folder DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace WhatsApp
{
    public static class Program
    {
        private static string folder = "WhatsApp";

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
                Console.Error.WriteLine("usage: WhatsApp --port N [--folder DIR]");
                return 2;
            }
            folder = Path.GetFullPath(folder);
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            app.MapPost("/message/new", SendFile);
            app.MapPost("/api/v1/message/create", SendText);
            app.Start();
            Console.WriteLine("WhatsApp listening on http://127.0.0.1:" + port + "/, keeping messages in " + folder);
            app.WaitForShutdown();
            return 0;
        }

        private static async Task<IResult> SendFile(HttpRequest request)
        {
            if (!request.HasFormContentType) return Refuse(400, "multipart form data expected");
            var form = await request.ReadFormAsync();
            if (string.IsNullOrEmpty(form["username"]) || string.IsNullOrEmpty(form["password"]))
                return Refuse(401, "username and password are required");
            string receiver = form["receiverMobileNo"];
            var file = form.Files["uploadFile"];
            if (string.IsNullOrEmpty(receiver) || file == null) return Refuse(400, "receiverMobileNo and uploadFile are required");
            string path = Path.Combine(Inbox(receiver), Stamp() + " " + Path.GetFileName(file.FileName));
            using (var stream = File.Create(path)) await file.CopyToAsync(stream);
            return Results.Json(new { status = "success", receiverMobileNo = receiver, fileName = file.FileName, size = file.Length, kept = path });
        }

        private static async Task<IResult> SendText(HttpRequest request)
        {
            string authorization = request.Headers.Authorization;
            if (authorization == null || !authorization.StartsWith("Basic ") || !Decode(authorization.Substring(6)).Trim(':').Contains(':'))
                return Refuse(401, "Basic authorization with user name and password is required");
            JsonElement body;
            try { body = await JsonSerializer.DeserializeAsync<JsonElement>(request.Body); }
            catch (JsonException e) { return Refuse(400, e.Message); }
            var receivers = new List<string>();
            if (body.TryGetProperty("receiverMobileNo", out var number) && number.ValueKind == JsonValueKind.String && number.GetString() != "")
                receivers.Add(number.GetString());
            if (body.TryGetProperty("recipientIds", out var groups) && groups.ValueKind == JsonValueKind.Array)
                receivers.AddRange(groups.EnumerateArray().Select(g => g.GetString()).Where(g => !string.IsNullOrEmpty(g)));
            if (receivers.Count == 0) return Refuse(400, "receiverMobileNo or recipientIds is required");
            if (!body.TryGetProperty("message", out var message) || message.ValueKind != JsonValueKind.Array)
                return Refuse(400, "message must be an array of texts");
            string text = string.Join(Environment.NewLine, message.EnumerateArray().Select(m => m.GetString()));
            string stamp = Stamp();
            var kept = receivers.Select(r => Path.Combine(Inbox(r), stamp + ".txt")).ToList();
            foreach (string path in kept) await File.WriteAllTextAsync(path, text);
            return Results.Json(new { status = "success", receivers, messages = message.GetArrayLength(), kept });
        }

        private static string Inbox(string receiver)
        {
            string inbox = Path.Combine(folder, Regex.Replace(receiver, "[^0-9a-zA-Z@.+_-]+", "_"));
            Directory.CreateDirectory(inbox);
            return inbox;
        }

        private static string Stamp() => DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff");

        private static string Decode(string base64)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(base64)); }
            catch (FormatException) { return ""; }
        }

        private static IResult Refuse(int status, string message) => Results.Json(new { status = "error", message }, statusCode: status);
    }
}
