/*
 * Exposes the Businesses table over HTTP as a filtered list, a single business with its branches
 * attached, an update, an insert and a delete. Each action opens its own SqlConnection from the
 * connection string Utility derives from the current request, runs Dapper commands on it and
 * disposes it when the action returns. PostBusiness reuses GetBusiness to return the stored row.
 * PutBusiness and DeleteBusiness rely on BusinessExists to decide when to answer 404. Results are
 * serialized with Json.NET and sent as UTF-8 application/json StringContent instead of going
 * through the content negotiation formatters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using BusinessLogic.Models;
using System.Data;
using Dapper;
using System.Data.SqlClient;
using BusinessLogic;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Newtonsoft.Json;
using System.Text;

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// Allows cross-origin calls from any origin, with any header and any method, for every action
    /// in this controller.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class BusinessController : ApiController
    {
        /// <summary>
        /// Returns the businesses matching a query-string where clause, sorted by orderby; by
        /// default these are active rows (Status=1) sorted by Name.
        /// </summary>
        public HttpResponseMessage GetBusinesses(
           string select = "Id,Name,Startdate,EndDate,FreezingUpto",
        string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            // The where text is rewritten from word operators to SQL before use, e.g. Status eq 1
            // and Name ne "A" becomes Status = 1 and Name != 'A'; an operator is replaced only
            // when it has a single space on each side, and "and"/"or" pass through unchanged
            // because SQL accepts them as they are.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {

                where = where.Replace("\"", "'")
                    .Replace(" eq ", " = ")
                    .Replace(" ne ", " != ")
                    .Replace(" gt ", " > ")
                    .Replace(" ge ", " >= ")
                    .Replace(" lt ", " < ")
                    .Replace(" le ", " <= ")
                    .Replace(" not ", " NOT ")
                    .Replace(" add ", " + ")
                    .Replace(" sub ", " - ")
                    .Replace(" mul ", " * ")
                    .Replace(" div ", " / ")
                    .Replace(" mod ", " % ");
                // Utility.IsFilter receives the rewritten where text, the orderby text and the
                // Business type; a false result ends the request with 400 before any query runs.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(Business)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // The filter and the order are concatenated into the statement, so they reach SQL
                // exactly as they stand after the rewrite; all columns are read and the whole
                // result is materialized.
                var business = (db.Query<Business>("Select * from Businesses where " + where + " order by " + orderby).ToList());

                // Serializing explicitly gives the client Json.NET's output under a UTF-8 JSON
                // content type.
                var data = JsonConvert.SerializeObject(business);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(data, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // GET: api/Business/5
        [ResponseType(typeof(Business))]
        public HttpResponseMessage GetBusiness(int id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Looks up the business by its numeric id; FirstOrDefault yields null when no row
                // exists.
                var business = (db.Query<Business>("Select * from Businesses where Id = " + id.ToString()).FirstOrDefault());

                // Round-trips the business through JSON so the branches can be attached to a
                // separate Business instance.
                var json = JsonConvert.SerializeObject(business);
                Business aa = JsonConvert.DeserializeObject<Business>(json);
                // Branches are selected by BusinessId, with the id compared as a quoted string
                // literal.
                var data = (db.Query<Branch>("Select * from Branches where BusinessId = '" + id.ToString() + "'").ToList());
                var json1 = JsonConvert.SerializeObject(data);
                // The branch list is also copied through JSON before it is assigned, so the
                // response nests every branch of the business under Branches.
                aa.Branches = JsonConvert.DeserializeObject<List<Branch>>(json1);
                var json2 = JsonConvert.SerializeObject(aa);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json2, Encoding.UTF8, "application/json");

                return result;
            }
        }

        // PUT: api/Business/5
        [ResponseType(typeof(void))]
        public HttpResponseMessage PutBusiness(int id, Business businessUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id in the route must equal the Id in the body; otherwise the action returns
                // 400 without touching the database.
                if (id != businessUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                try
                {
                    // Updates sixteen columns, binding them by name from businessUI as Dapper
                    // parameters; the row is selected by the route id.
                    db.Execute("Update Businesses set CIN=@CIN,EndDate=@EndDate,FreezingUpto=@FreezingUpto,IEC=@IEC,LegalName=@LegalName,LicenceNumber=@LicenceNumber,MSME=@MSME,Name=@Name,Other1=@Other1,Other2=@Other2,Other3=@Other3,PAN=@PAN,StartDate=@StartDate,StartUp=@StartUp,Status=@Status,TAN=@TAN where Id = " + id.ToString(), businessUI);
                }
                catch (Exception)
                {
                    // On a database error, BusinessExists decides the outcome: a missing row
                    // becomes 404, and any other failure is rethrown with its original stack.
                    if (!BusinessExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }


                // Only the Id and Name are echoed back to the caller.
                var user = new
                {
                    Id = businessUI.Id,
                    Name = businessUI.Name
                };

                var json = JsonConvert.SerializeObject(user);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // POST: api/Business
        [ResponseType(typeof(Business))]
        public HttpResponseMessage PostBusiness(Business business)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The insert and SCOPE_IDENTITY run in one batch, so the identity generated by
                // this insert is the value assigned to business.Id.
                business.Id = db.ExecuteScalar<int>("Insert into Businesses(CIN,EndDate,FreezingUpto,IEC,LegalName,LicenceNumber,MSME,Name,Other1,Other2,Other3,PAN,StartDate,StartUp,Status,TAN) values (@CIN,@EndDate,@FreezingUpto,@IEC,@LegalName,@LicenceNumber,@MSME,@Name,@Other1,@Other2,@Other3,@PAN,@StartDate,@StartUp,@Status,@TAN); Select cast(SCOPE_IDENTITY() as int)", business);
                // Delegates to GetBusiness, which opens its own connection while this one is still
                // open, so the POST response has the same shape as a GET.
                return GetBusiness(business.Id);
            }
        }

        // DELETE: api/Business/5
        public HttpResponseMessage DeleteBusiness(int id)
        {
            // Existence is checked first on a separate connection, so an unknown id gives 404
            // rather than a delete that affects no rows.
            if (!BusinessExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from Businesses where Id = @id", new { id });
            }
            // The deleted id is returned in the 200 body.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// Counts the rows with the given id on its own connection and returns true when there is
        /// at least one.
        /// </summary>
        private bool BusinessExists(int id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                return db.ExecuteScalar<int>("Select  count(*)  from Businesses where Id = " + id.ToString()) > 0;
            }
        }
    }
}
