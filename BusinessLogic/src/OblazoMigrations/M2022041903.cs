/*
 * Adds report menu buttons in two migrations. M2022041903 adds Cash Summary (MHO143) under MHO7
 * and Stock Summary (MHO144) under MHO11. M2022041904 adds Stock Issue Report (MHO145) under
 * MHO11. Each inserts positionally into MenuButtons without checking for an existing Id, then
 * writes its own number to OblazoMigrations.Upto.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022041903
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Insert into MenuButtons Values('MHO143','btncashsummary','Cash Summary','S','report.png','','','AccountsBooks','MHO7','Report','','','','','','Pag_ReportLedger','',136,143,'MHO',1)");
                    // As in the other MenuButtons inserts, the two numbers near the end are the
                    // display index and the NumId. Here NumId 144 matches the digits of the Id.
                    con.Execute("Insert into MenuButtons Values('MHO144','btnStockSummary','Stock Summary','S','report.png','','','AccountsBooks','MHO11','Report','','','','','','Pag_ReportLedger','',251,144,'MHO',1)");
                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
    
    class M2022041904
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Insert into MenuButtons Values('MHO145','btnStockIssueReport','Stock Issue Report','S','report.png','','','AccountsBooks','MHO11','Report','','','','','','Pag_ReportLedger','',255,145,'MHO',1)");
                    // Upto becomes 2022041904, taken from this class's own name and not from the
                    // file's.
                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
