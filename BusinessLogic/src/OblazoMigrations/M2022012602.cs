/*
 * Seeds the migration marker row and adds a Batch No entry to MetaSettings.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022012602
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // Adds the only marker row, recording the table-creating step; the later
                    // Update statements have no WHERE clause and change this row.
                    db.Execute("Insert into OblazoMigrations(Upto) Values(2022012601)");
                    db.Execute("Insert into MetaSettings(Name,DisplayName,ControlName,PropertyName,UIDisplayIndex,GridDisplayIndex,UIWidth,GridWidth,FocusRequired,TotalRequired,IsReleased,DefaultValue,ReadOnly) values('Batch No','BatchNo','txtBatchNo','BatchNo',0,0,0,0,1,0,1,0,0)");
                    // Removing the M gives the marker, so M2022012602 becomes 2022012602, which
                    // fits an int. This runs last, so Upto advances only after the statements
                    // above succeed.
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
