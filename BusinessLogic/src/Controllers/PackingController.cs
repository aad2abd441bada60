/*
 * Returns a fixed JSON object that maps packing weights to display labels, without touching the
 * database.
 */
using BusinessLogic.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class PackingController : ApiController
	{
		[HttpGet]
		public HttpResponseMessage GetPacking()
		{
			// The body serializes as {"50":"50 Kg","100":"100 Kg"}, with weight keys and labelled
			// values.
			var packets = new Dictionary<string, string>
                    {
                        { "50", "50 Kg" },
                        {"100", "100 Kg" }
                    };
			var jsonPackets = JsonConvert.SerializeObject(packets);

			var resp = Request.CreateResponse(HttpStatusCode.OK);
			resp.Content = new StringContent(jsonPackets, Encoding.UTF8, "application/json");
			return resp;


		}
	}
}
