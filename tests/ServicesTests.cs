using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using BusinessLogic;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the WhatsApp sender and SMTP stand-ins on the ports of the WhatsAppApiUrl and GmailSmtpPort
    /// settings, each keeping what it is sent in a folder of its own; the SMTP stand-in's certificate is added to
    /// the user's trust store, as start.sh does.
    /// </summary>
    public class ServicesStandIns : IDisposable
    {
        public readonly string WhatsAppFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WhatsApp");
        public readonly string MailFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mail");
        public readonly string SmsFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sms");
        private readonly Process whatsApp;
        private readonly Process smtp;
        private readonly Process sms;

        public ServicesStandIns()
        {
            foreach (string folder in new[] { WhatsAppFolder, MailFolder, SmsFolder })
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            whatsApp = Start("WhatsApp", new Uri(ConfigurationManager.AppSettings["WhatsAppApiUrl"]).Port, WhatsAppFolder);
            string certificate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Smtp.crt");
            smtp = Start("Smtp", int.Parse(ConfigurationManager.AppSettings["GmailSmtpPort"]), MailFolder, " --certificate \"" + certificate + "\"");
            // Port 5083 must match the SmsURL that the SMS test writes into the branch.
            sms = Start("Sms", 5083, SmsFolder);
            Process.Start("cert-sync", "--quiet --user \"" + certificate + "\"").WaitForExit();
        }

        private static Process Start(string name, int port, string folder, string more = "")
        {
            var process = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + Path.Combine(ServerFixture.Root, "stubs", name, "bin", "Debug", "net10.0", name + ".dll") + "\" --port " + port
                + " --folder \"" + folder + "\"" + more)
            { UseShellExecute = false, RedirectStandardOutput = true });
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
            return process;
        }

        public void Dispose()
        {
            foreach (var process in new[] { whatsApp, smtp, sms })
                try { process.Kill(); } catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// The Server collection shares one ServerFixture with the other test classes in it, and xUnit
    /// runs a collection's tests one at a time.
    /// </summary>
    [Collection("Server")]
    public class ServicesTests : IClassFixture<ServicesStandIns>
    {
        private readonly ServerFixture server;
        private readonly ServicesStandIns standIns;

        public ServicesTests(ServerFixture server, ServicesStandIns standIns)
        {
            this.server = server;
            this.standIns = standIns;
        }

        [Fact]
        public void NotificationRunSendsTheReportPdfToWhatsApp()
        {
            var login = server.Login();
            Assert.NotNull(login);
            // The timer fires a minute after it is set and sends each report whose TriggerTime is the minute it fires in.
            if (DateTime.Now.Second >= 55) Thread.Sleep((61 - DateTime.Now.Second) * 1000);
            var notifications = new[]
            {
                new
                {
                    DbKey = server.DbKey,
                    Authorization = (string)login["Authorization"],
                    ReportName = "OutstandingAll",
                    FileName = "Outstanding All",
                    MobileNumber = "9800000001",
                    NoOfDays = 30,
                    IncludeToday = 1,
                    TriggerTime = DateTime.Now.AddMinutes(1).ToString("HH:mm"),
                },
            };
            // Deleted in the finally, so later server restarts don't arm the timer again.
            File.WriteAllText("NotificationSetting.json", JsonConvert.SerializeObject(notifications));
            string inbox = Path.Combine(standIns.WhatsAppFolder, "9800000001");
            try
            {
                // The server arms its notification timer when it starts and finds NotificationSetting.json.
                server.Restart();
                string sent = null;
                // The trigger can be nearly a minute away, and the PDF still has to be built and
                // sent, so this waits up to 75 s.
                for (int wait = 0; wait < 75 && sent == null; wait++)
                {
                    Thread.Sleep(1000);
                    // The inbox folder appears only with the first message, and GetFiles throws on
                    // a missing folder.
                    sent = Directory.Exists(inbox) ? Directory.GetFiles(inbox, "*.pdf").FirstOrDefault() : null;
                }

                Assert.NotNull(sent);
                // The stored name ends with the setting's FileName, with its space turned into an
                // underscore.
                Assert.EndsWith(" Outstanding_All.pdf", sent);
                Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(sent), 0, 4));
            }
            finally
            {
                File.Delete("NotificationSetting.json");
            }
        }

        [Fact]
        public void SaleSavedWithMailReachesThePartyWithItsInvoice()
        {
            Assert.NotNull(server.Login());
            var branch = (JObject)server.Json(server.Send(HttpMethod.Get, "api/Branch/MHO"));
            // An existing branch address is kept. The From check below compares against whichever
            // address the branch ends up with.
            if (string.IsNullOrEmpty((string)branch["email"])) branch["email"] = "accounts@mail.test";
            branch["SmtpPassword"] = "secret";
            Assert.True(server.Send(HttpMethod.Put, "api/Branch/MHO", branch.ToString()).IsSuccessStatusCode);
            string group = Post("api/LedgerGroup", new { Name = "Mail Debtors", Under = "Primary", Nature = "A" });
            string party = Post("api/Ledger", new { Name = "Mail Traders", GroupId = group, EmailId = "buyer@mail.test", Status = 1 });
            string tax = Post("api/TaxCategory", new { Name = "GST 18 Mail", GST = 18, SaleLedgerId = Post("api/Ledger", new { Name = "Mail Sales", GroupId = group, Status = 1 }) });
            string item = Post("api/Item", new { Name = "Mail Almirah", TaxCategoryId = tax, HSNCode = "94032010" });

            // 1180 is the taxable 1000 plus CGST 90 and SGST 90, at 9% each.
            var saved = server.Send(HttpMethod.Post, "api/Voucher", new
            {
                VoucherSeriesId = "MHO1",
                VoucherDate = 20220501,
                Ledger_Id = party,
                LedgerId2 = party,
                Amount = 1180,
                Metas = new[] { new { Serial = 1, ItemId = item, Quantity = 1, Rate = 1000, TaxableAmount = 1000, Amount = 1000, CPer = 9, SPer = 9, CAmt = 90, SAmt = 90, TaxCategoryId = tax } },
            }, new Dictionary<string, string> { { "Mail", "Yes" }, { "IsDO", "No" } });
            Assert.True(saved.IsSuccessStatusCode, server.Text(saved));
            string number = (string)server.Json(saved)["FormatedNumber"];

            // The mail may be delivered after the save answers, so the folder is polled for up to
            // 30 s.
            string kept = null;
            for (int wait = 0; wait < 30 && kept == null; wait++)
            {
                Thread.Sleep(1000);
                kept = Directory.Exists(standIns.MailFolder) ? Directory.GetFiles(standIns.MailFolder, "*.eml").FirstOrDefault() : null;
            }
            Assert.NotNull(kept);
            var message = MimeMessage.Load(kept);
            Assert.Equal("Mail Traders Invoice No.: " + number, message.Subject);
            Assert.Equal((string)branch["email"], message.From.Mailboxes.Single().Address);
            Assert.Equal("buyer@mail.test", message.To.Mailboxes.Single().Address);
            var attachment = (MimePart)message.Attachments.Single();
            Assert.Equal(number + ".pdf", attachment.FileName);
            using (var content = new MemoryStream())
            {
                attachment.Content.DecodeTo(content);
                Assert.Contains("Mail Almirah", PrintTests.Text(content.ToArray()));
            }
        }

        [Fact]
        public void SaleSavedWithSmsReachesTheGatewayWithItsWholeText()
        {
            Assert.NotNull(server.Login());
            var branch = (JObject)server.Json(server.Send(HttpMethod.Get, "api/Branch/MHO"));
            branch["SmsURL"] = "http://127.0.0.1:5083/send?text={@message}&to={@mobile}";
            Assert.True(server.Send(HttpMethod.Put, "api/Branch/MHO", branch.ToString()).IsSuccessStatusCode);
            string party = Post("api/Ledger", new { Name = "Sms Traders", GroupId = server.PrimaryGroup(), Status = 1 });
            var saved = server.Send(HttpMethod.Post, "api/Voucher", new { VoucherSeriesId = "MHO1", VoucherDate = 20220501, Ledger_Id = party, LedgerId2 = party },
                new Dictionary<string, string> { { "SMS", "Yes" }, { "Content", "Bill 5 & 6 #paid 100% a+b" }, { "ReceiverMobileNumber", "9800000002" } });
            Assert.True(saved.IsSuccessStatusCode, server.Text(saved));
            // There is no polling here: the message must already be kept when the save answers.
            // Single() fails if the folder, emptied once per fixture, holds more than one message.
            var kept = File.ReadAllLines(Directory.GetFiles(standIns.SmsFolder).Single());
            Assert.Equal(new[] { "text=Bill 5 & 6 #paid 100% a+b", "to=9800000002" }, kept.Skip(1).Take(2));
        }

        private string Post(string path, object body) => (string)server.Post(path, body)["Id"];
    }
}
