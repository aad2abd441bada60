/*
 * Serves REST endpoints over the MenuButtons table: it lists rows using select, where and order-by
 * clauses from the caller, fetches one row by Id, and updates, creates and deletes rows. Every
 * action opens its own SqlConnection from Utility.GetDbConnectionString(Request) and closes it
 * when its using block ends, so actions share no connection. Reads map rows onto MenuButton with
 * Dapper and return them as UTF-8 JSON. Creation derives the Id and then answers through
 * GetMenuButton, while update and delete use MenuButtonExists to tell a missing row from other
 * failures.
 */
using System;
using System.Web.Http;
using System.Linq;
using BusinessLogic.Models;
using System.Web;
using RestSharp;
using System.Net.Http;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Zen.Barcode;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class MenuButtonController : ApiController
    {
        // GET: api/MenuButton
        public HttpResponseMessage GetMenuButtons(string select = "*", string where = "[Status]=1 or [Status]=0", string orderby = "[DisplayIndex]", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // The where text has already had OData-style operators turned into SQL: double
                // quotes become single quotes, and each word operator becomes its symbol only when
                // it has a space on both sides. So [Status] eq 1 becomes [Status] = 1, and Name eq
                // "A" becomes Name = 'A'. Utility.IsFilter then judges the three clauses against
                // MenuButton, and a rejection ends the call with 400.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(MenuButton)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // The clauses are joined in this order into one statement; with the defaults it
                // reads Select * from MenuButtons where [Status]=1 or [Status]=0 order by
                // [DisplayIndex].
                var retValue = db.Query<MenuButton>("Select " + select + " from MenuButtons where " + where + " order by " + orderby).ToList();
                // Ignore skips any property that would lead back to an object already being
                // written, instead of failing on the loop.
                var jsonString = JsonConvert.SerializeObject(retValue, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return response;
            }
        }
        [ResponseType(typeof(MenuButton))]
        // GET: api/MenuButton/5
        public HttpResponseMessage GetMenuButton(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault gives null when no row has the Id; that serializes as the JSON
                // literal null and still goes out with 200.
                var retValue = db.Query<MenuButton>(@"Select * from MenuButtons where Id = @id", new { id }).FirstOrDefault();
                var jsonString = JsonConvert.SerializeObject(retValue);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return response;
            }
        }
        [ResponseType(typeof(void))]
        public HttpResponseMessage PutMenuButton(string id, MenuButton MenuButtonUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must match the Id in the body; a mismatch is rejected with 400
                // before anything is written.
                if (id != MenuButtonUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // A null or empty Setting is stored as an empty string rather than NULL.
                if (String.IsNullOrEmpty(MenuButtonUI.Setting)) MenuButtonUI.Setting = "";
                try
                {
                    // Every listed column is overwritten from the body, so a field the client
                    // leaves out is written with its default value.
                    db.Execute("Update [MenuButtons] set [Alias]=@Alias,[Branch_Id]=@Branch_Id,[DisplayClause]=@DisplayClause,[DisplayIndex]=@DisplayIndex,[Image]=@Image,[KeyTip]=@KeyTip,[Name]=@Name,[Nature]=@Nature,[NumId]=@NumId,[OrderByClause]=@OrderByClause,[PageName]=@PageName,[SearchClause]=@SearchClause,[SelectClause]=@SelectClause,[Setting]=@Setting,[Size]=@Size,[Status]=@Status,[TableName]=@TableName,[ToolTip]=@ToolTip,[UiMenuGroupId]=@UiMenuGroupId,[WhereClause]=@WhereClause where Id = @Id", MenuButtonUI);
                }
                catch (Exception)
                {
                    // Existence is checked only when the update throws: a missing row gives 404,
                    // and otherwise the original exception is rethrown with its stack intact.
                    if (!MenuButtonExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The reply carries just the Id and Name of the updated button.
                var jsonString = JsonConvert.SerializeObject(new { Id = MenuButtonUI.Id, Name = MenuButtonUI.Name });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return response;
            }
        }


        // POST: api/MenuButton
        [ResponseType(typeof(MenuButton))]
        public HttpResponseMessage PostMenuButton(MenuButton menuButton)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Without a branch, the first row that Branches returns is used.
                if (String.IsNullOrWhiteSpace(menuButton.Branch_Id))
                {
                    menuButton.Branch_Id = db.ExecuteScalar<string>("Select top 1 id from Branches");
                }
                // NumId counts up within each branch from the current maximum and starts at 1 for
                // an empty branch. Id is the branch id with NumId appended, so branch B1 whose
                // highest NumId is 7 gets NumId 8 and Id B18.
                menuButton.NumId = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from MenuButtons where Branch_Id = @Branch_Id", new { menuButton.Branch_Id }) + 1;
                menuButton.Id = menuButton.Branch_Id + menuButton.NumId.ToString();
                Utility.Insert(db, "MenuButtons", menuButton);
                // The response is the row as read back from the table after the insert.
                return GetMenuButton(menuButton.Id);
            }
        }

        // DELETE: api/MenuButton/5
        public HttpResponseMessage DeleteMenuButton(string id)
        {
            // Existence is checked first so a missing Id answers 404; otherwise the row is deleted
            // and the id is echoed in the 200 body.
            if (!MenuButtonExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from MenuButtons where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        protected override void Dispose(bool disposing)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (disposing)
                {
                    db.Dispose();
                }
                // base.Dispose gets the same disposing flag so the ApiController releases its own
                // resources.
                base.Dispose(disposing);
            }
        }

        private bool MenuButtonExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Counts rows with this Id on a connection of its own, so callers can use it
                // whether or not they hold a connection.
                return db.ExecuteScalar<int>(@"Select count(*) from MenuButtons where Id = @id", new { id }) > 0;
            }
        }
    }
}
