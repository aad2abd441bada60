/*
 * Sets CmsnAmt to zero on Vouchers, filling the column the previous migration added.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022012707
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // With no WHERE clause, every row is overwritten, including any commission
                    // already stored.
                    db.Execute("Update Vouchers set CmsnAmt = 0; ");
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
