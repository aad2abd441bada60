/*
 * Sets the ordering clause of menu button MHO104 to rec.ItemsName, then stamps
 * OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022040402
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // The column is written in lower case; SQL Server still finds it under a
                    // case-insensitive collation. An Id with no row updates nothing and raises no
                    // error.
                    var query1 = "Update MenuButtons set orderbyclause = 'rec.ItemsName' where Id = 'MHO104'";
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
