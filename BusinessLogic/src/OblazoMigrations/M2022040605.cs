/*
 * Moves MHO21 and MHO20 to page VReceiptPaymentM21 and MHO25 to VJournalVoucherM21, then writes
 * this migration's number to Upto. Once this has run, the page-name checks in M2022040603 stop
 * matching these rows, because those checks look for the older page names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022040605
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {

                    con.Execute("Update menubuttons set PageName = 'VReceiptPaymentM21' where Id = 'MHO21'");
                    con.Execute("Update menubuttons set PageName = 'VReceiptPaymentM21' where Id = 'MHO20'");
                    con.Execute("Update menubuttons set PageName = 'VJournalVoucherM21' where Id = 'MHO25'");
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
