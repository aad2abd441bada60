/*
 * Adds a WhatsappGpId column to Ledgers and a 'Group Whatsapp Required' switch to ControlRooms
 * that defaults to No, then stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022031001
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // No transaction is opened, so if the ControlRooms insert fails the new column
                    // stays and Upto does not advance; a rerun then fails at this ALTER because
                    // the column exists.
                    var query1 = "ALTER TABLE Ledgers ADD WhatsappGpId varchar(255); ";
                    conn.Execute(query1);

                    // PossibleValues holds the choices separated by |, and the default No is one
                    // of them.
                    var query = "Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Group Whatsapp Required','Yes|No','No')";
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
