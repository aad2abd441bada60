/*
 * Creates the AuditTrails table, then stamps OblazoMigrations.Upto; M2022033101 later adds a
 * UserId column to it.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022033001
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Date and Time are int columns and the two voucher payloads are
                    // nvarchar(MAX); ID is NOT NULL with no key, identity or default, so inserts
                    // must supply it. CREATE TABLE fails if AuditTrails already exists.
                    var query1 = @"CREATE TABLE AuditTrails (ID int NOT NULL,Date int,VoucherId nvarchar(50),Action nvarchar(50),Time int,VoucherJson1 nvarchar(MAX),VoucherJson2 nvarchar(MAX)); ";
                    conn.Execute(query1);

                    var query3 = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query3);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
