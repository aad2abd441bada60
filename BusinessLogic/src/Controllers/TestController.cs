/*
 * Anonymous endpoint, open to any origin through CORS, that answers a GET with 200 and text giving
 * the absolute URI the request arrived at.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    [AllowAnonymous]
    public class TestController : ApiController
    {
        public HttpResponseMessage Get()
        {
            return Request.CreateResponse(HttpStatusCode.OK, "API is Hosted at "+Request.RequestUri.AbsoluteUri);
        }
    }
}
