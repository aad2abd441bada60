/*
 * Adds a Weight column of the SQL Server money type to ProductionMetas and stamps
 * OblazoMigrations.Upto; unlike most classes here, this one is public.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022040401
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // money is fixed-point with four decimal places, so weights are kept to
                    // 0.0001; existing rows get NULL.
                    var query1 = "ALTER TABLE ProductionMetas ADD Weight money; ";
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
