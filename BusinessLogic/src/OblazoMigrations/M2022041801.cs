/*
 * Adds a varchar(255) column CashAdhaarNo to Vouchers, then records the migration number in Upto.
 * Existing rows get NULL in the new column. A second run fails because the column already exists,
 * and that error is rethrown with the class name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022041801
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("ALTER TABLE Vouchers ADD CashAdhaarNo varchar(255); ");
                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
