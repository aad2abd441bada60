/*
 * Adds a UserId varchar(255) column to AuditTrails, so it must run after M2022033001 creates that
 * table, then stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022033101
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Existing audit rows get NULL for UserId; a rerun fails here because the
                    // column already exists, before Upto is touched.
                    var query1 = "ALTER TABLE AuditTrails ADD UserId varchar(255); ";
                    conn.Execute(query1);

                    var query3 = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query3);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
