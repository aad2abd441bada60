/*
 * Points the MetaSettings row named Amount at control txtMetaAmount, then records the migration
 * number in Upto. It matches by Name, so every row named Amount is changed, and a rerun writes the
 * same value again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022041301
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Update [MetaSettings] set [ControlName] = 'txtMetaAmount' where Name = 'Amount'");                    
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
