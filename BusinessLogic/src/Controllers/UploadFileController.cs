/*
 * Stores and returns one attached document per row of the Vouchers table. PostFile decodes a
 * base64 body and writes it into a Documents folder under the process's current directory, naming
 * it from today's date, the voucher's formatted number and an Extension header. It then saves that
 * name in the voucher's UploadFile column. GetFile reads the name back from the same row and
 * returns the name together with the file's bytes. Each action opens its own connection and turns
 * any exception into a 400 reply carrying the message.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using BusinessLogic.Models;
using Dapper;
using System.IO;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UploadFileController : ApiController
    {
        [HttpGet]
        public HttpResponseMessage GetFile(string id)
        {
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                try
                {
                    var vMaster = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                    // If no voucher matches, vMaster is null and this line throws, as does a
                    // missing file; the catch reports either case as 400 "No File Exist." followed
                    // by the exception message.
                    byte[] bytes = File.ReadAllBytes(Directory.GetCurrentDirectory() + "\\Documents\\" + vMaster.UploadFile);
                    var objS = new StoredFile<string, byte[]>(vMaster.UploadFile, bytes);
                    return Request.CreateResponse(HttpStatusCode.OK, objS);
                }
                catch (Exception e2)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, ("No File Exist. " + e2.Message));
                }
            }
        }
        [HttpPost]
        public HttpResponseMessage PostFile(string id, [FromBody] string Base64File)
        {
            using (var con = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                try
                {
                    // Only the last path segment of the Extension header is kept and appended as
                    // given. A request without the header throws here and gets a 400.
                    string ext = Path.GetFileName(Request.Headers.GetValues("Extension").FirstOrDefault());
                    var vMaster = con.Query<Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
                    var stream = new MemoryStream(Convert.FromBase64String(Base64File));
                    var bytes = stream.ToArray();
                    // The relative "Documents" resolves against the current directory, the same
                    // folder the absolute paths below build.
                    if (!Directory.Exists("Documents"))
                    {
                        Directory.CreateDirectory("Documents");
                    }
                    // The name is the eight-digit yyyyMMdd date, then the formatted number with
                    // slashes turned into hyphens (A/12 becomes A-12), then ext. A null
                    // FormatedNumber adds nothing, and a second upload for the same voucher on the
                    // same day reuses the name and overwrites the file.
                    string fileName = int.Parse(DateTime.Now.Date.ToString("yyyyMMdd")).ToString() + vMaster.FormatedNumber?.Replace("/", "-") + ext;
                    File.WriteAllBytes(Directory.GetCurrentDirectory() + "\\Documents\\" + fileName, bytes);
                    vMaster.UploadFile = fileName;
                    con.Execute("Update Vouchers set UploadFile=@UploadFile where Id = @Id", new { UploadFile = vMaster.UploadFile, Id = id });

                    return Request.CreateResponse(HttpStatusCode.OK, "Upload Successfully");
                }
                catch (Exception e)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, e.Message);
                }
            }
        }
    }
}
