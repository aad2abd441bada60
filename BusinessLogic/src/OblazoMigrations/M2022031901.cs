/*
 * Adds a New Financial Year utility button, Id MHO136, to menu group MHO5, then stamps
 * OblazoMigrations.Upto with this class's number.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022031901
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Unlike the report buttons in the other migrations, this row has 'L' and
                    // 'Utility' in the fourth and tenth positions and NewFY.png as its image;
                    // positions follow the MenuButtons column order.
                    var query11 = @"Insert into MenuButtons Values('MHO136','btnNewFY','New Financial Year','L','NewFY.png','','M','AccountsBooks','MHO5','Utility','','','','','','Pag_ReportLedger','',80,136,'MHO',1)";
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
