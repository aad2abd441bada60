/*
 * Adds a 'Deduct Free Weight' setting to ControlRooms with the choices Net and Per Quintal,
 * defaulting to Net, then stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022040601
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Only the three named columns get values, and nothing here checks whether a
                    // row for this Feature already exists, so a rerun inserts it again.
                    var query = "Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Deduct Free Weight','Net|Per Quintal','Net')";
                    conn.Execute(query);

                    var query2 = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query2);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
