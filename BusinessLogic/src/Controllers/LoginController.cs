/*
 * Checks the UserName and Password request headers against active UserInfoes rows. On a match it
 * returns a ModLogin holding a Basic-style authorization token, business details, control-room
 * settings and branch details. Anonymous callers may use the action. Any exception, including a
 * missing header, becomes a 400 whose body is the deepest exception message up to two levels down.
 */
namespace BusinessLogic.Controllers
{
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
    /// <summary>
    /// LOGIN AUTHENTICATION
    /// </summary>
    [AllowAnonymous]
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class LoginController : ApiController
    {
        public HttpResponseMessage Get()
        {
            try
            {
                using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    // GetValues throws when the header is absent, and the catch below turns that
                    // into a 400.
                    var userName = Request.Headers.GetValues("UserName").FirstOrDefault();
                    var password = Request.Headers.GetValues("Password").FirstOrDefault();
                    // Name, password and Status = 1 must all match, with the values bound as
                    // parameters.
                    var UserInfoes = db.Query<UserInfo>("select * from UserInfoes where Status = 1 and Name=@user and password=@pass"
                        , new { user = userName, pass = password }).ToList();
                    if (UserInfoes.Count() > 0)
                    {
                        // The first Businesses row and its first branch supply the details; if
                        // there is no business, business is null, reading its Id throws, and the
                        // catch returns 400.
                        var business = db.Query<Business>("select * from Businesses ").FirstOrDefault();
                        var branch = db.Query<Branch>("select * from Branches where BusinessId = @Business", new { Business = business.Id }).FirstOrDefault();
                        // The token is Base64 of user:pass, the form HTTP Basic credentials take:
                        // user ann with password pw gives YW5uOnB3.
                        var byteArrayCredential = UTF8Encoding.UTF8.GetBytes(userName + ":" + password);
                        string encoded = Convert.ToBase64String(byteArrayCredential);
                        ModLogin modLogin = new ModLogin();
                        modLogin.Authorization = encoded;
                        modLogin.UserName = userName;
                        modLogin.UserPass = password;
                        // When several users share the name and password, AllowModeChange comes
                        // from the first match.
                        modLogin.AllowModeChange = UserInfoes.FirstOrDefault().AllowModeChange;
                        modLogin.BusinessName = business.Name;
                        modLogin.StartDate = business.StartDate;
                        modLogin.EndDate = business.EndDate;
                        // isnull turns missing PossibleValues and SelectedValue into empty
                        // strings.
                        modLogin.ControlRooms = db.Query<ControlRoom>("select Id,Feature,isnull(PossibleValues,'') as PossibleValues, isnull(SelectedValue,'') as SelectedValue from ControlRooms ").ToList();
                        modLogin.StateId = branch.State;
                        modLogin.BranchGST = branch.GstNumber;
                        modLogin.BranchEmail = branch.email;
                        // Empty parts are dropped and a comma goes before Address2: 12 Main plus
                        // North gives 12 Main,North, while an empty Address1 gives ,North.
                        modLogin.BranchAddress = (string.IsNullOrEmpty(branch.Address1) ? "" : branch.Address1)
                            + (string.IsNullOrEmpty(branch.Address2) ? "" : "," + branch.Address2);
                        modLogin.EInvoiceUserName = branch.EInvoiceUserName;
                        modLogin.EInvoicePassword = branch.EInvoicePassword;
                        return Request.CreateResponse(HttpStatusCode.OK, modLogin);
                    }
                    else
                    {
                        // No matching user gives 404 with a Login Failed message.
                        return Request.CreateResponse(HttpStatusCode.NotFound, new { message = "Login Failed" });
                    }
                }
            }
            catch (Exception ex)
            {
                // For an exception that wraps one which wraps a third, the body is the third
                // exception's message; with fewer levels the deepest one present is used.
                if (ex.InnerException == null)
                    return Request.CreateResponse(HttpStatusCode.BadRequest, ex.Message);
                if (ex.InnerException.InnerException == null)
                    return Request.CreateResponse(HttpStatusCode.BadRequest, ex.InnerException.Message);
                return Request.CreateResponse(HttpStatusCode.BadRequest, ex.InnerException.InnerException.Message);
            }
        }
    }

    /// <summary>
    /// The body of a successful login, filled field by field in Get; it carries the supplied
    /// password and the branch e-invoice credentials back to the caller.
    /// </summary>
    public class ModLogin
    {
        public string Authorization { get; set; }
        /// <summary>
        /// StartDate and EndDate are copied unchanged from the business row.
        /// </summary>
        public int StartDate { get; set; }
        public int EndDate { get; set; }
        public List<ControlRoom> ControlRooms { get; set; }
        public string BusinessName { get; set; }
        public string UserName { get; set; }
        public string UserPass { get; set; }
        public int AllowModeChange { get; set; }
        /// <summary>
        /// Filled from the branch's State column.
        /// </summary>
        public string StateId { get; set; }
        public string BranchGST { get; set; }
        public string BranchEmail { get; set; }
        public string BranchAddress { get; set; }
        public string EInvoiceUserName { get; set; }
        public string EInvoicePassword { get; set; }
    }
}
