/*
 * Sets new display aliases on menu buttons MHO21, MHO20 and MHO25, then writes this migration's
 * number to OblazoMigrations.Upto. Each update matches by Id alone, whatever page the button is
 * on. A second run writes the same values again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace BusinessLogic.OblazoMigrations
{
    public class M2022040604
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection con = new SqlConnection(connStr))
                {

                    con.Execute("Update menubuttons set Alias = 'Multi-Receipt' where Id = 'MHO21'");
                    con.Execute("Update menubuttons set Alias = 'Multi-Payment' where Id = 'MHO20'");
                    con.Execute("Update menubuttons set Alias = 'Multi-Journal Voucher' where Id = 'MHO25'");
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
