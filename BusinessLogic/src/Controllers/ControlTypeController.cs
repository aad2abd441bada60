/*
 * Returns a fixed map of four control-type names as a JSON object, without any database access.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using BusinessLogic.Models;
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
    public class ControlTypeController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetSize()
        {
            // Keys and values are the same except for Textblock, whose value is spelled TextBlock.
            IDictionary<string, string> json = new Dictionary<string, string>
            {
                {"Textbox","Textbox"},
                {"Textblock","TextBlock"},
                {"ComboBox","ComboBox"},
                {"Datagrid","Datagrid"}
                    
            };
            // Json.NET writes the dictionary as a single JSON object with one property per key,
            // not as an array of pairs.
            var s = JsonConvert.SerializeObject(json);
            var result = Request.CreateResponse(HttpStatusCode.OK);
            result.Content = new StringContent(s, Encoding.UTF8, "application/json");
            return result;
        }
    }
}
