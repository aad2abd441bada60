/*
 * Adds a Pre-Printed Envelope feature to ControlRooms; unlike the other Yes or No features here,
 * it defaults to Yes.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022020701
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    db.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Pre-Printed Envelope','Yes|No','Yes')");
                    // Moves Upto to 2022020701 only after the insert succeeds.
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
