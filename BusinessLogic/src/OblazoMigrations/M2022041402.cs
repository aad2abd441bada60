/*
 * Adds two ControlRooms settings, TCS Required and TDS Required, each offering Yes or No and
 * starting at Yes, then records the migration number in Upto. If the second insert fails, the
 * first row stays and Upto still holds the previous number.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022041402
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('TCS Required','Yes|No','Yes')");
                    con.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('TDS Required','Yes|No','Yes')");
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
