/*
 * Prepares lists of records before they are saved, and sends documents and messages by SMS,
 * WhatsApp HTTP APIs and SMTP mail. Each Fit method reads the current highest NumId for one branch
 * once, numbers the list items in order from there, and builds each Id by joining the branch id
 * and that number; these methods only read from the database and leave saving to the caller. The
 * branch, and in some methods other defaults, come from the first list item or from the first row
 * of a lookup table. Numbers stay unique only if no other insert for that branch happens between
 * the max query and the save. The send methods each build one request or mail message from their
 * arguments and configuration keys and send it synchronously.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using MimeKit;
using MimeKit.Text;
using Google.Apis.Util.Store;
using System.Threading;
using static Dapper.SqlMapper;

namespace BusinessLogic
{
    public static partial class Utility
    {
        /// <summary>
        /// Gives every department the branch of the first item, then numbers the departments on
        /// from the branch's highest NumId.
        /// </summary>
        public static void FitDepartment(IDbConnection db, List<Department> departments)
        {
            // An empty list makes FirstOrDefault return null, so this property access throws a
            // NullReferenceException before any query runs.
            if (string.IsNullOrWhiteSpace(departments.FirstOrDefault().Branch_Id))
            {
                // The default is written onto the first item so that it is read back below and
                // copied to every department in the loop.
                departments.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>("Select top 1 id  from Branches");
            }
            var BranchId = departments.FirstOrDefault().Branch_Id;
            // isnull turns a branch with no departments into 0, so numbering starts at 1.
            var num = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Departments where Branch_Id = @BranchId", new { BranchId });
            foreach (var department in departments)
            {
                department.Branch_Id = BranchId;
                department.NumId = num + 1;
                num = num + 1;
                // Example: branch "B1" with highest NumId 4 gives NumIds 5 and 6 and Ids "B15" and
                // "B16" for a two-item list.
                department.Id = department.Branch_Id + department.NumId;
            }
        }

        /// <summary>
        /// Numbers ledger groups like the other Fit methods, and fills a missing Nature and
        /// HierarchyId from the parent group whose Id is in Under.
        /// </summary>
        public static void FitledgerGroup(IDbConnection conn, List<LedgerGroup> ledgerGroups)
        {
            var BranchId = ledgerGroups.FirstOrDefault().Branch_Id;
            // A null, empty or blank Branch_Id falls back to the first branch before the NumId
            // lookup.
            if (string.IsNullOrWhiteSpace(BranchId))
            {
                BranchId = conn.ExecuteScalar<string>("Select Top 1 Id from Branches");
            }
            var num = conn.ExecuteScalar<int>("Select isnull(max(NumId),0) as maxId from LedgerGroups where Branch_Id = @BranchId", new { BranchId });
            foreach (var ledgerGroup in ledgerGroups)
            {
                ledgerGroup.NumId = num + 1;
                ledgerGroup.Branch_Id = BranchId;
                num = num + 1;
                ledgerGroup.Id = ledgerGroup.Branch_Id + ledgerGroup.NumId.ToString();
                // This check runs after the Id is assigned, so items before a failing one keep
                // their new NumIds and the shared counter has already moved on.
                if (string.IsNullOrWhiteSpace(ledgerGroup.Under))
                {
                    throw new Exception("Under is Required");
                }
                var under = ledgerGroup.Under;
                if (string.IsNullOrWhiteSpace(ledgerGroup.Nature))
                {
                    // Nature is inherited from the parent group, looked up by the Under id.
                    ledgerGroup.Nature = conn.ExecuteScalar<string>("Select Nature from LedgerGroups where Id = @Under", new { Under = under });
                }
                if (string.IsNullOrWhiteSpace(ledgerGroup.Alias))
                {
                    ledgerGroup.Alias = ledgerGroup.Name;
                }
                if (string.IsNullOrWhiteSpace(ledgerGroup.Branch_Id))
                {
                    ledgerGroup.Branch_Id = conn.ExecuteScalar<string>("Select top 1 Id from Branches");
                }
                if (string.IsNullOrWhiteSpace(ledgerGroup.HierarchyId))
                {
                    var HierarchyId = conn.ExecuteScalar<string>("Select top 1 HierarchyId from LedgerGroups where  Id = @Under", new { Under = ledgerGroup.Under });
                    // The parent's path plus this Id and a semicolon: a parent HierarchyId of
                    // "B11;" and a new Id of "B17" give "B11;B17;". A parent with no HierarchyId
                    // leaves the path as just "B17;".
                    ledgerGroup.HierarchyId = HierarchyId + ledgerGroup.Id + ";";
                }
                // Nature can still be blank here when the parent has none or no row matches Under,
                // and then the method stops with an exception.
                if (string.IsNullOrWhiteSpace(ledgerGroup.Nature))
                {
                    throw new Exception("Nature is Required");
                }
            }
        }

        /// <summary>
        /// Numbers discounts like the other Fit methods and turns empty optional ids into null.
        /// </summary>
        public static void FitDiscount(IDbConnection conn, List<Discount> rebates)
        {
            var BranchId = rebates.FirstOrDefault().Branch_Id;
            if (string.IsNullOrWhiteSpace(BranchId))
            {
                BranchId = conn.ExecuteScalar<string>("Select top 1 Id from Branches");
            }
            var num = conn.ExecuteScalar<int>("Select isnull(max(NumId),0) as maxId from Discounts where Branch_Id = @BranchId", new { BranchId });
            foreach (var rebate in rebates)
            {
                rebate.Branch_Id = BranchId;
                rebate.NumId = num + 1;
                num = num + 1;
                rebate.Id = rebate.Branch_Id + rebate.NumId;
                // Only an exactly empty string becomes null; a value of spaces is kept as it is.
                if (rebate.ItemId == "")
                {
                    rebate.ItemId = null;
                }
                if (rebate.ItemGroupId == "")
                {
                    rebate.ItemGroupId = null;
                }
                if (rebate.LedgerId == "")
                {
                    rebate.LedgerId = null;
                }
                if (rebate.LedgerGroupId == "")
                {
                    rebate.LedgerGroupId = null;
                }
                if (string.IsNullOrWhiteSpace(rebate.Branch_Id))
                {
                    rebate.Branch_Id = conn.ExecuteScalar<string>("Select top 1 Id from Branches");
                }
            }


        }

        /// <summary>
        /// Normalises only the first ledger, then copies its EnteredBy, group, branch, state,
        /// addresses, alias and registration status to every ledger in the list while numbering
        /// them.
        /// </summary>
        public static void FitLedger(IDbConnection db, List<Ledger> ledger)
        {
            if (string.IsNullOrWhiteSpace(ledger.FirstOrDefault().Alias))
            {
                ledger.FirstOrDefault().Alias = ledger.FirstOrDefault().Name;
            }
            if (string.IsNullOrWhiteSpace(ledger.FirstOrDefault().Branch_Id))
            {
                ledger.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>("Select Top 1 id from Branches");
            }
            if (string.IsNullOrWhiteSpace(ledger.FirstOrDefault().GroupId))
            {
                ledger.FirstOrDefault().GroupId = db.ExecuteScalar<string>("Select Top 1 id from LedgerGroups");
            }
            // IsNullOrEmpty is used here, so a State_Id of only spaces is kept and not replaced by
            // the default.
            if (string.IsNullOrEmpty(ledger.FirstOrDefault().State_Id))
            {
                ledger.FirstOrDefault().State_Id = db.ExecuteScalar<string>("Select Top 1 id from States");
            }




            if (string.IsNullOrWhiteSpace(ledger.FirstOrDefault().Address1))
            {
                ledger.FirstOrDefault().Address1 = "";
            }
            if (string.IsNullOrWhiteSpace(ledger.FirstOrDefault().Address2))
            {
                ledger.FirstOrDefault().Address2 = "";
            }
            // Any non-blank GSTIN results in "Regular Registration" whatever the status was, and a
            // blank GSTIN always results in "Unregistered" with GSTIN set to "".
            if (!string.IsNullOrWhiteSpace(ledger.FirstOrDefault().GSTIN) && ledger.FirstOrDefault().RegStatus == "Unregistered")
            {
                ledger.FirstOrDefault().RegStatus = "Regular Registration";
            }
            else if (!string.IsNullOrWhiteSpace(ledger.FirstOrDefault().GSTIN))
            {
                ledger.FirstOrDefault().RegStatus = "Regular Registration";
            }
            else if (string.IsNullOrWhiteSpace(ledger.FirstOrDefault().GSTIN))
            {
                ledger.FirstOrDefault().RegStatus = "Unregistered";
                ledger.FirstOrDefault().GSTIN = "";
            }


            // This runs after the default state was filled, so a state found from the GSTIN
            // replaces both a given and a defaulted State_Id.
            if (!string.IsNullOrWhiteSpace(ledger.FirstOrDefault().GSTIN) && ledger.FirstOrDefault().GSTIN.Length > 2)
            {
                var GSTIN = ledger.FirstOrDefault().GSTIN.Substring(0, 2);
                // The first two GSTIN characters are matched against States.GSTCode; when no state
                // matches, FirstOrDefault returns null and reading Id throws.
                ledger.FirstOrDefault().State_Id = db.Query<State>("Select * from States where GSTCode=@GSTCode", new { GSTCode = GSTIN }).FirstOrDefault().Id;

            }

            // The values are read from the first ledger only after all of its defaults are
            // applied, so the loop spreads the normalised values. GSTIN and Name are not copied.
            var BranchId = ledger.FirstOrDefault().Branch_Id;
            var GroupId = ledger.FirstOrDefault().GroupId;
            var State = ledger.FirstOrDefault().State_Id;
            var Add1 = ledger.FirstOrDefault().Address1;
            var Add2 = ledger.FirstOrDefault().Address2;
            var Status = ledger.FirstOrDefault().RegStatus;
            var Alias = ledger.FirstOrDefault().Alias;
            var EnterBy = ledger.FirstOrDefault().EnteredBy;
            var num = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Ledgers where Branch_Id = @BranchId", new { BranchId });
            foreach (var item in ledger)
            {
                item.EnteredBy = EnterBy;
                item.GroupId = GroupId;
                item.Branch_Id = BranchId;
                item.NumId = num + 1;
                num = num + 1;
                item.Id = item.Branch_Id + item.NumId;
                item.Alias = Alias;
                item.State_Id = State;
                item.Address1 = Add1;
                item.Address2 = Add2;
                item.RegStatus = Status;
            }
        }

        /// <summary>
        /// Numbers TDS heads within the first item's branch, defaulting that branch to the first
        /// row of Branches.
        /// </summary>
        public static void FitTDSHead(IDbConnection db, List<TDSHead> tDSHeads)
        {
            if (string.IsNullOrWhiteSpace(tDSHeads.FirstOrDefault().Branch_Id))
            {
                tDSHeads.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>("Select top 1 id from Branches");
            }
            var BranchId = tDSHeads.FirstOrDefault().Branch_Id;
            var num = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from TDSHeads where Branch_Id = @BranchId", new { BranchId });
            foreach (var tDShead in tDSHeads)
            {
                tDShead.Branch_Id = BranchId;
                tDShead.NumId = num + 1;
                num = num + 1;
                tDShead.Id = tDShead.Branch_Id + tDShead.NumId;
            }
        }

        /// <summary>
        /// Numbers item groups within the first item's branch, defaulting that branch to the first
        /// row of Branches.
        /// </summary>
        public static void FitItemGroup(IDbConnection db, List<ItemGroup> itemgroup)
        {
            if (string.IsNullOrWhiteSpace(itemgroup.FirstOrDefault().Branch_Id))
            {
                itemgroup.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>("Select top 1 id from Branches");
            }
            var BranchId = itemgroup.FirstOrDefault().Branch_Id;
            var num = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Itemgroups where Branch_Id = @BranchId", new { BranchId });
            foreach (var item in itemgroup)
            {
                item.Branch_Id = BranchId;
                item.NumId = num + 1;
                num = num + 1;
                item.Id = item.Branch_Id + item.NumId;
                if (string.IsNullOrWhiteSpace(item.Branch_Id))
                {
                    item.Branch_Id = db.ExecuteScalar<string>("Select top 1 id from Branches");
                }
            }
        }

        public static void SendSms(string message, string mobile,string ApiUrl)
        {
            // Only the message is URL-escaped, so "Hi there" becomes "Hi%20there", while the
            // mobile number is inserted unchanged.
            ApiUrl = ApiUrl.Replace("{@message}", Uri.EscapeDataString(message)).Replace("{@mobile}", mobile);
            var client = new RestClient(ApiUrl);

            var request = new RestRequest(Method.GET);
            request.AddHeader("Cache-Control", "no-cache");

            IRestResponse response = client.Execute(request);
        }




        /// <summary>
        /// Posts the PDF bytes as a multipart form together with the credentials and receiver
        /// number, and returns the raw response for the caller to check.
        /// </summary>
        public static IRestResponse SendWhatsApp(byte[] byteArray, string receiverMobileNumber, string WhatAppApi, string UserName, string Password, string NameOfPDf = "")
        {
            var client = new RestClient(WhatAppApi);
            var request = new RestRequest(Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddParameter("username", UserName);
            request.AddParameter("password", Password);
            request.AddParameter("receiverMobileNo", receiverMobileNumber);
            if (!string.IsNullOrEmpty(NameOfPDf))
            {
                // Each run of characters other than letters and digits becomes one underscore, so
                // "Invoice 12/A" is uploaded as "Invoice_12_A.pdf".
                NameOfPDf = Regex.Replace(NameOfPDf, "[^0-9a-zA-Z]+", "_");
                request.AddFileBytes("uploadFile", byteArray, NameOfPDf + ".pdf", "application/pdf");

            }
            else
            {
                // Without a name, the file is named from the current day, abbreviated month, year,
                // 12-hour hour, minute, second and first letter of AM or PM, with no separators,
                // so two sends in the same second share a name.
                request.AddFileBytes("uploadFile", byteArray, "DO" + DateTime.Now.ToString("ddMMMyyyyhhmst") + ".pdf", "application/pdf");
            }

            var response = client.Execute(request);
            return response;
        }
        /// <summary>
        /// Sends a text message as JSON to the message-create endpoint using Basic authentication,
        /// and returns the response unchecked.
        /// </summary>
        public static IRestResponse SendWhatsAppAPI(string Message, string receiverMobileNumber, string UserName, string Password, string WhatsAppGpId)
        {
            // The base URL comes from the WhatsAppApiUrl setting when present; the path is
            // appended directly, so the base must end with a slash.
            var client = new RestClient((System.Configuration.ConfigurationManager.AppSettings["WhatsAppApiUrl"] ?? "https://app.messageautosender.com/") + "api/v1/message/create");
            // A timeout of -1 lifts the client's time limit, so the call waits for the server
            // however long it takes.
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("accept", "application/json");
            // Basic authentication sends base64 of "user:password"; a colon inside the user name
            // would shift where the server splits the two.
            var byteArray = Encoding.UTF8.GetBytes(UserName + ":" + Password);
            var Authorization = Convert.ToBase64String(byteArray);
            request.AddHeader("Authorization", "Basic " + Authorization);
            request.AddHeader("Content-Type", "application/json");

            dynamic MessageObj = new System.Dynamic.ExpandoObject();
            MessageObj.receiverMobileNo = receiverMobileNumber;

            // recipientIds is added only when a group id is given; otherwise the JSON carries just
            // receiverMobileNo and message.
            if (!string.IsNullOrEmpty(WhatsAppGpId))
            {
                List<string> listGp = new List<string>() { WhatsAppGpId };
                MessageObj.recipientIds = listGp;
            }

            List<string> list = new List<string>();
            list.Add(Message);
            MessageObj.message = list;
            // The message is serialised as a one-element array, giving a body such as
            // {"receiverMobileNo":"...","message":["..."]}.
            string body = JsonConvert.SerializeObject(MessageObj);

            request.AddParameter("application/json", body, ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
            return response;
        }




        /// <summary>
        /// Mails the PDF through SMTP with SSL, worded and named for a DO or for an invoice, and
        /// never lets an exception reach the caller.
        /// </summary>
        public static void SendEmailGmail(byte[] byteArray, string ToEmailId, string FromEmailId, string Password, string DoNumber, string Mill, string Firmname, string IsDo = "Yes")
        {
            try
            {
                var msg = new MailMessage();
                SmtpClient SmtpServer = new SmtpClient();
                SmtpServer.Host = System.Configuration.ConfigurationManager.AppSettings["GmailSmtpHost"] ?? "smtp.gmail.com";
                msg.From = new MailAddress(FromEmailId);
                // Several recipients are given as one comma-separated string, and each part
                // becomes one To address.
                List<string> emailList = ToEmailId.Split(',').ToList();
                foreach (string email in emailList)
                {
                    msg.To.Add(new MailAddress(email));
                }
                // Only the exact value "Yes" selects the DO wording and "DO <number>.pdf"; any
                // other value selects the invoice wording with the attachment named after the
                // number.
                if (IsDo == "Yes")
                {
                    msg.Subject = Mill + " DO No.: " + DoNumber;
                    msg.Body = "DO Email" + Environment.NewLine + Mill + " from " + Firmname;
                    msg.Attachments.Add(new Attachment(new MemoryStream(byteArray), "DO " + DoNumber + ".pdf"));
                }
                else
                {
                    msg.Subject = Mill + " Invoice No.: " + DoNumber;
                    msg.Body = "Invoice Email" + Environment.NewLine + Mill + " from " + Firmname;
                    msg.Attachments.Add(new Attachment(new MemoryStream(byteArray), DoNumber + ".pdf"));
                }
                // Host and port come from configuration, defaulting to smtp.gmail.com and 587; a
                // non-numeric port setting makes int.Parse throw, which the catch below takes.
                SmtpServer.Port = int.Parse(System.Configuration.ConfigurationManager.AppSettings["GmailSmtpPort"] ?? "587");
                SmtpServer.Credentials = new NetworkCredential(FromEmailId, Password);
                SmtpServer.EnableSsl = true;
                // The send completes before the method returns, so a failure during delivery
                // reaches the catch below.
                SmtpServer.Send(msg);
            }
            catch (Exception e)
            {
                // Failures are only recorded in ErrorMessage.txt in the current working directory,
                // and each failure replaces the text of the previous one.
                File.WriteAllText("ErrorMessage.txt", e.Message);
            }

        }
    }
}
