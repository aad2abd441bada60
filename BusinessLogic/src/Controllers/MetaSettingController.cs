/*
 * Exposes the MetaSettings table over HTTP with list, get-by-id, update and insert actions. Each
 * action opens its own SQL connection from a connection string that Utility derives from the
 * current request. The list action loads every row and then filters, sorts and pages in memory
 * with dynamic LINQ. Update and insert answer by calling the get-by-id action, so the response is
 * the row as read back after the write.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Data.SqlClient;
using System.Web.Http;
using Dapper;
using Newtonsoft.Json;
using System.Text;
using BusinessLogic.Models;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Linq;
using System.Dynamic;
using System.Linq.Dynamic.Core;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class MetaSettingController : ApiController
    {
        // GET: api/MetaSetting
        public HttpResponseMessage GetMetaSettings(string select = "", string where = "", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                select = "new(" + select + ")";
                where = where.Replace("'", "\"").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " ! ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // The whole table is read before filtering; an empty filter becomes "true" so
                // every row is kept, and ordering defaults to Name.
                var retValue = db.Query<MetaSetting>("Select * from MetaSettings").AsQueryable().Where(where == "" ? "true" : where).OrderBy(orderby).ToList();
                // Paging applies only when take is positive, so skip alone has no effect; take=10,
                // skip=20 returns the 21st to 30th sorted rows.
                if (take > 0) { retValue = retValue.Skip(skip).Take(take).ToList(); }
                var jsonString = JsonConvert.SerializeObject(retValue);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return response;
            }
        }
        [ResponseType(typeof(MetaSetting))]
        // GET: api/MetaSetting/5
        public HttpResponseMessage GetMetaSettings(int id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // When no row has this Id, FirstOrDefault yields null, which is still sent with
                // 200 OK as the JSON text null.
                var retValue = db.Query<MetaSetting>(@"Select * from MetaSettings where Id = " + id.ToString()).FirstOrDefault();
                var jsonString = JsonConvert.SerializeObject(retValue);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return response;
            }
        }

        // PUT: api/MetaSetting/5
        [ResponseType(typeof(MetaSetting))]
        public HttpResponseMessage PutMetaSettings(int id, MetaSetting metaSettingUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must match the body's Id before anything is written, otherwise 400
                // is returned.
                if (id != metaSettingUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // A zero result from Utility.Update is answered with 404.
                if (Utility.Update(db, "MetaSettings", metaSettingUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                return GetMetaSettings(id);
            }
        }

        // POST: api/MetaSetting
        [ResponseType(typeof(MetaSetting))]
        public HttpResponseMessage PostMetaSettings(MetaSetting metaSetting)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Id is left out of the column list; the batch returns SCOPE_IDENTITY, the
                // identity created by this insert, and that value is stored into the model.
                metaSetting.Id = db.ExecuteScalar<int>("Insert into MetaSettings(Name,DisplayName,ControlName,PropertyName,UIDisplayIndex,GridDisplayIndex,UIWidth,GridWidth,FocusRequired,TotalRequired,IsReleased,DefaultValue,[ReadOnly]) values (@Name,@DisplayName,@ControlName,@PropertyName,@UIDisplayIndex,@GridDisplayIndex,@UIWidth,@GridWidth,@FocusRequired,@TotalRequired,@IsReleased,@DefaultValue,@ReadOnly); Select cast(SCOPE_IDENTITY() as int)", metaSetting);
                return GetMetaSettings(metaSetting.Id);
            }
        }
    }
}
