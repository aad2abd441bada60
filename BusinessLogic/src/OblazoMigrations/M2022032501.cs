/*
 * Sets DisplayClause of menu button MHO51 to the comma-separated pair 'Feature,SelectedValue',
 * then stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022032501
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // An Id with no row updates nothing and raises no error, so on a database
                    // without MHO51 this step does nothing yet still advances Upto.
                    var query1 = "Update MenuButtons set DisplayClause = 'Feature,SelectedValue' where Id = 'MHO51'";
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
