/*
 * Adds an "Agent Wise Outstanding" report button, MHO132, to MenuButtons and advances the recorded
 * migration level to 2022021701.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022021701
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // The insert names no columns, so its 21 values must match the table's column
                    // count and order.
                    conn.Execute("Insert into MenuButtons Values('MHO132','btnAgentWiseOutstanding','Agent Wise Outstanding','S','report.png','','','AccountsBooks','MHO4','Report','','','','','','Pag_ReportLedger','',38,132,'MHO',1)");
                    conn.Execute("Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception e)
            {
                // Only the original error's message is kept, prefixed with the class name.
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
