/*
 * Emails a DO or invoice PDF and values closing stock. SendEmailOAuth sends through the Gmail API
 * with OAuth tokens cached per sender address. SendEmailYahoo sends over SMTP with a password.
 * Both build the same subject, body and attachment name from the IsDo flag. ClosingStock reads a
 * configuration flag, loads stock totals per godown and item and the priced stock rows up to a
 * date, prices each total by average or last purchase rate, and returns the sum of the amounts.
 */
using Dapper;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using MimeKit;
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Http;
using BusinessLogic.Controllers;

namespace BusinessLogic
{
    public static partial class Utility
    {
        /// <summary>
        /// Any value of IsDo other than "Yes" produces an invoice mail. Every exception in this
        /// method is caught, so the caller gets no signal of failure beyond the error file.
        /// </summary>
        public static void SendEmailOAuth(byte[] byteArray, string ToEmailId, string FromEmailId, string DoNumber, string Mill, string Firmname, string IsDo = "Yes")
        {
                try
                {
                    string[] Scopes = { GmailService.Scope.GmailSend };
                    string ApplicationName = "Oblazo Software";
                    UserCredential credential;
                    // The client configuration is parsed from this in-memory JSON through the
                    // stream below instead of being read from a file.
                    string AuthJson = "{\"installed\":{\"client_id\":\"YOUR_CLIENT_ID.apps.googleusercontent.com\",\"project_id\":\"YOUR_PROJECT_ID\",\"auth_uri\":\"https://accounts.google.com/o/oauth2/auth\",\"token_uri\":\"https://oauth2.googleapis.com/token\",\"auth_provider_x509_cert_url\":\"https://www.googleapis.com/oauth2/v1/certs\",\"client_secret\":\"YOUR_CLIENT_SECRET\",\"redirect_uris\":[\"urn:ietf:wg:oauth:2.0:oob\",\"http://localhost\"]}}";
                    byte[] byteArray1 = Encoding.UTF8.GetBytes(AuthJson);
                    MemoryStream stream = new MemoryStream(byteArray1);
                    string Credpath = "token\\" + System.Text.RegularExpressions.Regex.Replace(FromEmailId, "[^0-9a-zA-Z]+", "");
                    // The async authorisation is awaited synchronously with .Result. If no token
                    // is stored under Credpath, the broker starts the interactive consent flow.
                    // Otherwise it reuses and refreshes the stored token for the key "user".
                    // Because the second FileDataStore argument is true, Credpath is used as
                    // given, relative to the working directory.
                    credential = GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.Load(stream).Secrets, Scopes, "user", CancellationToken.None, new FileDataStore(Credpath, true)).Result;

                    // Create Gmail API service.
                    var service = new GmailService(new BaseClientService.Initializer()
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = ApplicationName
                    });

                    // Email message to send.
                    MailMessage msg = new MailMessage();
                    msg.From = new MailAddress(FromEmailId, Firmname);
                    // Recipients arrive as one comma-separated string. Each piece becomes its own
                    // MailAddress, and an address that fails to parse ends in the catch below.
                    List<string> lstToEmails = ToEmailId.Split(',').ToList();
                    foreach (string toEmail in lstToEmails)
                    {
                        msg.To.Add(new MailAddress(toEmail));
                    }
                    if (IsDo == "Yes")
                    {
                        msg.Subject = Mill + " DO No.: " + DoNumber;
                        msg.Body = "DO Email" + Environment.NewLine + Mill + " from " + Firmname;
                        // DO attachments are named "DO <number>.pdf", while invoices use just
                        // "<number>.pdf". The caller's byte array is wrapped without being copied.
                        msg.Attachments.Add(new Attachment(new MemoryStream(byteArray), "DO " + DoNumber + ".pdf"));
                    }
                    else
                    {
                        msg.Subject = Mill + " Invoice No.: " + DoNumber;
                        msg.Body = "Invoice Email" + Environment.NewLine + Mill + " from " + Firmname;
                        msg.Attachments.Add(new Attachment(new MemoryStream(byteArray), DoNumber + ".pdf"));
                    }

                    // MimeKit converts the System.Net.Mail message, attachment included, into a
                    // MIME message. Its text form is the raw message that the Gmail API accepts.
                    var mimeMessage = MimeMessage.CreateFromMailMessage(msg);
                    byte[] bytesMsg = Encoding.UTF8.GetBytes(mimeMessage.ToString());

                    var gmailMsg = new Message();
                    gmailMsg.Raw = Convert.ToBase64String(bytesMsg);

                    // "me" sends as the account that granted the credential. From this point the
                    // From address given above does not control which mailbox sends the mail.
                    service.Users.Messages.Send(gmailMsg, "me").Execute();

                }
                catch (Exception ex)
                {
                    // Only the message text is kept. It overwrites any earlier AuthError.txt in
                    // the working directory, so only the latest failure survives.
                    System.IO.File.WriteAllText("AuthError.txt", ex.Message);
                }

        }
        
        /// <summary>
        /// Unlike SendEmailOAuth, this method has no catch, so SMTP and address errors reach the
        /// caller.
        /// </summary>
        public static void SendEmailYahoo(byte[] byteArray, string ToEmailId, string FromEmailId, string Password, string DoNumber,string Mill, string Firmname, string IsDo = "Yes")
        {
            MailMessage msg = new MailMessage();
            SmtpClient smtp = new SmtpClient();
            // Host and port come from the app settings YahooSmtpHost and YahooSmtpPort, with
            // built-in defaults when a key is absent. A non-numeric port setting makes int.Parse
            // throw.
            smtp.Host = System.Configuration.ConfigurationManager.AppSettings["YahooSmtpHost"] ?? "smtp.mail.yahoo.com";
            msg.From = new MailAddress(FromEmailId);
            // MailAddressCollection.Add(string) accepts a comma-separated list, so several
            // recipients work here as they do in the OAuth path.
            msg.To.Add(ToEmailId);
            if (IsDo == "Yes")
            {
                msg.Subject = Mill+" DO No.: " + DoNumber;
                msg.Body = "DO Email" + Environment.NewLine + Mill + " from " + Firmname;
                msg.Attachments.Add(new Attachment(new MemoryStream(byteArray), "DO " + DoNumber + ".pdf"));
            }
            else
            {
                msg.Subject = Mill+" Invoice No.: " + DoNumber;
                msg.Body = "Invoice Email" + Environment.NewLine + Mill + " from " + Firmname;
                msg.Attachments.Add(new Attachment(new MemoryStream(byteArray), DoNumber + ".pdf"));
            }
            smtp.Port = int.Parse(System.Configuration.ConfigurationManager.AppSettings["YahooSmtpPort"] ?? "587");
            smtp.Credentials = new System.Net.NetworkCredential(FromEmailId, Password);
            // With port 587, EnableSsl makes SmtpClient upgrade the connection with STARTTLS
            // before it sends the credentials.
            smtp.EnableSsl = true;
            // The using blocks dispose the message, including its attachment streams, and the
            // client once Send returns or throws.
            using (msg)
            using (smtp)
            {
                smtp.Send(msg);
            }
        }

        /// <summary>
        /// OnDate is compared directly with Vouchers.VoucherDate, so it must use the same integer
        /// encoding as that column. Mode names the StocksBooks flag column that selects which book
        /// to value.
        /// </summary>
        public static decimal ClosingStock(IDbConnection conn, int OnDate, string Valuation="", string Mode="Business")
        {
            // Only letters, digits and underscores are kept, because Mode is concatenated into
            // both queries as a column name. A null Mode becomes an empty name.
            Mode = System.Text.RegularExpressions.Regex.Replace(Mode ?? "", "[^0-9a-zA-Z_]+", "");
            var Weightrequired = conn.ExecuteScalar("Select SelectedValue from ControlRooms where Feature='Weight Required'").ToString();
            // Gives one row per godown and item, with summed quantity and weight, for
            // stock-maintained items on posted vouchers up to OnDate. Runit carries the item's
            // RateOn unit and decides below whether quantity or weight is priced.
            List<ModReportStockSummary> stocks = Dapper.SqlMapper.Query<ModReportStockSummary>(conn, "SELECT StocksBooks.GodownId, StocksBooks.ItemId, Sum(StocksBooks.Quantity) AS Quantity, Sum(StocksBooks.Weight) AS Weight,  Items.RateOn as Runit FROM(StocksBooks LEFT JOIN Items ON StocksBooks.ItemId = Items.Id) LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id WHERE Items.MaintainStock <> 0 And StocksBooks." + Mode + " = 1 AND Vouchers.Status > 0 AND Vouchers.VoucherDate <= " + OnDate + " " +
                "GROUP BY StocksBooks.GodownId, StocksBooks.ItemId,  Items.RateOn").ToList();
            // Loads only rows with positive quantity and amount, so the Rate division never hits
            // zero. Rate1 is amount per weight, or the plain amount when the weight is zero. The
            // descending order by date, number and serial puts each item's latest purchase row
            // first.
            List<ModReportStockRate> stockRates = Dapper.SqlMapper.Query<ModReportStockRate>(conn, "SELECT StocksBooks.ItemId, StocksBooks.Weight as Wht, StocksBooks.Quantity as qty, StocksBooks.Amount/StocksBooks.Quantity AS Rate, IIf(StocksBooks.Weight=0,StocksBooks.Amount,StocksBooks.Amount/StocksBooks.Weight) AS Rate1, StocksBooks.Amount, Ledgers.Name AS Godown, StocksBooks.GodownId, Vouchers.VoucherDate, Vouchers.Number FROM (StocksBooks LEFT JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id) LEFT JOIN Ledgers ON StocksBooks.GodownId = Ledgers.Id WHERE(StocksBooks.Quantity > 0) AND(StocksBooks.Amount > 0) AND(Vouchers.VoucherDate <= " + OnDate + ") " +
                "AND(StocksBooks." + Mode + " = 1) AND(Vouchers.Status > 0) ORDER BY StocksBooks.ItemId, Vouchers.VoucherDate DESC, Vouchers.Number DESC, StocksBooks.Serial DESC;").ToList();
            // A Weightrequired or Valuation value that matches none of the four branches leaves
            // every row's Amount unset here, so the returned total rests on the values the loaded
            // rows already hold.
            if (Weightrequired.ToLower() == "no" && Valuation == "AverageRate")
            {
                foreach (var stock in stocks)
                {
                    decimal Qty = 0;
                    decimal Wht = 0;
                    decimal Rate = 0;
                    if (stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Count() > 0)
                    {
                        Qty = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Sum(o => o.Qty);
                        // Despite its name, Wht accumulates amounts here. Example: rows of 10 at
                        // 500 and 5 at 300 give Rate = 800 / 15 = 53.33, so a closing quantity of
                        // 12 is valued at 640.
                        Wht = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Sum(o => o.Amount);
                        if (Qty != 0)
                        {
                            Rate = Wht / Qty;
                        }
                        stock.Rate = Rate;
                        stock.Amount = Rate * stock.Quantity;
                    }
                    else
                    {
                        stock.Rate = 0;
                        stock.Amount = 0;
                    }

                }
            }
            else if (Weightrequired.ToLower() == "yes" && Valuation == "AverageRate")
            {
                foreach (var stock in stocks)
                {
                    decimal Qty = 0;
                    decimal Wht = 0;
                    decimal Rate = 0;
                    decimal Amount = 0;
                    if (stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Count() > 0)
                    {
                        Qty = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Sum(o => o.Qty);
                        Wht = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Sum(o => o.Wht);
                        Amount = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Sum(o => o.Amount);

                        // Nug and box items are priced per unit of quantity, and quintal items are
                        // priced per unit of weight. A row with any other unit is skipped, so its
                        // Rate and Amount are left as they were.
                        if (stock.Runit.ToLower() == "nug" || stock.Runit.ToLower() == "box")
                        {
                            if (Qty != 0)
                            {
                                Rate = Amount / Qty;
                            }

                            stock.Rate = Rate;
                            stock.Amount = Rate * stock.Quantity;
                        }
                        else if (stock.Runit.ToLower() == "quintal")
                        {
                            if (Wht != 0)
                            {
                                // Example: amounts of 1000 over a weight of 20 give Rate 50, so a
                                // closing weight of 8 is valued at 400.
                                Rate = Amount / Wht;
                            }

                            stock.Rate = Rate;
                            stock.Amount = Rate * stock.Weight;
                        }
                    }
                    else
                    {
                        stock.Rate = 0;
                        stock.Amount = 0;
                    }

                }
            }
            else if (Weightrequired.ToLower() == "no" && Valuation == "LastPurchaseRate")
            {
                foreach (var stock in stocks)
                {
                    decimal Rate = 0;
                    if (stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Count() > 0)
                    {
                        // The first matching row is the most recent one because of the query's
                        // ordering, so this picks up the rate of the latest priced entry for that
                        // godown and item.
                        Rate = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).FirstOrDefault().Rate;
                        stock.Rate = Rate;
                        stock.Amount = Rate * stock.Quantity;
                    }
                    else
                    {
                        stock.Rate = 0;
                        stock.Amount = 0;
                    }

                }
            }
            else if (Weightrequired.ToLower() == "yes" && Valuation == "LastPurchaseRate")
            {
                foreach (var stock in stocks)
                {
                    decimal Rate = 0;
                    if (stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).Count() > 0)
                    {
                        if (stock.Runit.ToLower() == "nug" || stock.Runit.ToLower() == "box")
                        {
                            Rate = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).FirstOrDefault().Rate;

                            stock.Rate = Rate;
                            stock.Amount = Rate * stock.Quantity;
                        }
                        else if (stock.Runit.ToLower() == "quintal")
                        {
                            // Rate1 is amount per weight, which suits quintal items valued by
                            // weight. When that row's weight is zero, Rate1 holds the row's whole
                            // amount instead.
                            Rate = stockRates.Where(o => o.GodownId == stock.GodownId && o.ItemId == stock.ItemId).FirstOrDefault().Rate1;

                            stock.Rate = Rate;
                            stock.Amount = Rate * stock.Weight;
                        }
                        else
                        {
                            // For an unknown unit, Rate stays 0 here, so both Rate and Amount are
                            // zeroed.
                            stock.Rate = Rate;
                            stock.Amount = 0;
                        }
                    }
                    else
                    {
                        stock.Rate = 0;
                        stock.Amount = 0;
                    }

                }
            }

            decimal closingStock = 0;
            // An empty list returns 0 without calling Sum.
            if (stocks.Count != 0)
            {
                closingStock = stocks.Sum(o => o.Amount);
            }
            return closingStock;
        }
        
    }
}
