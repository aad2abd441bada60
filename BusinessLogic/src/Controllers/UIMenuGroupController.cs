/*
 * Exposes create, read, update and delete over the UIMenuGroups table. Listing rewrites OData-like
 * operator words in the filter, checks select, where and orderby with Utility.IsFilter against
 * UIMenuGroup, and reads only the selected columns. Put writes a fixed list of columns by Id and
 * uses an existence check to turn a failed write into 404. Post derives Branch_Id, NumId and Id
 * before inserting and then re-reads the row. Delete checks existence first. Each method opens its
 * own connection from the request's connection string.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using BusinessLogic.Controllers;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UIMenuGroupController : ApiController
    {
        // GET: api/UIMenuGroup
        public HttpResponseMessage GetUiMenuGroups(string select = "Id,Name,Alias,DisplayIndex,UiMenuTabId,ToolTip,KeyTip,Status", string where = "Status=1 or Status=0", string orderby = "DisplayIndex", int take = 0, int skip = 0)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // Unlike the States list, select is also checked here, because it is inserted into
                // the query text.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(UIMenuGroup)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Only the columns named in select are filled. Other UIMenuGroup properties keep
                // their defaults and still appear in the JSON.
                var UIMenuTabs = connection.Query<UIMenuGroup>("Select " + select + " from  UIMenuGroups where " + where + " order by " + orderby).ToList();
                // ReferenceLoopHandling.Serialize makes Json.NET keep writing referenced objects
                // instead of raising an error when it meets a self-reference loop.
                var serializedResponse = JsonConvert.SerializeObject(UIMenuTabs, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Serialize });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // GET: api/UIMenuGroup/5
        [ResponseType(typeof(UIMenuGroup))]
        public HttpResponseMessage GetUiMenuGroup(string id)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Returns null, sent as JSON null with status 200, when no group has this Id.
                var UIMenuTab = connection.Query<UIMenuGroup>("Select * from UIMenuGroups where Id = @id", new { id }).FirstOrDefault();

                var serializedResponse = JsonConvert.SerializeObject(UIMenuTab);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }

        }

        // PUT: api/UIMenuGroup/5
        [ResponseType(typeof(void))]
        public HttpResponseMessage PutUiMenuGroup(string id, UIMenuGroup uiMenuGroupUI)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must match the Id in the body, otherwise the request gets 400 and
                // nothing is written.
                if (id != uiMenuGroupUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                try
                {
                    // Every listed column is set from the body, so properties the client leaves
                    // out are written as their default values. An Id that matches no row updates
                    // nothing and raises no exception.
                    connection.Execute("Update UIMenuGroups set Alias=@Alias,Branch_Id=@Branch_Id,DisplayIndex=@DisplayIndex,KeyTip=@KeyTip,Name=@Name,NumId=@NumId,Status=@Status,ToolTip=@ToolTip,UiMenuTabId=@UiMenuTabId where Id = @Id", uiMenuGroupUI);
                    }
                catch (Exception)
                {
                    // After a failed update, existence is checked on a fresh connection. A missing
                    // row gives 404; otherwise the bare throw rethrows the original exception.
                    if (!UiMenuGroupExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The reply carries only Id and Name, not the full record.
                var serializedResponse = JsonConvert.SerializeObject(new { uiMenuGroupUI.Id, uiMenuGroupUI.Name});
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // POST: api/UIMenuGroup
        [ResponseType(typeof(UIMenuGroup))]
        public HttpResponseMessage PostUiMenuGroup(UIMenuGroup uiMenuGroup)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A blank Branch_Id is filled with the id from the first row that "top 1" returns
                // from Branches, which has no ORDER BY.
                if (String.IsNullOrWhiteSpace(uiMenuGroup.Branch_Id))
                {
                    uiMenuGroup.Branch_Id = connection.ExecuteScalar<string>("Select top 1 id from Branches");
                }
                // NumId is one more than the highest NumId in this branch, or 1 when the branch
                // has no groups yet; for example, a maximum of 7 gives 8.
                uiMenuGroup.NumId = connection.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from UIMenuGroups where Branch_Id = @Branch_Id", new { uiMenuGroup.Branch_Id }) + 1;
                // Id is the Branch_Id text followed by NumId; for example, "B1" and 8 give "B18".
                uiMenuGroup.Id = uiMenuGroup.Branch_Id + uiMenuGroup.NumId.ToString();
                Utility.Insert(connection, "UIMenuGroups", uiMenuGroup);
                // Re-reading returns the inserted row as stored.
                return GetUiMenuGroup(uiMenuGroup.Id);
            }
        }

        // DELETE: api/UIMenuGroup/5
        public HttpResponseMessage DeleteUiMenuGroup(string id)
        {
            // A missing Id gives 404 before any delete runs.
            if (!UiMenuGroupExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                connection.Execute("Delete from UIMenuGroups where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// A new SqlConnection is created here only to be disposed. base.Dispose runs inside the
        /// using block whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (disposing)
                {
                    connection.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        private bool UiMenuGroupExists(string id)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // count(*) always returns one row, so the scalar is a number and the result is
                // true only for a positive count.
                bool response = connection.ExecuteScalar<int>("Select count(*) from UIMenuGroups where Id = @id", new { id }) > 0;
                return response;
            }
        }
    }
}
