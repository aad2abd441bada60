/*
 * Adds one MenuButtons row, MHO146 'Customer Brokerage', and records this migration's number.
 */
using BusinessLogic.Controllers;
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Http;

namespace BusinessLogic.OblazoMigrations
{
    class M2022042103
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connStr))
                {
                    // The insert lists no columns, so its 21 values must match the table's column
                    // count and order; a schema change there makes this statement fail.
                    db.Execute("Insert into MenuButtons Values('MHO146','btnCustomerbrokerage','Customer Brokerage','S','report.png','','','AccountsBooks','MHO7','Report','','','','','','Pag_ReportLedger','',251,146,'MHO',1)");

                    // This runs only after the insert succeeds, so a failed insert leaves Upto
                    // unchanged.
                    var ms = db.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception migError)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + migError.Message);
            }
        }
    }
}
