/*
 * Adds a nullable int column CheckCreditLimit to Userinfoes and records this migration's number.
 */
using BusinessLogic.Controllers;
using BusinessLogic.Models;
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Net.Http;
using System.Web;
namespace BusinessLogic.OblazoMigrations
{
    class M2022042101
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection db = new SqlConnection(connStr))
                {
                    // Existing rows get NULL in the new column, and M2022042102 later sets them to
                    // 1. Running this twice fails because the column already exists.
                    db.Execute("Alter Table Userinfoes Add CheckCreditLimit int");

                    // The number recorded is 2022042101.
                    var ms = db.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception migError)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + migError.Message);
            }
        }
    }
}
