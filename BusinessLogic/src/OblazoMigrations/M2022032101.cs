/*
 * Adds two integer columns, AllowCreditNoteSimple and AllowDebitNoteSimple, to UserInfoes, then
 * stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022032101
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Existing rows get NULL in the new columns until M2022032102 copies values
                    // into them. If the second ALTER fails, the first column stays, and a rerun
                    // fails here because it already exists.
                    var query1 = "ALTER TABLE UserInfoes ADD AllowCreditNoteSimple integer; ";
                    conn.Execute(query1);

                    var query2 = "ALTER TABLE UserInfoes ADD AllowDebitNoteSimple integer; ";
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
