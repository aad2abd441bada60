using Dapper;
using System;
using System.Data.SqlClient;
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
    }

    public class DataName
    {
        public string LogicalName { get; set; }
        public string PhysicalName { get; set; }
        public string Type { get; set; }
    }
}
