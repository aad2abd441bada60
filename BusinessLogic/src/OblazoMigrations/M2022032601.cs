/*
 * Copies each branch's ContactPerson value into SmtpPassword across all of Branches, then stamps
 * OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022032601
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Without a WHERE clause every row's SmtpPassword is overwritten, including
                    // ones already set, and a NULL ContactPerson leaves SmtpPassword NULL.
                    var query1 = "Update Branches set SmtpPassword = ContactPerson";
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
