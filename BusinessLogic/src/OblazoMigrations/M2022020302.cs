/*
 * Fills the two columns added by the previous migration with zero for every Vouchers row.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020302
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    db.Execute("Update Vouchers set ClearPurchaseSauda = 0; ");
                    db.Execute("Update Vouchers set ClearSaleSauda = 0; ");
                    // Records 2022020302 only after both updates succeed.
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
