/*
 * Returns a fixed table of size codes and their display names as a JSON object on HTTP GET, with
 * CORS open to any origin, header and method.
 */
using System.Web.Http;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public class SizeController : ApiController
    {

        [HttpGet]
        public HttpResponseMessage GetSize()
        {
            // Keys are the codes and values the labels, so the body is {"L":"Large","S":"Small"}.
            var items = new Dictionary<string, string>()
            {
                {"L","Large"},
                {"S","Small"}
            };

            var json = JsonConvert.SerializeObject(items);
            var response = Request.CreateResponse(HttpStatusCode.OK);
            response.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

            return response;
        }

    }
}
