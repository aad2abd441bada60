/*
 * Adds two ControlRooms features: Barcode Name with no option list and the value Barcode, and Auto
 * Batch No required defaulting to No.
 */
using System;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022012603
    {
        public void Execute(string connStr)
        {
            try
            {
                using (System.Data.IDbConnection db = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    db.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Barcode Name','','Barcode')");
                    // PossibleValues holds the choices as one |-separated text, and SelectedValue
                    // must be one of them.
                    db.Execute("Insert into ControlRooms([Feature],[PossibleValues],[SelectedValue]) values('Auto Batch No required','Yes|No','No')");
                    // Marker update comes last, so it records 2022012603 only after both inserts
                    // succeed.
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
