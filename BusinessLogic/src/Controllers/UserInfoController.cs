/*
 * Serves create, read, update and delete actions over the Userinfoes table through Dapper, with
 * each action opening its own connection. The list action turns spaced OData-style operators in
 * the where text into SQL and runs the query only after Utility.IsFilter accepts it. Paging
 * happens in memory. GetUserInfo either looks a user up by id or, when the IsAuth header is
 * anything but "N", matches a base64 "name:password" Auth header against every row. PostUserInfo
 * inserts a row and then replies through GetUserInfo.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using BusinessLogic.Models;
using System.Web.Http.Description;
using Dapper;
using System.Text;
using Newtonsoft.Json;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UserInfoController : ApiController
    {
        // GET: api/UserInfo
        public HttpResponseMessage GetUserInfos(string select = "*", string where = "Status=1", string orderby = "Numid", int take = 0, int skip = 0)
        {
            // Each operator is replaced only with a space on both sides, so "Status eq 1" becomes
            // "Status = 1" while "Status eq1" is left as is. Double quotes become single quotes so
            // string literals reach SQL in its own quoting.
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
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
                // where and orderby are pasted into the SQL text, and the query runs only when
                // Utility.IsFilter accepts both against the UserInfo type; otherwise a bare 400 is
                // returned.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(UserInfo)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Every matching row is loaded first, and paging is applied afterwards in memory.
                List<UserInfo> masters = con.Query<UserInfo>("Select * from Userinfoes where " + where + " order by " + orderby).ToList();
                // A take of 0 or less returns all rows and ignores skip. For example, skip=20 and
                // take=10 returns the 21st through 30th rows of the ordered result.
                if (take > 0)
                {
                    masters = masters.Skip(skip).Take(take).ToList();
                }
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(masters);
                var httpResponseMessage = Request.CreateResponse(HttpStatusCode.OK);
                httpResponseMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return httpResponseMessage;
            }
        }
        [ResponseType(typeof(UserInfo))]
        public HttpResponseMessage GetUserInfo(string id)
        {
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A missing IsAuth header counts as "N". Any other value, including an empty one,
                // takes the credential path.
                string IsAuth = !Request.Headers.Contains("IsAuth") ? "N" : Request.Headers.GetValues("IsAuth").FirstOrDefault();
                // All users are read, and the lookups below filter them in memory.
                List<UserInfo> userInfos = con.Query<UserInfo>("Select * from Userinfoes").ToList();
                UserInfo u = new UserInfo();
                if (IsAuth == "N")
                {
                    // With no matching id, u becomes null and the reply is a 200 whose body is the
                    // JSON literal null.
                    u = userInfos.Where(o => o.Id == id).FirstOrDefault();
                }
                else
                {
                    string Auth = !Request.Headers.Contains("Auth") ? "" : Request.Headers.GetValues("Auth").FirstOrDefault();
                    string username = "";
                    string passward = "";
                    // With no Auth header, u stays the freshly constructed UserInfo, so a default
                    // object is serialized instead of null.
                    if (Auth.Length>0)
                    {
                        var Usernamepassword = Convert.FromBase64String(Auth);
                        var pass = Encoding.UTF8.GetString(Usernamepassword);
                        // The decoded text is split at ':' into name and password. Text without a
                        // ':' makes the [1] index throw, and nothing here catches it.
                        username = pass.Split(':')[0];
                        passward = pass.Split(':')[1];
                        // Both name and password are compared after ToUpper, so letter case is
                        // ignored in each.
                        u = userInfos.Where(o=>o.Name.ToUpper()==username.ToUpper() && o.Password.ToUpper()==passward.ToUpper()).FirstOrDefault();
                    }
                }
                // ReferenceLoopHandling.Ignore drops self-referencing properties instead of
                // letting serialization throw on a loop.
                var json = JsonConvert.SerializeObject(u, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                var httpResponseMessage = Request.CreateResponse(HttpStatusCode.OK);
                httpResponseMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return httpResponseMessage;
            }
        }
        [ResponseType(typeof(void))]
        [AcceptVerbs("PUT", "PATCH")]
        public HttpResponseMessage PutUserInfo(string id, [FromBody]UserInfo userInfoUI)
        {
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The Id in the body must equal the route id, or the request is refused with 400
                // before any database work.
                if (id != userInfoUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                try
                {
                    // Dapper binds each @ parameter to the UserInfo property of the same name.
                    // Columns not listed here keep their stored values.
                    con.Execute("Update [UserInfoes] " +
                                "set " +
                                "[AccountReport]=@AccountReport," +
                                "[AdministrativeTool]=@AdministrativeTool," +
                                "[AgentReport]=@AgentReport," +
                                "[AllowBackDateEntry]=@AllowBackDateEntry," +
                                "[AllowDelete]=@AllowDelete," +
                                "[AllowEdit]=@AllowEdit," +
                                "[AllowModeChange]=@AllowModeChange," +
                                " [Backup]=@Backup," +
                                "[Branch_Id]=@Branch_Id," +
                                " [BulkUpdate]=@BulkUpdate," +
                                "[Charges]=@Charges," +
                                "[CheckCreditLimit]=@CheckCreditLimit," +
                                " [Contra]=@Contra," +
                                " [CustomerHistory]=@CustomerHistory," +
                                "[DiscountChange]=@DiscountChange," +
                                "[Export]=@Export," +
                                "[GSTReport]=@GSTReport," +
                                "[ItemMaster]=@ItemMaster," +
                                "[JournalVoucher]=@JournalVoucher," +
                                "[LedgerMaster]=@LedgerMaster," +
                                "[Name]=@Name," +
                                "[OTPRequiredOnSundry]=@OTPRequiredOnSundry," +
                                "[OtherReport]=@OtherReport," +
                                "[OtherVoucher]=@OtherVoucher," +
                                "[OutstandingReport]=@OutstandingReport," +
                                "[PartyRate]=@PartyRate," +
                                "[Password]=@Password," +
                                "[Payment]=@Payment," +
                                "[Purchase]=@Purchase," +
                                "[RateChange]=@RateChange," +
                                "[Receipt]=@Receipt," +
                                "[RoleId]=@RoleId," +
                                "[Sales]=@Sales," +
                                "[Status]=@Status," +
                                "[StockJournal]=@StockJournal," +
                                "[StockReport]=@StockReport," +
                                "[SupplierHistory]=@SupplierHistory " +
                                "where [Id]=@Id", userInfoUI);
                }
                catch (Exception)
                {
                    // An exception is turned into 404 only when the row is absent, and is
                    // otherwise rethrown. An update that matches no row raises no exception and
                    // still reaches the 200 reply below.
                    if (!UserInfoExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The reply carries only the id and the name, not the full record.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(new IdName<string, string>(userInfoUI.Id, userInfoUI.Name));
                var httpResponseMessage = Request.CreateResponse(HttpStatusCode.OK);
                httpResponseMessage.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return httpResponseMessage;
            }
        }
        [ResponseType(typeof(UserInfo))]
        public HttpResponseMessage PostUserInfo(UserInfo userInfo)
        {
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Utility.FitUserinfo runs over a single-item list before the insert.
                Utility.FitUserinfo(con, new List<UserInfo> { userInfo });
                Utility.Insert(con, "UserInfoes", userInfo);
                // Without an IsAuth header this takes the id-lookup branch, so the reply is the
                // row as read back from the table. The connection opened above stays open while
                // GetUserInfo opens another.
                return GetUserInfo(userInfo.Id);
            }
        }
        public HttpResponseMessage DeleteUserInfo(string id)
        {
            // Existence is checked on its own connection before the delete connection is opened.
            if (!UserInfoExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The anonymous object's id property binds to @id.
                con.Execute("Delete from UserInfoes where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }
        private bool UserInfoExists(string id)
        {
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // GROUP BY with HAVING yields a single count row when the id exists and no row
                // otherwise. With no row, ExecuteScalar<int> returns 0, so the method returns
                // false.
                int j = con.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM Userinfoes GROUP BY Id HAVING Id = @Id", new { Id = id });
                return j > 0;
            }
        }
    }
}
