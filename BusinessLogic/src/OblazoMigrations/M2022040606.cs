/*
 * Adds a ControlRooms setting for HSN in the invoice summary, then records this migration's number
 * in Upto. The choices are stored as one pipe-separated string, with Yes selected. No existence
 * check is made, so each run inserts another row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022040606
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Need HSN in Invoice Summary','Yes|No','Yes')");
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
