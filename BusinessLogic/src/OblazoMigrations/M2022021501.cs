/*
 * Adds a "Default Ship To Option" setting and a DefaultShipTo column on Ledgers that must hold
 * another ledger's Id, then records this migration as applied.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022021501
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    conn.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Default Ship To Option','Yes|No','No')");
                    // Runs after the insert with no transaction, so if this ALTER fails, the
                    // ControlRooms row stays.
                    conn.Execute("ALTER TABLE Ledgers ADD DefaultShipTo nvarchar(128), FOREIGN KEY(DefaultShipTo) REFERENCES Ledgers(Id); ");
                    // Upto gets the class name without its M (2022021501) as an unquoted number;
                    // this runs last, so it runs only if both changes succeed.
                    conn.Execute("Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
