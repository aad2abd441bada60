/*
 * Adds a TAN text column of up to 255 characters to the Ledgers table.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020901
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // Fails if Ledgers already has a TAN column, and the catch below rethrows that
                    // failure.
                    db.Execute("ALTER TABLE Ledgers ADD TAN varchar(255); ");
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
