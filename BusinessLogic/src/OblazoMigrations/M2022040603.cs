/*
 * Clears the IsBillByBill flag on every voucher, then sets it back to 1 on every voucher if any of
 * three menu buttons is still on its page. It finishes by writing this migration's number to
 * OblazoMigrations.Upto. Each statement commits on its own, so a failure part way leaves the
 * earlier updates applied and Upto unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022040603
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {
                    con.Execute("Update vouchers set IsBillByBill = 0");
                    int Contrabutton1 = con.ExecuteScalar<int>("select count(*) from menubuttons where Id = 'MHO21' and PageName = 'VReceiptPaymentCaldeZa'");
                    // Each check matches one button Id together with a page name. None of the
                    // three updates has a WHERE clause, so one match is enough to set the flag on
                    // all vouchers.
                    if (Contrabutton1 > 0)
                    {
                        con.Execute("Update Vouchers set IsBillByBill = 1 ");
                    }
                    int Contrabutton2 = con.ExecuteScalar<int>("select count(*) from menubuttons where Id = 'MHO20' and PageName = 'VReceiptPaymentCaldeZa'");
                    if (Contrabutton2 > 0)
                    {
                        con.Execute("Update Vouchers set IsBillByBill = 1 ");
                    }
                    int Journalbutton = con.ExecuteScalar<int>("select count(*) from menubuttons where Id = 'MHO25' and PageName = 'VJournalVoucherCaldeZa'");
                    if (Journalbutton > 0)
                    {
                        con.Execute("Update Vouchers set IsBillByBill = 1 ");
                    }

                    // The class name minus its M becomes a numeric literal, e.g. M2022040603 gives
                    // Upto = 2022040603.
                    con.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception ex)
            {
                // Only the original error's message is carried over, prefixed with the class name.
                throw new Exception("Migration Error " + this.GetType().Name + " : " + ex.Message);
            }
        }
    }
}
