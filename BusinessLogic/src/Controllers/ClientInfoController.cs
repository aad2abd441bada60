/*
 * Looks up a client's firms by the ClientId request header, reading a JSON list from a per-client
 * text file under CustCode. On a hit, it saves the request headers, minus three credential
 * headers, to FirmInfo.txt and returns the firms as value/key pairs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Newtonsoft.Json;
using System.IO;
using System.Net.Http.Headers;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    [AllowAnonymous]
    public class ClientInfoController : ApiController
    {
        /// <summary>
        /// Shared by all requests so that concurrent calls take turns writing FirmInfo.txt.
        /// </summary>
        private static readonly object firmInfoLock = new object();

        public HttpResponseMessage Get()
        {
            var clientID = Request.Headers.GetValues("ClientId").FirstOrDefault();
            // Ids with characters that are invalid in file names, or with backslashes, get a 404,
            // so an id such as "x/y" is never used in the path.
            if (clientID != null && (clientID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || clientID.Contains("\\")))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound, new {message ="Invalid ClientId" });
            }
            var url = Path.Combine("CustCode", clientID + ".txt");

            if (File.Exists(@url))
            {
                var content = File.ReadAllText(@url);
                var details = JsonConvert.DeserializeObject<List<FirmFile>>(content);
                foreach (var credential in new[] { "Authorization", "Auth", "Password" }) Request.Headers.Remove(credential);
                string headers = JsonConvert.SerializeObject(Request.Headers.ToString());
                // Each call overwrites the file, so it holds only the latest request's headers.
                lock (firmInfoLock) File.WriteAllText("FirmInfo.txt", headers);
                // BusinessName becomes value and DbKey becomes key, and Url is left out of the
                // response.
                return Request.CreateResponse(HttpStatusCode.OK,
                    details.Select(o => new { value = o.BusinessName, key = (o.DbKey) }));
            }
            else
            {
                return Request.CreateResponse(HttpStatusCode.NotFound, new {message ="Invalid ClientId" });
            }
        }
    }
    public class FirmFile
    {
        public string BusinessName { get; set; }
        public string DbKey { get; set; }
        public string Url { get; set; }
    }
}
