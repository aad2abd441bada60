// Stand-in for the remote backup server (the client's Cloud Backup and Email Backup,
// ApiHelper.SaveBackup), which is not served here: a small HTTP server on 127.0.0.1.
// POST api/Backup takes the list that GET Backup gives (base64 of the zip, then its name) with the
// headers ClientUSID, BusinessName, SendMail and ClientMail, and stores the zip as
// <folder>/<ClientUSID>/<name> <time>.zip. With SendMail 1 it also mails the zip to ClientMail: the
// message is kept as <folder>/Mail/<time>.eml. The reply is the text the client shows.
// Usage: Backup --port N [--folder DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Backup
{
    public static class Program
    {
        private static string folder = "Backup";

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
                Console.Error.WriteLine("usage: Backup --port N [--folder DIR]");
                return 2;
            }
            folder = Path.GetFullPath(folder);
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            var app = builder.Build();
            app.MapPost("/api/Backup", Store);
            app.Start();
            Console.WriteLine("Backup listening on http://127.0.0.1:" + port + "/, storing in " + folder);
            app.WaitForShutdown();
            return 0;
        }

        private static async Task<IResult> Store(HttpRequest request)
        {
            string usid = ((string)request.Headers["ClientUSID"] ?? "").Trim();
            string business = request.Headers["BusinessName"];
            if (usid == "") return Results.Text("ClientUSID is required.", statusCode: 400);
            byte[] zip;
            string name;
            try
            {
                var list = await JsonSerializer.DeserializeAsync<List<string>>(request.Body);
                zip = Convert.FromBase64String(list[0]);
                name = list[list.Count - 1];
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is ArgumentException || e is NullReferenceException)
            {
                return Results.Text("The backup must be the list [base64 zip, name].", statusCode: 400);
            }
            string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
            string store = Path.Combine(folder, Safe(usid));
            Directory.CreateDirectory(store);
            string fileName = Safe(name) + " " + stamp + ".zip";
            await File.WriteAllBytesAsync(Path.Combine(store, fileName), zip);
            if (request.Headers["SendMail"] != "1")
                return Results.Text("Backup " + fileName + " of " + business + " stored.");

            string to = request.Headers["ClientMail"];
            if (string.IsNullOrWhiteSpace(to)) return Results.Text("ClientMail is required to mail the backup.", statusCode: 400);
            string boundary = "backup-" + Guid.NewGuid().ToString("N");
            var mail = new StringBuilder()
                .Append("From: backup@127.0.0.1\r\nTo: " + to + "\r\nSubject: Backup of " + business + "\r\n")
                .Append("Date: " + DateTime.Now.ToString("R") + "\r\nMIME-Version: 1.0\r\n")
                .Append("Content-Type: multipart/mixed; boundary=\"" + boundary + "\"\r\n\r\n")
                .Append("--" + boundary + "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n")
                .Append("Backup " + fileName + " of " + business + " is attached.\r\n")
                .Append("--" + boundary + "\r\nContent-Type: application/zip\r\nContent-Transfer-Encoding: base64\r\n")
                .Append("Content-Disposition: attachment; filename=\"" + fileName + "\"\r\n\r\n")
                .Append(Convert.ToBase64String(zip, Base64FormattingOptions.InsertLineBreaks) + "\r\n")
                .Append("--" + boundary + "--\r\n");
            Directory.CreateDirectory(Path.Combine(folder, "Mail"));
            await File.WriteAllTextAsync(Path.Combine(folder, "Mail", stamp + ".eml"), mail.ToString());
            return Results.Text("Backup " + fileName + " of " + business + " sent to " + to + ".");
        }

        private static string Safe(string name) => Regex.Replace(name ?? "", "[^0-9a-zA-Z@. _-]+", "_");
    }
}
