/*
 * Fills the two columns added by M2022032101 from existing permissions, setting
 * AllowCreditNoteSimple from each user's Sales value and AllowDebitNoteSimple from Purchase.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022032102
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // The columns must already exist, so this has to run after M2022032101; with
                    // no WHERE clause every UserInfoes row is overwritten, e.g. a user with Sales
                    // = 1 gets AllowCreditNoteSimple = 1.
                    var query1 = "Update UserInfoes set AllowCreditNoteSimple = Sales; ";
                    conn.Execute(query1);

                    var query2 = "Update UserInfoes set AllowDebitNoteSimple = Purchase; ";
                    conn.Execute(query2);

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
