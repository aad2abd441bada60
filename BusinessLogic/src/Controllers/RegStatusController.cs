/*
 * Returns a fixed JSON object that maps three registration kinds to short status labels, without
 * database access.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class RegStatusController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetRegStatus()
        {
            // Full names are the keys and short labels the values, so for example Composition
            // Dealer maps to Composition and Regular Registration maps to Registered.
            var RegStatuss = new Dictionary<string, string>
                    {
                        { "Regular Registration", "Registered" }, { "Unregistered", "Unregistered" }, { "Composition Dealer", "Composition"}
                    };
            var jsonRegStatus = Newtonsoft.Json.JsonConvert.SerializeObject(RegStatuss);

            var resp = Request.CreateResponse(HttpStatusCode.OK);
            resp.Content = new StringContent(jsonRegStatus, Encoding.UTF8, "application/json");
            return resp;
        }
    }
}
