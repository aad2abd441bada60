/*
 * Creates the OblazoMigrations table, whose integer Upto column the later migrations use to record
 * the last step applied.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022012601
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    db.Execute("Create Table OblazoMigrations(Upto int)");
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as the table already existing, is rethrown with this class
                // name; only the original message is carried over.
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
