/*
 * Adds a ControlRooms setting that picks a field for the customer/supplier report, then records
 * this migration's number in Upto. The three choices are joined by pipes, and the selected value
 * is the first of them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022040801
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Field Required In Customer/Supplier Report','Item Name|Remark 1|Remark 2','Item Name')");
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
