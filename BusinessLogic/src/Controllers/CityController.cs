/*
 * Offers list, read, update, insert and delete over the Cities table, which uses string ids. Each
 * action opens a connection from Utility.GetDbConnectionString for the current request. Writes
 * stamp EnteredBy from Utility.GetAuth and go through the generic Utility.Update and
 * Utility.Insert helpers, and inserts pass through Utility.FitCity first. Both PUT and POST end by
 * calling GetCity, so they return the row as it reads back from the table.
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
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CityController : ApiController
    {
        // GET: api/City
        public IHttpActionResult GetCities(string select = "Id,Name,Alias ",
        string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            // The where text gets the same word-operator rewrite as the other list actions;
            // IsFilter then receives it together with orderby and the City type.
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
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(City)))
                {
                    return BadRequest();
                }
                // Every matching row is loaded before paging is applied.
                var cities = (db.Query<City>("Select * from Cities where " + where + " order by " + orderby).
                    ToList());
                if (take>0)
                {
                    cities = cities.Skip(skip).Take(take).ToList();
                }
                return Ok(cities);
            }
        }


        // GET: api/City/5
        [ResponseType(typeof(City))]
        public HttpResponseMessage GetCity(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A missing id yields null, which is serialized as the JSON literal null and still
                // sent with status 200.
                var city = (db.Query<City>("Select * from Cities where Id = @id", new { id })).
                    FirstOrDefault();
                var json = JsonConvert.SerializeObject(city);
                var result = Request.CreateResponse(HttpStatusCode.OK);
                result.Content = new StringContent(json, Encoding.UTF8, "application/json");
                return result;
            }
        }

        // PUT: api/City/5
        [ResponseType(typeof(City))]
        public HttpResponseMessage PutCity(string id, City cityUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The ids are strings, so this is an ordinal comparison; a difference in letter
                // case counts as a mismatch and returns 400.
                if (id != cityUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // EnteredBy is overwritten with the value Utility.GetAuth returns for this
                // request, so any value the client sent is not kept.
                cityUI.EnteredBy = Utility.GetAuth(Request, db);
                // A result of zero from Utility.Update is taken to mean there is no row with that
                // id, so the action returns 404.
                if (Utility.Update(db, "Cities", cityUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                return GetCity(id);
            }
        }

        // POST: api/City
        [ResponseType(typeof(City))]
        public HttpResponseMessage PostCity(City city)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                city.EnteredBy = Utility.GetAuth(Request, db);
                // FitCity receives the city as a one-item list before the insert; GetCity then
                // looks up whatever Id the object holds after FitCity and Insert.
                Utility.FitCity(db, new List<City> { city });
                Utility.Insert(db, "Cities", city);
                return GetCity(city.Id);
            }
        }

        // DELETE: api/City/5
        public HttpResponseMessage DeleteCity(string id)
        {
            // An unknown id returns 404; otherwise the row is deleted on a new connection and the
            // id is echoed back.
            if (!CityExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from Cities where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool CityExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Groups the rows by Id and keeps the group for the requested id, so the scalar is
                // that group's count; when there is no such row there is no result, and
                // ExecuteScalar<int> yields 0.
                var result =
                    db.ExecuteScalar<int>("SELECT Count(Cities.Id) AS Count FROM Cities GROUP BY Cities.Id HAVING Id = @id", new { id });
                return  result > 0;
            }
        }


    }
}
