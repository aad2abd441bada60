/*
 * Changes LedgerMaster from 1 to 4 for every UserInfoes row that holds 1, leaving other values
 * alone, then stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022032103
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // A rerun finds no rows still at 1, so it changes nothing; afterwards a user
                    // who was already at 4 looks the same as one moved up from 1.
                    var query1 = "Update UserInfoes set LedgerMaster = 4 where LedgerMaster = 1; ";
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
