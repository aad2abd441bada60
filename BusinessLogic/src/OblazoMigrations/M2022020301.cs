/*
 * Adds two integer columns, ClearPurchaseSauda and ClearSaleSauda, to Vouchers; the following
 * migration sets both to zero.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020301
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // Each ALTER runs separately, so if the second fails, the first column stays
                    // added while Upto is not advanced.
                    db.Execute("ALTER TABLE Vouchers ADD ClearPurchaseSauda int; ");
                    db.Execute("ALTER TABLE Vouchers ADD ClearSaleSauda int; ");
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
