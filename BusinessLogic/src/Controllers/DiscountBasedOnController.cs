/*
 * Serves a fixed list of discount bases over HTTP GET as a JSON object, with no database access.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Text;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class DiscountBasedOnController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetDiscountBasedOn()
        {
            // Each key equals its value, so the body is {"Percentage":"Percentage","Per Unit":"Per
            // Unit"}. Adding an entry here changes the output directly.
            Dictionary<String, String>  dic= new Dictionary<string, string>()
            {
              { "Percentage", "Percentage" },
              { "Per Unit", "Per Unit" }
            };
            string jsonString = JsonConvert.SerializeObject(dic);
            HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
            // The JSON string is set as the body by hand with UTF-8 and application/json, so it is
            // sent as written and not re-serialized.
            Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
            return Response2;
        }
    }
}
