/*
 * Adds menu button MHO131, a Register report under AccountsBooks with parent MHO4.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020202
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // The insert has no column list, so its 21 values must match the MenuButtons
                    // column order and count; a column added to that table would make this insert
                    // fail.
                    db.Execute("Insert into MenuButtons Values('MHO131','btnRegister','Register','S','report.png','','','AccountsBooks','MHO4','Report','','','','','','Pag_ReportLedger','',37,131,'MHO',1)");
                    db.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
