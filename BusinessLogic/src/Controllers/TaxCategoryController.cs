/*
 * CRUD endpoint for TaxCategories that reads rows through the TaxCategory model. The list
 * translates OData-style operators in where, has Utility.IsFilter accept where and orderby against
 * that model, selects every column, pages in memory and serializes to JSON. Put and Post stamp
 * EnteredBy from Utility.GetAuth, write the row, then answer with GetTaxCategory. Delete checks
 * existence before removing the row. Each call opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public class TaxCategoryController : ApiController
    {
        public HttpResponseMessage GetTaxCategories(string select = "Id,Name,Alias,IsService,GST", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                // Only where and orderby are checked, and the query below selects all columns.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(TaxCategory)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Mapping into TaxCategory means the JSON carries the model's properties rather
                // than raw column names.
                var orders = db.Query<TaxCategory>(@"Select * from TaxCategories where "+where+@" order by "+orderby).ToList();
                // take=2, skip=4 returns the fifth and sixth categories; take=0 returns all.
                if(take > 0)
                {
                    orders = orders.Skip(skip).Take(take).ToList();
                }

                var ordersString = JsonConvert.SerializeObject(orders);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(ordersString, Encoding.UTF8, "application/json");

                return response;
            }
        }

        // GET: api/TaxCategory/5
        [ResponseType(typeof(BusinessLogic.Models.TaxCategory))]
        public HttpResponseMessage GetTaxCategory(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // No match gives null, which is serialized as the body null with status 200.
                var taxCategory = db.Query<TaxCategory>(@"Select * from TaxCategories where Id = @id", new { id }).FirstOrDefault();
                var taxCategoryString = JsonConvert.SerializeObject(taxCategory);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(taxCategoryString, Encoding.UTF8, "application/json");

                return response;

            }
        }

        // PUT: api/TaxCategory/5
        [ResponseType(typeof(TaxCategory))]
        public HttpResponseMessage PutTaxCategory(string id, TaxCategory taxCategoryUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route Id must equal the body Id; otherwise the answer is 400 and no update
                // runs.
                if (id != taxCategoryUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                taxCategoryUI.EnteredBy = Utility.GetAuth(Request, db);
                // Utility.Update returning 0 is treated as a missing category and answered with
                // 404.
                if (Utility.Update(db, "TaxCategories", taxCategoryUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // The response is the stored row, read back on a fresh connection.
                return GetTaxCategory(id);
            }
        }

        // POST: api/TaxCategory
        [ResponseType(typeof(TaxCategory))]
        public HttpResponseMessage PostTaxCategory(TaxCategory taxCategory)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                taxCategory.EnteredBy = Utility.GetAuth(Request, db);
                // Utility.FitTaxCategories receives the category in a one-element list before
                // Utility.Insert, and the read-back uses the Id the object carries after both
                // calls.
                Utility.FitTaxCategories(db, new List<TaxCategory> { taxCategory });
                Utility.Insert(db, "TaxCategories", taxCategory);
                return GetTaxCategory(taxCategory.Id);
            }
        }

        // DELETE: api/TaxCategory/5
        public HttpResponseMessage DeleteTaxCategory(string id)
        {
            // Existence is checked on a separate connection; an unknown Id returns 404.
            if (!taxCategoryExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // This runs only after the existence check has passed; the Id is then echoed with
                // 200.
                db.Execute("Delete from TaxCategories where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool taxCategoryExists(string id)
        {
            using(IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The count for the @id group, or 0 when no group exists, decides the result.
                var query = @"SELECT Count(Id) AS Count FROM TaxCategories GROUP BY Id HAVING Id = @id";
                var count = db.ExecuteScalar<int>(query, new { id });
                return count > 0;
            }
        }
    }
}
