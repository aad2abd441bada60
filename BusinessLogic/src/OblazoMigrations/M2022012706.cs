/*
 * Adds a CmsnAmt money column to Vouchers. Existing rows get no value here; the next migration
 * sets them to zero.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022012706
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    db.Execute("ALTER TABLE Vouchers ADD CmsnAmt money; ");
                    // Records 2022012706 so that this ALTER is not attempted again.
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
