/*
 * Makes sure menu button MHO130 exists with the outstanding-report settings, adds button MHO140
 * for the supplier bill-due report, and then records the migration number in Upto. MHO130 is
 * inserted when it is absent, rewritten when it is present under another Name, and left alone when
 * its Name already matches. MHO140 is inserted without any check.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    class M2022041101
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    // Values are positional, so the 21 entries must follow the MenuButtons column
                    // order. The update below shows 348 and 130 landing in DisplayIndex and NumId.
                    if (con.ExecuteScalar<int>("Select count(*) from MenuButtons where Id = 'MHO130'") == 0)
                        con.Execute("Insert into MenuButtons Values('MHO130','btnOutstandingReportAll','Outstanding Report All','S','report.png','','','AccountsBooks','MHO7','Report','','','','','','Pag_ReportLedger','',348,130,'MHO',1)");
                    else if (con.ExecuteScalar<int>("Select count(*) from MenuButtons where Id = 'MHO130' and name <> 'btnOutstandingReportAll'") > 0)
                        con.Execute("Update MenuButtons set Name = 'btnOutstandingReportAll', Alias = 'Outstanding Report All', Size = 'S', Image = 'report.png', TableName = 'AccountsBooks', UiMenuGroupId = 'MHO7',Nature = 'Report', [PageName] = 'Pag_ReportLedger',[DisplayIndex] = 348,[NumId] = 130 where Id = 'MHO130'");
                    con.Execute("Insert into MenuButtons Values('MHO140','btnsupplierbilldue','Report Supplier BillDue','S','report.png','','','AccountsBooks','MHO7','Report','','','','','','Pag_ReportLedger','',36,140,'MHO',1)");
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
