/*
 * Renames the MHO125 menu button to the Tally import entry, with a new alias and page.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020201
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // If no row has Id MHO125, the update touches nothing and raises no error, so
                    // the marker still advances.
                    db.Execute("Update MenuButtons set Name = 'btnTallyConnImport' , Alias = 'Import From Tally' , PageName = 'VImportTallyconn' where Id = 'MHO125'");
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
