/*
 * Adds a ControlRooms setting for credit limits, then records this migration's number in Upto. It
 * offers Yes or No as one pipe-separated string and starts at No. Each run inserts a new row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022040607
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Credit Limit Required','Yes|No','No')");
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
