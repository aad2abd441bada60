/*
 * Moves menu button MHO131 into group MHO7, then stamps OblazoMigrations.Upto with this class's
 * number so the step counts as applied.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022030701
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    var query1 = "Update MenuButtons set UiMenuGroupId = 'MHO7' where Id = 'MHO131'";
                    conn.Execute(query1);

                    // Replace strips every M from the class name, giving 2022030701, which goes
                    // into the SQL unquoted as a number; it runs last, so Upto only advances once
                    // the update above has succeeded.
                    var query2 = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query2);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
