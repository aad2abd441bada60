/*
 * Returns a fixed status lookup as JSON, mapping 0 to "Visible" and 1 to "Hidden", without
 * touching the database.
 */
using BusinessLogic.Models;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class StatusController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetStatus()
        {
            Dictionary<int, string> dict = new Dictionary<int, string>() {
            {0, "Visible"},
            {1, "Hidden"}};

            // Json.NET writes the int keys as property names, so the body is
            // {"0":"Visible","1":"Hidden"}.
            var serializedResponse = JsonConvert.SerializeObject(dict);
            var response = Request.CreateResponse(HttpStatusCode.OK);
            response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
            return response;
        }
    }
}
