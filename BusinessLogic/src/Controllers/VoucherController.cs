/*
 * Serves vouchers over a Web API: it reads one voucher with its lines, footers and adjustments,
 * lists vouchers through a filter the client builds, and saves or deletes them. A save runs in a
 * fixed order. It resolves the series and its group, numbers the voucher from the headers, and on
 * update removes the old rows. It then gives each child row its id, builds the account and stock
 * books through Utility, inserts every row, and writes orders, the audit trail and messages. Last,
 * it answers by reading the voucher back through GetVoucher. Each helper opens its own connection
 * from the request's connection string, and request headers steer much of the behaviour.
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Zen.Barcode;

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// Any origin may call these actions with any header, which lets cross-origin clients send the
    /// Mode, Auth, Number, AuditTrail and messaging headers.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VoucherController : ApiController
    {
        /// <summary>
        /// The response body is built by hand as a JSON string, so the declared Voucher type only
        /// documents its shape.
        /// </summary>
        [ResponseType(typeof(Voucher))]
        public HttpResponseMessage GetVoucher(string id)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var Query = "Select * from Vouchers where Id=@id";
                // FirstOrDefault yields null when no row has this Id, which becomes the 404 below.
                var voucher = dbcon.Query<Voucher>(Query, new { id }).FirstOrDefault();
                if (voucher == null)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                var sOrder = JsonConvert.SerializeObject(voucher);
                // Round-tripping through JSON gives ds as a new instance built only from the
                // voucher's serializable properties, and the child lists are attached to that
                // copy.
                var ds = JsonConvert.DeserializeObject<Voucher>(sOrder);
                // Lines come back ordered by Serial, then GridNumber, which is the same order that
                // SaveVoucher uses to build their ids.
                var Query2 = "Select * from VoucherMetas where VoucherId=@id order by Serial,GridNumber";
                var metas = dbcon.Query<VoucherMeta>(Query2, new { id }).ToList();
                var sOrder2 = JsonConvert.SerializeObject(metas);
                ds.Metas = JsonConvert.DeserializeObject<List<VoucherMeta>>(sOrder2);

                var Query6 = "Select * from VoucherFooters where Voucher_Id=@id order by Serial";
                var footers = dbcon.Query<VoucherFooter>(Query6, new { id }).ToList();
                var sOrder6 = JsonConvert.SerializeObject(footers);
                ds.Footers = JsonConvert.DeserializeObject<List<VoucherFooter>>(sOrder6);

                // A Mode header narrows the adjustments to those flagged for one column; without
                // it every adjustment of the voucher is returned.
                if (Request.Headers.Contains("Mode"))
                {
                    var Mode = Request.Headers.GetValues("Mode").First();
                    // Names become column names, so "Business" becomes "A", "Personal" becomes "B"
                    // and "Mix" becomes "AB", while "A", "B" or "AB" sent directly pass unchanged;
                    // any other result gets a 400.
                    Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                    if (Mode != "A" && Mode != "B" && Mode != "AB")
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest);
                    }

                    // Only one of the three checked values reaches this point, and it is used as
                    // the column compared to 1.
                    var Query3 = "Select * from Adjustments where " + Mode + "=1 and Voucher_Id=@id order by Serial";
                    var adjustments = dbcon.Query<Adjustment>(Query3, new { id }).ToList();
                    var sOrder3 = JsonConvert.SerializeObject(adjustments);
                    ds.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(sOrder3);
                }
                else
                {
                    var Query3 = "Select * from Adjustments where Voucher_Id=@id order by Serial";
                    var adjustments = dbcon.Query<Adjustment>(Query3, new { id }).ToList();
                    var sOrder3 = JsonConvert.SerializeObject(adjustments);
                    ds.Adjustments = JsonConvert.DeserializeObject<List<Adjustment>>(sOrder3);
                }
                // The JSON is indented with nulls left out, and it is written as StringContent so
                // the formatter does not reshape it.
                var sOrder1 = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented,
                     new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(sOrder1, System.Text.Encoding.UTF8, "application/json");
                return resp;
            }
        }

        // GET: api/Voucher?select=&where=&orderby=
        public HttpResponseMessage GetVouchers(string select = "Vouchers.*", string where = "Vouchers.Status=1", string orderby = "Vouchers.VoucherDate,Vouchers.Number")
        {
            // The where clause accepts OData-style operators that are mapped to SQL, and they must
            // be surrounded by spaces; for example "Status eq 1" becomes "Status = 1", and double
            // quotes become single quotes.
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                // The menu's clauses name the voucher's own columns bare and its series, group and party by the
                // client's navigation names; every row carries the names the lists display.
                Func<string, string> joined = clause => clause.Replace("VoucherSeriesNav.VoucherGroupNav.", "VoucherGroups.").
                        Replace("VoucherSeriesNav.", "VoucherSeries.").Replace("LedgerIndexNav.LedgerNav.", "Ledgers.");
                // Bare column names get a "Vouchers." prefix, so "Number, VoucherDate" becomes
                // "Vouchers.Number,Vouchers.VoucherDate", while qualified items such as
                // "Vouchers.*" contain a dot and stay as given; the series, group and party names
                // are then appended. orderby gets neither rewrite.
                select = System.Text.RegularExpressions.Regex.Replace(joined(select), @"(?<=^|,)\s*(\w+)\s*(?=,|$)", "Vouchers.$1")
                        + ",VoucherSeries.Name as VoucherSeriesName,VoucherGroups.Name as VoucherGroupsName,Ledgers.Name as BillToName";
                where = joined(where);
                // Any of the three clauses that Utility.IsFilter rejects against the four prefixes
                // and model types ends the request with 400 before any query runs.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "Vouchers.,VoucherSeries.,VoucherGroups.,Ledgers.", typeof(Voucher), typeof(VoucherSeries), typeof(VoucherGroup), typeof(Ledger)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // The LEFT JOINs keep vouchers that lack a series, group or party, whose appended
                // names come back null; rows are dynamic, so their shape follows the select list.
                var vouchers = dbcon.Query("Select " + select + " from ((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id where " + where + " order by " + orderby).ToList();
                return Request.CreateResponse(HttpStatusCode.OK, vouchers);
            }
        }

        // POST: api/Voucher
        public HttpResponseMessage PostVoucher(Voucher voucher)
        {
            // A post always creates a new voucher, with its number and Id assigned during the
            // save.
            return SaveVoucher(voucher, true);
        }

        // PATCH: api/Voucher/5
        public HttpResponseMessage PatchVoucher(string id, Voucher voucher)
        {
            // The id from the route overrides any Id in the body.
            voucher.Id = id;
            return SaveVoucher(voucher, false);
        }

        // DELETE: api/Voucher/5
        public HttpResponseMessage DeleteVoucher(string id)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // VoucherExists opens its own connection rather than using dbcon.
                if (!VoucherExists(id))
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound, new { Message = "Voucher not found." });
                }
                // The audit runs before removal so that its "before" snapshot can still read the
                // row; passing no voucher leaves its "after" empty.
                WriteAuditTrail(dbcon, id, "Delete", null);
                RemoveVoucher(dbcon, id);
                return Request.CreateResponse(HttpStatusCode.OK, id);
            }
        }

        /// <summary>
        /// Creates or replaces a voucher with every row that depends on it. Any exception turns
        /// into a 400 that carries the inner exception's message, or the outer one when there is
        /// none.
        /// </summary>
        private HttpResponseMessage SaveVoucher(Voucher voucher, bool isNew)
        {
            try
            {
                using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    // The series must exist, because numbering and the adjustment flags are read
                    // from it.
                    voucher.VoucherSeriesNav = dbcon.Query<VoucherSeries>("Select * from VoucherSeries where Id = @Id", new { Id = voucher.VoucherSeriesId }).FirstOrDefault();
                    if (voucher.VoucherSeriesNav == null)
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest, new { Message = "Voucher Series not found." });
                    }
                    voucher.VoucherSeriesNav.VoucherGroupNav = dbcon.Query<VoucherGroup>("Select * from VoucherGroups where Id = @Id", new { Id = voucher.VoucherSeriesNav.VoucherGroupId }).FirstOrDefault();
                    // An update needs an existing voucher; a new one is numbered below.
                    if (!isNew && !VoucherExists(voucher.Id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound, new { Message = "Voucher not found." });
                    }

                    // The Auth header holds base64 of "user:password", so "u:p" yields the user
                    // "u" and the password "p"; without the header, ":" gives two empty strings.
                    string auth = Request.Headers.Contains("Auth") ? Encoding.UTF8.GetString(Convert.FromBase64String(Request.Headers.GetValues("Auth").First())) : ":";
                    // A Number header on an update makes SetDefaultValues renumber the voucher
                    // with that value.
                    string number = Request.Headers.Contains("Number") ? Request.Headers.GetValues("Number").First() : "";
                    // New vouchers and renumbered updates go through SetDefaultValues. Other
                    // updates keep their number and only repair Dated, so a Dated of 0 has one
                    // digit and is copied from VoucherDate.
                    if (isNew || !string.IsNullOrEmpty(number))
                    {
                        SetDefaultValues(voucher, number, auth.Split(':')[0], auth.Split(':')[1]);
                    }
                    else if (voucher.Dated.ToString().Length != 8)
                    {
                        voucher.Dated = voucher.VoucherDate;
                    }
                    if (isNew)
                    {
                        // NumId counts per branch, and the Id joins the branch to it: with
                        // Branch_Id "BR" and a current maximum of 41, NumId is 42 and Id is
                        // "BR42". SetDefaultValues runs first, so it may already have filled
                        // Branch_Id.
                        voucher.NumId = dbcon.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Vouchers where Branch_Id = @Branch_Id", new { voucher.Branch_Id }) + 1;
                        voucher.Id = voucher.Branch_Id + voucher.NumId.ToString();
                        // Entry date and time are stored as integers in the form yyyyMMdd and
                        // HHmmss, so 14:05:09 becomes 140509.
                        voucher.EntryDate = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
                        voucher.EntryTime = Convert.ToInt32(DateTime.Now.ToString("HHmmss"));
                    }
                    else
                    {
                        // The old row is audited before RemoveVoucher deletes it and every
                        // dependent row, and everything is then reinserted under the same Id.
                        WriteAuditTrail(dbcon, voucher.Id, "Update", voucher);
                        RemoveVoucher(dbcon, voucher.Id);
                    }

                    // Line serials are forced to rise: a serial below the running counter is
                    // raised to it, so 0, 0, 5, 3 become 1, 2, 5, 6. The id adds the grid number
                    // only when it is nonzero, as in "BR42|1|2".
                    int serial = 1;
                    foreach (var meta in voucher.Metas)
                    {
                        meta.VoucherId = voucher.Id;
                        if (meta.Serial < serial) meta.Serial = serial;
                        serial = meta.Serial + 1;
                        meta.Id = voucher.Id + "|" + meta.Serial.ToString() + (meta.GridNumber == 0 ? "" : "|" + meta.GridNumber.ToString());
                        if (meta.Dated == 0) meta.Dated = voucher.Dated;
                    }
                    // Footers only fill a zero serial from the counter, and nonzero serials are
                    // kept as given: 0, 0 become 1, 2, and 3, 0 become 3, 4.
                    serial = 1;
                    foreach (var footer in voucher.Footers)
                    {
                        footer.Voucher_Id = voucher.Id;
                        if (footer.Serial == 0) footer.Serial = serial;
                        serial = footer.Serial + 1;
                        footer.Id = voucher.Id + "|" + footer.Serial.ToString();
                    }
                    serial = 1;
                    // Adjustments number themselves like footers. They inherit the voucher's date
                    // when theirs is 0, and they take the series flags that the Mode filter in
                    // GetVoucher matches.
                    foreach (var adjustment in voucher.Adjustments)
                    {
                        adjustment.Voucher_Id = voucher.Id;
                        if (adjustment.Serial == 0) adjustment.Serial = serial;
                        serial = adjustment.Serial + 1;
                        adjustment.Id = voucher.Id + "|" + adjustment.Serial.ToString();
                        if (adjustment.Dated == 0) adjustment.Dated = voucher.Dated;
                        adjustment.A = voucher.VoucherSeriesNav.A;
                        adjustment.B = voucher.VoucherSeriesNav.B;
                        adjustment.AB = voucher.VoucherSeriesNav.AB;
                    }
                    voucher.Accounts = Utility.WriteAccountBook(dbcon, voucher);
                    // The first positive account amount names the debit ledger and the first
                    // negative one names the credit ledger; when no such line exists the id is
                    // null.
                    voucher.DebitLedgerId = voucher.Accounts.FirstOrDefault(o => o.Amount > 0)?.Ledger_Id;
                    voucher.CreditLedgerId = voucher.Accounts.FirstOrDefault(o => o.Amount < 0)?.Ledger_Id;
                    voucher.Stocks = Utility.WriteStockBook(voucher);

                    // The voucher row is inserted first, then its lines, footers, adjustments and
                    // book rows.
                    Utility.Insert(dbcon, "Vouchers", voucher);
                    voucher.Metas.ForEach(o => Utility.Insert(dbcon, "VoucherMetas", o));
                    voucher.Footers.ForEach(o => Utility.Insert(dbcon, "VoucherFooters", o));
                    voucher.Adjustments.ForEach(o => Utility.Insert(dbcon, "Adjustments", o));
                    foreach (var A in voucher.Accounts)
                    {
                        dbcon.Execute($"Insert into AccountsBooks(A,AB,Amount,B,Dated,Id,Ledger_Id,Narration,OppositeLedger_Id,ReferenceNumber,Serial,VoucherId) values (@A,@AB,@Amount,@B,@Dated,@Id,@Ledger_Id,@Narration,@OppositeLedger_Id,@ReferenceNumber,@Serial,@VoucherId)", A);
                    }
                    foreach (var s in voucher.Stocks)
                    {
                        dbcon.Execute($"Insert into StocksBooks(A,AB,Amount,B,BatchNo,GodownId,Id,ItemId,Quantity,Remark1,Remark2,Remark3,Remark4,Remark5,Serial,VoucherId,Weight) values (@A,@AB,@Amount,@B,@BatchNo,@GodownId,@Id,@ItemId,@Quantity,@Remark1,@Remark2,@Remark3,@Remark4,@Remark5,@Serial,@VoucherId,@Weight)", s);
                    }
                    Utility.WriteOrder(dbcon, voucher, true);
                    if (isNew)
                    {
                        WriteAuditTrail(dbcon, voucher.Id, "Insert", voucher);
                    }
                    // Messages go out after every row is written, so a failure while sending
                    // reaches the catch and answers 400 with the voucher already stored.
                    SendMessages(dbcon, voucher);
                }
                // The read-back runs after the save's connection has closed and returns the same
                // JSON as a GET.
                return GetVoucher(voucher.Id);
            }
            catch (Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, new { Message = (ex.InnerException ?? ex).Message });
            }
        }

        /// <summary>Sends the saved voucher by SMS, WhatsApp and mail as the save's headers ask, through the branch's accounts.</summary>
        private void SendMessages(IDbConnection dbcon, Voucher voucher)
        {
            // A missing header reads as "", so every "Yes" check below simply fails.
            Func<string, string> header = name => Request.Headers.Contains(name) ? Request.Headers.GetValues(name).First() : "";
            // The branch supplies the SMS, WhatsApp and mail accounts used below.
            var branch = dbcon.Query<Branch>("Select * from Branches where Id = @Id", new { Id = voucher.Branch_Id }).FirstOrDefault();
            if (header("SMS") == "Yes")
            {
                Utility.SendSms(header("Content"), header("ReceiverMobileNumber"), branch.SmsURL);
            }
            if (header("WhatsAppMSG") == "Yes")
            {
                Utility.SendWhatsAppAPI(header("Content"), header("ReceiverMobileNumber"), branch.WhatsAppUserName, branch.WhatsAppPassword, header("ReceiverWhatsappGpId"));
            }
            if (header("WhatsAppMSG2") == "Yes")
            {
                // A second WhatsApp message takes its own Content2, number and group headers.
                Utility.SendWhatsAppAPI(header("Content2"), header("ReceiverMobileNumber2"), branch.WhatsAppUserName, branch.WhatsAppPassword, header("ReceiverWhatsappGpId2"));
            }
            // The PDF is only rendered when a WhatsApp PDF or a mail is requested.
            if (header("WhatsAppPDF") != "Yes" && header("Mail") != "Yes")
            {
                return;
            }
            // Calls the static method of PrintInvoice whose name is the series' PrintFormat,
            // passing the voucher id, the request and the Copy header, and uses its result as the
            // PDF bytes.
            byte[] pdf = Dynamitey.Dynamic.InvokeMember(Dynamitey.InvokeContext.CreateStatic(typeof(PrintInvoice)), voucher.VoucherSeriesNav.PrintFormat, new object[] { voucher.Id, Request, header("Copy") });
            if (header("WhatsAppPDF") == "Yes")
            {
                Utility.SendWhatsApp(pdf, header("ReceiverMobileNumber"), branch.WhatsAppURL, branch.WhatsAppUserName, branch.WhatsAppPassword, voucher.FormatedNumber);
            }
            if (header("Mail") == "Yes")
            {
                // The mail goes to the voucher's party ledger, and it is sent from the branch's
                // address.
                var party = dbcon.Query<Ledger>("Select * from Ledgers where Id = @Id", new { Id = voucher.Ledger_Id }).FirstOrDefault();
                Utility.SendEmailGmail(pdf, party.EmailId, branch.email, branch.SmtpPassword, voucher.FormatedNumber, party.Name, branch.Name, header("IsDO"));
            }
        }

        /// <summary>Removes a voucher with its lines, adjustments, orders and books.</summary>
        private static void RemoveVoucher(IDbConnection dbcon, string id)
        {
            // Dependent rows are deleted before the voucher row itself.
            dbcon.Execute("Delete from AccountsBooks where VoucherId = @id", new { id });
            dbcon.Execute("Delete from StocksBooks where VoucherId = @id", new { id });
            dbcon.Execute("Delete from Adjustments where Voucher_Id = @id", new { id });
            dbcon.Execute("Delete from Orders where VoucherId = @id", new { id });
            dbcon.Execute("Delete from VoucherFooters where Voucher_Id = @id", new { id });
            dbcon.Execute("Delete from VoucherMetas where VoucherId = @id", new { id });
            dbcon.Execute("Delete from Vouchers where Id = @id", new { id });
        }

        /// <summary>Keeps the voucher before and after a change when the AuditTrail header asks for it.</summary>
        private void WriteAuditTrail(IDbConnection dbcon, string id, string action, Voucher voucher)
        {
            // The audit is written only when the AuditTrail header is exactly "1".
            if (!Request.Headers.Contains("AuditTrail") || Request.Headers.GetValues("AuditTrail").First() != "1")
            {
                return;
            }
            // "Before" is read from the table, so it must run before the row is removed; an insert
            // has no before.
            string before = action == "Insert" ? null : JsonConvert.SerializeObject(dbcon.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault());
            // Reference loops in the voucher's object graph are skipped instead of throwing, and
            // null values are left out.
            string after = voucher == null ? null : JsonConvert.SerializeObject(voucher, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, NullValueHandling = NullValueHandling.Ignore });
            dbcon.Execute("Insert into AuditTrails(ID,Date,VoucherId,Action,Time,VoucherJson1,VoucherJson2,UserId) values (@ID,@Date,@VoucherId,@Action,@Time,@VoucherJson1,@VoucherJson2,@UserId)", new
            {
                ID = dbcon.ExecuteScalar<int>("Select isnull(max(ID),0) from AuditTrails") + 1,
                Date = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd")),
                VoucherId = id,
                Action = action,
                Time = Convert.ToInt32(DateTime.Now.ToString("HHmmss")),
                VoucherJson1 = before,
                VoucherJson2 = after,
                UserId = Utility.GetAuth(Request, dbcon)
            });
        }

        /// <summary>
        /// Answers whether any voucher row has this Id, on a connection of its own.
        /// </summary>
        private bool VoucherExists(string id)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var Query = "select count(*) from Vouchers where Id = @id";
                var customers = dbcon.ExecuteScalar<int>(Query, new { id });
                return customers > 0;
            }

        }

        /// <summary>
        /// Fills the creator, the branch, the number, the formatted number and Dated. Without a
        /// Number header the number is the series' maximum plus one, within the scope that its
        /// style sets.
        /// </summary>
        private void SetDefaultValues(Voucher voucher, string Number, string Username, string Password)
        {
            using (IDbConnection dbcon = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                if (string.IsNullOrWhiteSpace(voucher.EnteredBy))
                {
                    // The credentials are lowercased before they are matched, and when no user
                    // matches EnteredBy stays null.
                    voucher.EnteredBy = dbcon.ExecuteScalar<string>("Select top 1 Id from UserInfoes where Name = @Name and Password = @Password", new { Name = Username.ToLower(), Password = Password.ToLower() });
                }
                if (string.IsNullOrWhiteSpace(voucher.Branch_Id))
                {
                    // The branch falls back to the one that owns the series.
                    voucher.Branch_Id = dbcon.ExecuteScalar<string>("Select top 1 Branch_Id from VoucherSeries where Id = @SeriesId", new { SeriesId = voucher.VoucherSeriesId });
                }

                int maxnumber = 0;

                if (string.IsNullOrEmpty(Number))
                {
                    // Purchase vouchers count per series and voucher date, whatever the style, and
                    // show the supplier's reference number as their formatted number.
                    if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
                    {
                        maxnumber = dbcon.ExecuteScalar<int>("Select  isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId and VoucherDate = " + voucher.VoucherDate, new { SeriesId = voucher.VoucherSeriesId });
                        voucher.Number = maxnumber + 1;
                        voucher.FormatedNumber = voucher.ReferenceNumber;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Continuous)
                    {
                        maxnumber = dbcon.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId", new { SeriesId = voucher.VoucherSeriesId });
                        voucher.Number = maxnumber + 1;
                        // The formatted number is the prefix, the number padded with zeros to
                        // MinimumWidth, then the postfix: with "INV/", width 4 and number 7 it is
                        // "INV/0007".
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Monthly)
                    {
                        // VoucherDate holds eight digits in the form YYYYMMDD. .NET Substring(4,2)
                        // and SQL Substring(,5,2) both take the fifth and sixth digits, the month,
                        // so numbering restarts each month.
                        maxnumber = dbcon.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId and Substring(convert(varchar(10), VoucherDate),5,2) = @Month and Substring(convert(varchar(10), VoucherDate),1,4) = @Year", new { SeriesId = voucher.VoucherSeriesId, Month = voucher.VoucherDate.ToString().Substring(4, 2), Year = voucher.VoucherDate.ToString().Substring(0, 4) });
                        voucher.Number = maxnumber + 1;
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Daily)
                    {
                        // Daily numbering restarts for each voucher date.
                        maxnumber = dbcon.ExecuteScalar<int>("Select isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = @SeriesId and VoucherDate = " + voucher.VoucherDate, new { SeriesId = voucher.VoucherSeriesId });
                        voucher.Number = maxnumber + 1;
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Manual)
                    {
                        // Manual series keep the number that the client sent and only format it.
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                }
                else
                {
                    // A Number header is parsed with int.Parse, so a value that is not a number
                    // throws and SaveVoucher answers 400.
                    if (voucher.VoucherSeriesNav.VoucherGroupNav.Name == "Purchase")
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.ReferenceNumber;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Continuous)
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Monthly)
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Daily)
                    {
                        voucher.Number = int.Parse(Number);
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                    else if (voucher.VoucherSeriesNav.Style == (int)NumberingStyle.Manual)
                    {
                        // Manual series ignore the header and format the number they already
                        // carry.
                        voucher.FormatedNumber = voucher.VoucherSeriesNav.Prefix + voucher.Number.ToString().PadLeft(voucher.VoucherSeriesNav.MinimumWidth, '0') + voucher.VoucherSeriesNav.Postfix;
                    }
                }

                // Any Dated that does not have eight digits, such as 0, takes the voucher date.
                if (voucher.Dated.ToString().Length != 8)
                {
                    voucher.Dated = voucher.VoucherDate;
                }


            }
        }
    }
}
