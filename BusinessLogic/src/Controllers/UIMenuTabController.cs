/*
 * Exposes create, read, update and delete over the UIMenuTabs table and works the same way as the
 * menu group controller. The list filter is rewritten from operator words and checked with
 * Utility.IsFilter against UIMenuTab. Put writes by Id and accepts both PUT and PATCH. Post builds
 * Branch_Id, NumId and Id before inserting and then re-reads the row. Delete checks existence
 * first. Each method opens its own connection from the request's connection string.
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
using System.Web.Http.Description;
using BusinessLogic.Controllers;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UIMenuTabController : ApiController
    {
        // GET: api/UIMenuTab
        public HttpResponseMessage GetUiMenuTabs(string select = "Id,Name,Alias,DisplayIndex,ToolTip,KeyTip,Status", string where = "Status=1 or Status=0", string orderby = "DisplayIndex", int take = 0, int skip = 0)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // select, where and orderby are all checked, since all three are pasted into the
                // query text.
                if (!Utility.IsFilter(new[] { select, where, orderby }, "", typeof(UIMenuTab)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Only the selected columns are filled on each UIMenuTab; the rest keep their
                // defaults in the JSON.
                var UIMenuTabs = connection.Query<UIMenuTab>("Select " + select + " from UIMenuTabs where " + where + " order by " + orderby).ToList();
                // Serialize makes Json.NET write referenced objects again instead of raising an
                // error when it meets a self-reference loop.
                var serializedResponse = JsonConvert.SerializeObject(UIMenuTabs, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Serialize });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // GET: api/UIMenuTab/5
        [ResponseType(typeof(UIMenuTab))]
        public HttpResponseMessage GetUiMenuTab(string id)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // FirstOrDefault yields null for an unknown Id, which is sent as JSON null with
                // status 200.
                var uiMenuTab = connection.Query<UIMenuTab>("Select * from UIMenuTabs where Id = @id", new { id }).FirstOrDefault();

                var serializedResponse = JsonConvert.SerializeObject(uiMenuTab);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }

        }

        // PUT: api/UIMenuTab/5
        [ResponseType(typeof(void))]
        [AcceptVerbs("PUT", "PATCH")]
        public HttpResponseMessage PutUiMenuTab(string id, UIMenuTab uiMenutabUI)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A route id that differs from the body's Id gives 400 before any write.
                if (id != uiMenutabUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                try
                {
                    // All listed columns come from the body, so with PATCH as well as PUT, any
                    // property left out is stored as its default. An unknown Id updates zero rows
                    // without raising an exception.
                    connection.Execute("Update UIMenuTabs set Alias=@Alias,Branch_Id=@Branch_Id,DisplayIndex=@DisplayIndex,KeyTip=@KeyTip,Name=@Name,NumId=@NumId,Status=@Status,ToolTip=@ToolTip where Id = @Id", uiMenutabUI);
                }
                catch (Exception)
                {
                    // Only an exception leads here. A missing row becomes 404; any other failure
                    // is rethrown unchanged.
                    if (!UiMenuTabExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }
                // Only Id and Name are returned.
                var serializedResponse = JsonConvert.SerializeObject(new { uiMenutabUI.Id, uiMenutabUI.Name });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;

            }
        }

       

        // POST: api/UIMenuTab
        [ResponseType(typeof(UIMenuTab))]
        public HttpResponseMessage PostUiMenuTab(UIMenuTab uiMenuTab)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A blank Branch_Id takes the first id that "top 1" yields from Branches, with no
                // ORDER BY.
                if (String.IsNullOrWhiteSpace(uiMenuTab.Branch_Id))
                {
                    uiMenuTab.Branch_Id = connection.ExecuteScalar<string>("Select top 1 id from Branches");
                }
                // NumId is the branch's highest NumId plus one, or 1 when none exist; for example,
                // a maximum of 3 gives 4.
                uiMenuTab.NumId = connection.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from UIMenuTabs where Branch_Id = @Branch_Id", new { uiMenuTab.Branch_Id }) + 1;
                // Id joins the Branch_Id text and NumId; for example, "B1" and 4 give "B14".
                uiMenuTab.Id = uiMenuTab.Branch_Id + uiMenuTab.NumId.ToString();
                Utility.Insert(connection, "UIMenuTabs", uiMenuTab);
                // The response is the inserted row as read back.
                return GetUiMenuTab(uiMenuTab.Id);
            }
        }

        // DELETE: api/UIMenuTab/5
        public HttpResponseMessage DeleteUiMenuTab(string id)
        {
            // Unknown ids return 404 without running the delete.
            if (!UiMenuTabExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                connection.Execute("Delete from UIMenuTabs where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// A fresh SqlConnection is built only to be disposed, and base.Dispose is called inside
        /// the using block whatever the value of disposing.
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

        private bool UiMenuTabExists(string id)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // count(*) always yields one numeric row, so this is true only when at least one
                // tab has the Id.
                bool response = connection.ExecuteScalar<int>("Select count(*) from UIMenuTabs where Id = @id", new { id }) > 0;
                return response;
            }
        }
    }
}
