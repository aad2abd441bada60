/*
 * Gives RateOn the value Nug on every item where it is null, leaves other items unchanged, and
 * then records the migration number in Upto. A second run only touches rows that have become null
 * since the first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022041401
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Update [Items] set [RateOn] = 'Nug' where RateOn is null ");                    
                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
