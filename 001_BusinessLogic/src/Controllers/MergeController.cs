using System;
using System.Net;
using System.Net.Http;
using System.Data.SqlClient;
using System.Web.Http;
using System.Linq;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Dynamic;
using BusinessLogic.Models;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public partial class MergeController : ApiController
    {
        // GET: api/Merge/5
        public HttpResponseMessage Get(string id)
        {
            switch (id)
            {
                case "City":
                    string toMergeCity = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithCity = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    return City(toMergeCity, mergewithCity);
                case "Ledger":
                    string toMergeLeger = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithLeger = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    string keepLedger = Request.Headers.Contains("Keep") ? Request.Headers.GetValues("Keep").FirstOrDefault() : "No";
                    return Ledger(toMergeLeger, mergewithLeger,keepLedger);
                case "Item":
                    string toMergeItem = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithItem = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    return Item(toMergeItem, mergewithItem);
                default:
                    return Request.CreateResponse(HttpStatusCode.NoContent, id + " report does not exist.");
            }
        }


    }
}
