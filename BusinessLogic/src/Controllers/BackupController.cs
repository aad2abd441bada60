/*
 * One action turns the database selected by the request headers into a zipped backup returned in
 * the reply body. Any failure along the way becomes a 400 carrying the exception message.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using BusinessLogic.Models;
using System.Web.Http.Cors;
using System.Web;
using System.Net.Http.Headers;

namespace BusinessLogic.Controllers
{
    [EnableCorsAttribute("*", "*", "*")]
    public class BackupController : ApiController
    {
        /// <summary>
        /// Backs the firm's database up to Temp\&lt;name&gt;.bak, zips it and returns
        /// [base64 of the zip, name], name being the database file's name without ".mdf", as
        /// NewFinancialYear restores it.
        /// </summary>
        public HttpResponseMessage GetBackup()
        {
            try
            {
                string connStr = Utility.GetDbConnectionString(Request);
                // The DbKey header holds an encrypted JSON credential; only its dbName is used
                // here, to name the folder, the backup file and the zip.
                dbCredentials dbCredentials = JsonConvert.DeserializeObject<dbCredentials>(Utility.DecryptString(Request.Headers.GetValues("DbKey").First()));
                string name = Path.GetFileNameWithoutExtension(dbCredentials.dbName);
                string folder = Directory.GetCurrentDirectory() + "\\Temp\\" + name;
                Directory.CreateDirectory(folder);
                using (var db = new SqlConnection(connStr))
                {
                    // The database name comes from DB_NAME() on the open connection, and WITH INIT
                    // overwrites any backup set already in that file. The SQL Server instance
                    // resolves the disk path, so it must reach the same folder this process zips
                    // next.
                    db.Execute("BACKUP DATABASE @dbName TO DISK = @disk WITH INIT", new { dbName = db.ExecuteScalar<string>("Select DB_NAME()"), disk = folder + "\\" + name + ".bak" });
                }
                string zipPath = folder + ".zip";
                // CreateFromDirectory throws if the zip already exists, which ends in the 400
                // reply.
                ZipFile.CreateFromDirectory(folder, zipPath);
                var backup = new List<string> { Convert.ToBase64String(File.ReadAllBytes(zipPath)), name };
                File.Delete(zipPath);
                Directory.Delete(folder, true);
                return Request.CreateResponse(HttpStatusCode.OK, backup);
            }
            catch (Exception ex)
            {
                return Request.CreateResponse(HttpStatusCode.BadRequest, ex.Message);
            }
        }
    }

    public class DataName
    {
        public string LogicalName { get; set; }
        public string PhysicalName { get; set; }
        public string Type { get; set; }
    }
}
