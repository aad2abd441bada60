/*
 * Exposes create, read, update and delete over the States table. Listing takes OData-like filter
 * text, rewrites its operator words into SQL, checks it with Utility.IsFilter against the State
 * type, runs the query, and can page the results in memory. Single reads look up a parameterised
 * Id. Patch and post stamp EnteredBy from the request's authentication, pass the record through
 * Utility.FitState, write it with Utility.Update or Utility.Insert, and then re-read it through
 * GetState. Each method opens its own connection from the request's connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class StateController : ApiController
    {
        public HttpResponseMessage GetStates(string select = "Id,Name,Alias,GSTCode", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // At this point where has had double quotes turned into single quotes and word
                // operators replaced by SQL ones. Each replacement needs a space on both sides, so
                // "Status eq 1" becomes "Status = 1" but "Status eq1" is left as it is.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(State)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                var states = connection.Query<State>("Select * from States where " + where + " order by " + orderby).ToList();
                // Paging runs in memory after all matching rows are loaded. take=0 returns every
                // row, and skip only applies when take is positive; for example, take=10 and
                // skip=20 gives rows 21 to 30.
                if (take > 0)
                {
                    states = states.Skip(skip).Take(take).ToList();
                }
                var serializedResponse = JsonConvert.SerializeObject(states);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }
        }
        // GET: api/State/5
        [ResponseType(typeof(State))]
        public HttpResponseMessage GetState(string id)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
            // FirstOrDefault gives null when no row matches, which is sent as the JSON literal
            // null with status 200.
            State state= connection.Query<State>("Select * from States where Id = @id", new { id }).FirstOrDefault();
                var serializedResponse = JsonConvert.SerializeObject(state);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }
        }
        // PATCH: api/State/5
        [ResponseType(typeof(State))]
        public HttpResponseMessage PatchState(string id, State stateUI)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the Id in the body, otherwise the request gets 400
                // before anything is written.
                if (id != stateUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // EnteredBy is overwritten from the request's authentication, so any value the
                // client sent is replaced.
                stateUI.EnteredBy = Utility.GetAuth(Request, connection);
                Utility.FitState(connection, new List<State> { stateUI });
                // A result of 0 from Utility.Update is treated as no row having that Id, which
                // returns 404.
                if (Utility.Update(connection, "States", stateUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // Re-reading returns the row as stored rather than echoing the request body.
                return GetState(id);
            }
        }

        // POST: api/State
        [ResponseType(typeof(State))]
        public HttpResponseMessage PostState(State state)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                state.EnteredBy = Utility.GetAuth(Request, connection);
                Utility.FitState(connection, new List<State> { state });
                Utility.Insert(connection, "States", state);
                // GetState is called with state.Id as it stands after FitState and Insert have run
                // on the same object.
                return GetState(state.Id);
            }
        }

        // DELETE: api/State/5
        public HttpResponseMessage DeleteState(string id)
        {
            // StateExists opens a separate connection, so the check and the delete run on
            // different connections.
            if (!StateExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                connection.Execute("Delete from States where Id = @id", new { id });
            }
            // The deleted id is echoed back in the response body.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool StateExists(string id)
        {
            using (IDbConnection connection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Grouping by Id with HAVING Id = @id gives one row holding the count when the Id
                // exists and no row otherwise. In the no-row case ExecuteScalar<int> yields 0, so
                // the result is false.
                int count = connection.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM States GROUP BY Id HAVING Id = @id", new { id });

                return count > 0;
            }
        }
    }
}
