/*
 * Adds an Auto Add Items feature to ControlRooms with Yes and No as choices, defaulting to No.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020501
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    db.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Auto Add Items','Yes|No','No')");
                    // Moves Upto to 2022020501 only after the insert succeeds.
                    db.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
