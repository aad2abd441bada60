/*
 * Declares a Web API controller that allows cross-origin requests from any origin but has no
 * actions, so it serves no endpoints.
 */
using BusinessLogic.Models;
using System.Net.Http;
using Dapper;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  public class EInvoiceController : ApiController
  {
  }
}
