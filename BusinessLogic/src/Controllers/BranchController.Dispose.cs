/*
 * Gives BranchController its Dispose override: it builds a SqlConnection from the connection
 * string Utility derives from the current Request, disposes that connection when disposing is
 * true, and calls base.Dispose while still inside the using block.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class BranchController : ApiController
    {


        protected override void Dispose(bool disposing)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (disposing)
                {
                    db.Dispose();
                }
                base.Dispose(disposing);
            }
        }

    }
}
