/*
 * Adds two report buttons to menu group MHO7, a T-format profit and loss and a T-format balance
 * sheet, then stamps OblazoMigrations.Upto.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022031502
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Both inserts depend on MenuButtons column order because no column list is
                    // given; apart from Id, button name and caption, the two rows differ in the
                    // fourth-from-last value (295 and 305), and the value after it repeats the
                    // number in the Id, 134 and 135.
                    var query11 = @"Insert into MenuButtons Values('MHO134','btnTFormatPandL','T-Format Profit/Loss','S','report.png','','M','AccountsBooks','MHO7','Report','','','','','','Pag_ReportLedger','',295,134,'MHO',1)";
                    conn.Execute(query11);

                    var query12 = @"Insert into MenuButtons Values('MHO135','btnTFormatBalanceSheet','T-Format Balance Sheet','S','report.png','','M','AccountsBooks','MHO7','Report','','','','','','Pag_ReportLedger','',305,135,'MHO',1)";
                    conn.Execute(query12);

                    var query = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
