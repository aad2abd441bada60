/*
 * Adds menu button MHO133, a Mutual Sale report entry in group MHO9, then records this migration's
 * number in OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022030901
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // The insert has no column list, so its 21 values must match the MenuButtons
                    // columns in order and count; nothing here checks whether MHO133 already
                    // exists before inserting it.
                    var query11 = @"Insert into MenuButtons Values('MHO133','btnMutualSale','Mutual Sale','S','report.png','','M','AccountsBooks','MHO9','Report','','','','','','Pag_ReportLedger','',345,133,'MHO',1)";
                    conn.Execute(query11);

                    var query = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
