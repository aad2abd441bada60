/*
 * Adds a BatchNo text column of up to 255 characters to both the VoucherMetas and StocksBooks
 * tables.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022012705
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // ALTER TABLE fails if the column already exists, so running this step twice
                    // ends in the wrapped Migration Error.
                    db.Execute("ALTER TABLE VoucherMetas ADD BatchNo varchar(255); ");
                    db.Execute("ALTER TABLE StocksBooks ADD BatchNo varchar(255); ");
                    // Reached only if both ALTER statements succeed.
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
