/*
 * Carries a firm's books forward into a new financial year by restoring an uploaded backup as a
 * new database and clearing its transactions. The request body is a list of strings: the first
 * element is a Base64 zip holding the backup, and the last element is the current database name.
 * That name sets the temp file names, the attached .mdf and the new database name. The current
 * database supplies the year start, which sets the old and new year codes and the new business
 * dates. The reply is a Base64 string of the business name and encoded connection credentials.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class NewFinancialYearController : ApiController
    {
        [HttpPost]
        public HttpResponseMessage PostBackup([FromBody] List<string> list)
        {
            try
            {
                var ClientUSID = Request.Headers.GetValues("ClientUSID").FirstOrDefault();

                var lastName = list.LastOrDefault();
                // The last list element goes into file paths and into the connection string built
                // below. Rejecting ".", "..", invalid file-name characters and ';' keeps it a
                // single file name and keeps it from adding connection-string keywords.
                if (string.IsNullOrEmpty(lastName) || lastName == "." || lastName == ".." || lastName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || lastName.IndexOfAny(new[] { '\\', ';' }) >= 0)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid Name");
                }
                // The new year follows the year of the firm being carried forward, e.g. "2122" becomes "2223".
                DateTime start;
                using (var current = new System.Data.SqlClient.SqlConnection(Utility.GetDbConnectionString(Request)))
                {
                    // The start date comes from the database this request is already bound to, not
                    // from the uploaded backup.
                    start = Utility.StartDate(current).ToDate();
                }
                // The code is the two-digit year of the start followed by the two-digit year after
                // it. A start of 1 April 2021 gives oldYear "2122" and newYear "2223".
                string oldYear = start.ToString("yy") + start.AddYears(1).ToString("yy");
                string newYear = start.AddYears(1).ToString("yy") + start.AddYears(2).ToString("yy");

                // For a name of "Shop2122" uploaded in April, the zip is written to Temp\Shop2122
                // M04.zip, relative to the process's current directory.
                string path = "Temp\\" + list.LastOrDefault() + " M" + DateTime.Now.ToString("MM") + ".zip";
                if (Directory.Exists(path))
                {
                    Directory.Delete(path);
                }
                File.WriteAllBytes(path, Convert.FromBase64String(list.FirstOrDefault()));
                // The archive is expected to contain Temp\<name>.bak, which both RESTORE
                // statements read. ExtractToDirectory throws if an entry's target file already
                // exists in Temp, and the catch then deletes that .bak.
                System.IO.Compression.ZipFile.ExtractToDirectory(path, "Temp\\");
                File.Delete(path);
                List<DataName> MyListFile = new List<DataName>();

                // The new name drops every occurrence of oldYear and appends newYear, so
                // "Shop2122" becomes "Shop2223" and "Shop" becomes "Shop2223". An existing .mdf of
                // that name stops the carry-forward before anything is restored.
                if (File.Exists(Directory.GetCurrentDirectory() + "\\Data\\" + list.LastOrDefault().Replace(oldYear, "") + newYear + ".mdf"))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest, "Already Exist");
                }
                // FILELISTONLY returns one row per file in backup set 1. Type is "D" for a data
                // file and "L" for a log file, which the restore below uses to choose its MOVE
                // sources.
                var query = "RESTORE FILELISTONLY FROM DISK = @disk with file = 1";
                var connectionString = Utility.GetDbServer() + ";AttachDbFilename=" + Directory.GetCurrentDirectory() + "\\Data\\" + (list.LastOrDefault()) + ".mdf;";
                var DBName = "";
                using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
                using (var cmd = new System.Data.SqlClient.SqlCommand(query, connection))
                {
                    cmd.Parameters.AddWithValue("@disk", Directory.GetCurrentDirectory() + "\\Temp\\" + list.LastOrDefault() + ".bak");
                    connection.Open();
                    var rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        MyListFile.Add(new DataName()
                        {
                            LogicalName = rdr["LogicalName"].ToString(),
                            PhysicalName = rdr["PhysicalName"].ToString(),
                            Type = rdr["Type"].ToString()
                        });
                    }
                    connection.Close();
                }
                var destinationPath = Directory.GetCurrentDirectory() + "\\Data\\" + list.LastOrDefault().Replace(oldYear, "") + newYear;
                DBName = list.LastOrDefault().Replace(oldYear, "") + newYear;
                query = "RESTORE DATABASE @dbName FROM DISK = @disk WITH MOVE @dataName TO @dataPath , MOVE @logName TO @logPath";

                using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
                using (var cmd = new System.Data.SqlClient.SqlCommand(query, connection))
                {
                    cmd.Parameters.AddWithValue("@dbName", DBName);
                    cmd.Parameters.AddWithValue("@disk", Directory.GetCurrentDirectory() + "\\Temp\\" + list.LastOrDefault() + ".bak");
                    // If the backup lists no "D" or "L" row, FirstOrDefault yields null and
                    // reading LogicalName throws, which ends in the 500 reply from the catch.
                    cmd.Parameters.AddWithValue("@dataName", MyListFile.Where(x => x.Type == "D").FirstOrDefault().LogicalName);
                    cmd.Parameters.AddWithValue("@dataPath", destinationPath + ".mdf");
                    cmd.Parameters.AddWithValue("@logName", MyListFile.Where(x => x.Type == "L").FirstOrDefault().LogicalName);
                    cmd.Parameters.AddWithValue("@logPath", destinationPath + "_log" + ".ldf");
                    connection.Open();
                    // The whole old-year database is copied under the new name, with its data and
                    // log files placed at Data\<new name>.mdf and Data\<new name>_log.ldf.
                    cmd.ExecuteNonQuery();
                    connection.Close();
                }
                File.Delete(Directory.GetCurrentDirectory() + "\\Temp\\" + list.LastOrDefault() + ".bak");

                // Pooling=False makes the physical connection close on dispose instead of
                // returning to the pool.
                connectionString = Utility.GetDbServer() + ";AttachDbFilename=" + Directory.GetCurrentDirectory() + "\\Data\\" + DBName + ".mdf;Pooling=False;";
                string encodedString = "";
                string BusinessName = "";
                using (var conn = new System.Data.SqlClient.SqlConnection(connectionString))
                {
                    // Transaction tables are emptied and ledger balances are reset to zero. Master
                    // rows such as ledgers and businesses are kept for the new year.
                    conn.Execute("Truncate table AccountsBooks");
                    conn.Execute("Truncate table Adjustments");
                    conn.Execute("Truncate table StocksBooks");
                    conn.Execute("Truncate table VoucherFooters");
                    conn.Execute("Truncate table VoucherMetas");
                    conn.Execute("Truncate table Orders");
                    conn.Execute("Delete from Vouchers");
                    conn.Execute("Truncate table ITCs");
                    conn.Execute("Update Ledgers set BalanceA = 0, BalanceB = 0, ClosingA = '', ClosingB = ''");

                    // For a start of 1 April 2021 this stores StartDate 20220401, EndDate 20230331
                    // and FreezingUpto 20220331, all as yyyyMMdd integers.
                    conn.Execute("Update Businesses set StartDate = @StartDate,EndDate = @EndDate,FreezingUpto = @FreezingUpto", new { StartDate = int.Parse(start.AddYears(1).ToString("yyyyMMdd")), EndDate = int.Parse(start.AddYears(2).AddDays(-1).ToString("yyyyMMdd")), FreezingUpto = int.Parse(start.AddYears(1).AddDays(-1).ToString("yyyyMMdd")) });

                    string dbServer = "Data";
                    string dbName = DBName + ".mdf";
                    string dbPassword = "<DB_PASSWORD>";
                    string dbUser = "sa";
                    string locationId = "SER";
                    bool IsAPI = false;

                    dbCredentials internalDbCredentials = new dbCredentials();
                    internalDbCredentials.dbType = LorbenexDBType.Sqlserver;
                    internalDbCredentials.dbName = dbName;
                    internalDbCredentials.dbPwd = dbPassword;
                    internalDbCredentials.dbServer = dbServer;
                    internalDbCredentials.dbUser = dbUser;
                    internalDbCredentials.locId = locationId;
                    internalDbCredentials.IsAPI = IsAPI;

                    // The encoded credentials point at the new .mdf in the Data folder.
                    encodedString = internalDbCredentials.GetEncode();

                    BusinessName = conn.ExecuteScalar<string>("Select Name from Businesses");
                }
                // The body is Base64 of "BusinessName:encoded". A client must decode it and split
                // it at the first colon.
                var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(BusinessName + ":" + encodedString);
                var test = System.Convert.ToBase64String(plainTextBytes);
                var reply = Request.CreateResponse(HttpStatusCode.OK);
                reply.Content = new StringContent(test);
                return reply;
            }
            catch (Exception e)
            {
                // The extracted backup is removed even on failure so a retry can extract again.
                File.Delete(Directory.GetCurrentDirectory() + "\\Temp\\" + list.LastOrDefault() + ".bak");

                // The message of the deepest exception is returned, looking at most two levels in,
                // so SQL errors wrapped by the data layer surface to the caller.
                if (e.InnerException != null)
                {
                    if (e.InnerException.InnerException != null)
                    {
                        return Request.CreateResponse(HttpStatusCode.InternalServerError, e.InnerException.InnerException.Message);
                    }
                    return Request.CreateResponse(HttpStatusCode.InternalServerError, e.InnerException.Message);
                }
                return Request.CreateResponse(HttpStatusCode.InternalServerError, e.Message);
            }
        }
    }
}
