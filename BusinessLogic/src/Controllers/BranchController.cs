/*
 * CRUD endpoints for the Branches table, each opening its own SQL connection from the request
 * through Utility.GetDbConnectionString. Listing takes where and orderby text that is rewritten
 * and checked by Utility.IsFilter before being spliced into the query, and single reads join
 * States for the state name. Update and insert bind every column from a Branch object by property
 * name. On a database error they call BranchExists to choose between a 404 or 409 reply and
 * rethrowing. Delete checks existence first.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Drawing.Imaging;
using System.Web;

namespace BusinessLogic.Controllers
{
    [EnableCorsAttribute("*", "*", "*")]
    public partial class BranchController : ApiController
    {
        // GET: api/Branch
        public HttpResponseMessage GetBranches(string select = "Id,Name,WhatsAppURL,WhatsAppUserName,WhatsAppPassword", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

                // By now double quotes in the where text are single quotes and spaced operator
                // words are rewritten, so "Status eq 1" becomes "Status = 1". A word without a
                // space on both sides, as in "Status eq1", is left as is. If IsFilter rejects the
                // where or orderby text, the reply is 400 and no query runs.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(Branch)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // where and orderby are concatenated into the SQL as written; with the defaults
                // this reads Select * from Branches where Status=1 order by Name.
                List<Branch> BranchList = Enumerable.ToList(db.Query<Branch>("Select * from Branches where " + where + " order by " + orderby));
                var BranchjsonData = Newtonsoft.Json.JsonConvert.SerializeObject(BranchList, new Newtonsoft.Json.JsonSerializerSettings()
                {
                    ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
                });
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(BranchjsonData, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // GET: api/Branch/5
        [ResponseType(typeof(Branch))]
        public HttpResponseMessage GetBranch(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {



                // The LEFT JOIN keeps a branch whose State has no States row, with StatesName
                // null. An unknown id yields null, which is still sent as the JSON text null with
                // status 200.
                dynamic output = Enumerable.FirstOrDefault(db.Query<dynamic>("SELECT Branches.*, States.Name as StatesName FROM Branches LEFT JOIN States ON Branches.State = States.Id where Branches.Id = @id", new { id }));

                
                var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(output);

                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // PUT: api/Branch/5
        [ResponseType(typeof(void))]
        public HttpResponseMessage PutBranch(string id, Branch branchUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the body's Id, because the update uses the body's Id in
                // its WHERE; a mismatch gives 400 before any database work.
                if (id != branchUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                try
                {
                    // Dapper fills each @name from the matching property of branchUI, and Id is
                    // only used to find the row. An Id with no row updates nothing and raises no
                    // error, so that case still ends in the 200 reply below.
                    db.Execute(@"Update Branches set Address1=@Address1, 
Address2=@Address2,
Bank1AccountNumber=@Bank1AccountNumber,
Bank1Branch=@Bank1Branch,
Bank1IFSC=@Bank1IFSC,
Bank1Name=@Bank1Name,
Bank2AccountNumber=@Bank2AccountNumber,
Bank2Branch=@Bank2Branch,
Bank2IFSC=@Bank2IFSC,
Bank2Name=@Bank2Name,
Bank3AccountNumber=@Bank3AccountNumber,
Bank3Branch=@Bank3Branch,
Bank3IFSC=@Bank3IFSC,
Bank3Name=@Bank3Name,
BusinessId=@BusinessId,
City=@City,
ContactNumber=@ContactNumber,
ContactPerson=@ContactPerson,
EInvoicePassword=@EInvoicePassword,
EInvoiceToken=@EInvoiceToken,
EInvoiceUserName=@EInvoiceUserName,
EWayBillPassword=@EWayBillPassword,
EWayBillToken=@EWayBillToken,
EWayBillUserName=@EWayBillUserName,
GstApiLoginDetails=@GstApiLoginDetails,
GstApiSettingDetails=@GstApiSettingDetails,
GstNumber=@GstNumber,
GstUserName=@GstUserName,
LUTNumber=@LUTNumber,
Name=@Name,
Other1=@Other1,
Other2=@Other2,
Other3=@Other3,
PinCode=@PinCode,
SmsAuthKey=@SmsAuthKey,
SmsContentType=@SmsContentType,
SmsPassword=@SmsPassword,
SmsRouteId=@SmsRouteId,
SmsSenderId=@SmsSenderId,
SmsURL=@SmsURL,
SmsUserName=@SmsUserName,
SmtpEnableSSL=@SmtpEnableSSL,
SmtpHost=@SmtpHost,
SmtpPassword=@SmtpPassword,
SmtpPort=@SmtpPort,
SmtpUserName=@SmtpUserName,
State=@State,
Status=@Status,
WhatsAppPassword=@WhatsAppPassword,
WhatsAppURL=@WhatsAppURL,
WhatsAppUserName=@WhatsAppUserName,
email=@email where Id = @Id", branchUI);
                }


                catch (Exception dbex)
                {
                    // Only a thrown database error reaches here. The existence check, on a
                    // connection of its own, turns a missing row into 404, and anything else is
                    // rethrown unchanged with its stack.
                    if (BranchExists(id) == false)
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }

                // The reply echoes just Id and Name, not the saved row.
                var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(new { Id = branchUI.Id, Name = branchUI.Name });
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // POST: api/Branch
        [ResponseType(typeof(Branch))]
        public HttpResponseMessage PostBranch(Branch branch)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The one-item list only feeds FirstOrDefault below, so the parameter object
                // Dapper binds is branch itself.
                List<Branch> BranchList = new List<Branch>();
                BranchList.Add(branch);

                // Id is among the inserted columns, so the caller supplies it; nothing here
                // generates one.
                string query = @"INSERT INTO [Branches] (Address1, Address2,Bank1AccountNumber, Bank1Branch, Bank1IFSC,Bank1Name,Bank2AccountNumber,Bank2Branch,Bank2IFSC,Bank2Name,Bank3AccountNumber,Bank3Branch,Bank3IFSC,Bank3Name,BusinessId,City,ContactNumber,ContactPerson,EInvoicePassword,EInvoiceToken,EInvoiceUserName,EWayBillPassword,EWayBillToken,EWayBillUserName,GstApiLoginDetails,GstApiSettingDetails,GstNumber,GstUserName,Id,LUTNumber,Name,Other1,Other2,Other3,PinCode,SmsAuthKey,SmsContentType,SmsPassword,SmsRouteId,SmsSenderId,SmsURL,SmsUserName,SmtpEnableSSL,SmtpHost,SmtpPassword,SmtpPort,SmtpUserName,State,Status,WhatsAppPassword,WhatsAppURL,WhatsAppUserName,email) values(@Address1,@Address2,@Bank1AccountNumber, @Bank1Branch, @Bank1IFSC,@Bank1Name,@Bank2AccountNumber,@Bank2Branch,@Bank2IFSC,@Bank2Name,@Bank3AccountNumber,@Bank3Branch,@Bank3IFSC,@Bank3Name,@BusinessId,@City,@ContactNumber,@ContactPerson,@EInvoicePassword,@EInvoiceToken,@EInvoiceUserName,@EWayBillPassword,@EWayBillToken,@EWayBillUserName,@GstApiLoginDetails,@GstApiSettingDetails,@GstNumber,@GstUserName,@Id,@LUTNumber,@Name,@Other1,@Other2,@Other3,@PinCode,@SmsAuthKey,@SmsContentType,@SmsPassword,@SmsRouteId,@SmsSenderId,@SmsURL,@SmsUserName,@SmtpEnableSSL,@SmtpHost,@SmtpPassword,@SmtpPort,@SmtpUserName,@State,@Status,@WhatsAppPassword,@WhatsAppURL,@WhatsAppUserName,@email)";

                try
                {
                    db.Execute(query, Enumerable.FirstOrDefault(BranchList));
                }
                catch (Exception dbex)
                {
                    // After a failed insert, an existing row with the same Id is reported as 409
                    // Conflict; other failures are rethrown.
                    if (BranchExists(branch.Id))
                    {
                        return Request.CreateResponse(HttpStatusCode.Conflict);
                    }
                    else
                    {
                        throw;
                    }
                }

                var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(new { Id = branch.Id, Name = branch.Name });
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // DELETE: api/Branch/5
        public HttpResponseMessage DeleteBranch(string id)
        {
            // Existence is checked first so a missing id gives 404 rather than a silent zero-row
            // delete.
            if (!BranchExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from Branches where Id = @id", new { id });
            }
            // The deleted id is returned as the body.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// Counts rows with the given Id on a fresh connection, so it can be called from inside
        /// another action's open using block or catch; any count above zero means the row exists.
        /// </summary>
        private bool BranchExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                return (db.ExecuteScalar<int>("Select count(*) from Branches where Id = @id", new { id }) > 0);
            }
        }

    }
}
