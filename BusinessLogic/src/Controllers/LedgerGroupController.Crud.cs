/*
 * Serves create, read, update and delete over HTTP for the LedgerGroups table, which holds a tree.
 * Each group names its parent in Under and carries a HierarchyId path, built from the parent's
 * path plus its own id and a semicolon. Every action opens its own connection. Updating a group
 * rebuilds its path from the new parent and rewrites that path across the whole subtree. Put and
 * Delete first check the row through LedgerGroupExists, and the write actions answer through
 * GetLedgerGroup, so the response shows the stored row.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Linq;
using BusinessLogic.Models;
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Net.Http.Headers;
using System;

namespace BusinessLogic.Controllers
{
    public partial class LedgerGroupController : ApiController
    {
        // GET: api/LedgerGroups
        public HttpResponseMessage GetLedgerGroups(string select = "Id,Name,Alias", string where = "Status=1", string orderby = "Numid", int take = 0, int skip = 0)
        {
            // The operator words are rewritten as in the item group list. In addition, false and
            // true become 0 and 1 wherever they occur, even without spaces around them, so
            // IsActive eq true becomes IsActive = 1.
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
                  .Replace(" mod ", " % ")
                  .Replace("false", " 0 ")
                  .Replace("true", " 1 ");
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(LedgerGroup)))
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                // Every matching row is returned, ordered by Numid unless orderby says otherwise.
                var ledgerGroups = db.Query<LedgerGroup>("Select * from LedgerGroups where " + where + " order by " + orderby).ToList();

                var jsonLedgerGroups = JsonConvert.SerializeObject(ledgerGroups);

                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(jsonLedgerGroups, Encoding.UTF8, "application/json");
                return resp;
            }
        }

        // GET: api/LedgerGroups/5
        [ResponseType(typeof(LedgerGroup))]
        public HttpResponseMessage GetLedgerGroup(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A missing id serializes as null under status 200.
                var ledgerGroup = db.Query<LedgerGroup>("Select * from LedgerGroups where Id = @id", new { id }).FirstOrDefault();

                var jsonLedgerGroups = JsonConvert.SerializeObject(ledgerGroup);

                var resp = Request.CreateResponse(HttpStatusCode.OK);
                resp.Content = new StringContent(jsonLedgerGroups, Encoding.UTF8, "application/json");
                return resp;
            }
        }

        // PUT: api/LedgerGroups/5
        [ResponseType(typeof(LedgerGroup))]
        public HttpResponseMessage PutLedgerGroup(string id, LedgerGroup ledgerGroupUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (id != ledgerGroupUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // This existence check uses a separate connection from the one held above.
                if (!LedgerGroupExists(id))
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // The old path is read before anything changes, because it is the prefix the
                // subtree rewrite below searches for.
                var hierarchyId = db.ExecuteScalar<string>("Select HierarchyId from LedgerGroups where Id = @id", new { id });
                ledgerGroupUI.EnteredBy = Utility.GetAuth(Request, db);
                // For example, a parent path of 1;4; with id 7 gives 1;4;7;. If Under matches no
                // row, the scalar is null, and string concatenation leaves just 7;.
                ledgerGroupUI.HierarchyId = db.ExecuteScalar<string>("Select HierarchyId from LedgerGroups where Id = @Under", new { ledgerGroupUI.Under }) + id + ";";
                // This update does not write HierarchyId. The new path reaches the table only
                // through the Replace below, so nothing updates it when the old path is empty.
                db.Execute("Update LedgerGroups set Name=@Name,Alias=@Alias,Nature=@Nature,Under=@Under,DisplayIndex=@DisplayIndex,EnteredBy=@EnteredBy where Id = @Id", ledgerGroupUI);
                // For example, with an old path of 1;2;7; and a new one of 1;4;7;, a child stored
                // as 1;2;7;9; becomes 1;4;7;9;.
                if (!string.IsNullOrEmpty(hierarchyId))
                {
                    // The group and every group under it take the new path.
                    db.Execute("Update LedgerGroups set HierarchyId = Replace(HierarchyId, @from, @to) where HierarchyId like @under", new { from = hierarchyId, to = ledgerGroupUI.HierarchyId, under = hierarchyId + "%" });
                }
                return GetLedgerGroup(id);
            }
        }

        // POST: api/LedgerGroups
        [ResponseType(typeof(LedgerGroup))]
        public HttpResponseMessage PostLedgerGroup(LedgerGroup ledgerGroup)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                ledgerGroup.EnteredBy = Utility.GetAuth(Request, db);
                try
                {
                    // Any exception from Utility.FitledgerGroup ends the request with 400 carrying
                    // its message, and the insert is skipped.
                    Utility.FitledgerGroup(db, new List<LedgerGroup> { ledgerGroup });
                }
                catch (Exception ex)
                {
                    return Request.CreateErrorResponse(HttpStatusCode.BadRequest, ex.Message);
                }
                Utility.Insert(db, "LedgerGroups", ledgerGroup);
                return GetLedgerGroup(ledgerGroup.Id);
            }
        }

        // DELETE: api/LedgerGroups/5
        public HttpResponseMessage DeleteLedgerGroup(string id)
        {
            if (!LedgerGroupExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from LedgerGroups where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool LedgerGroupExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Any row with this Id counts as existing.
                return db.ExecuteScalar<int>("Select count(*) from LedgerGroups where Id = @id", new { id }) > 0;
            }
        }
    }
}
