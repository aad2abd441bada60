/*
 * Strips table-name prefixes from the where and order-by clauses stored on Master menu buttons, so
 * those clauses name bare columns. It then sets an explicit order for MHO61 and advances the
 * migration level.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022022701
    {
        public void Execute(string connStr)
        {
            try
            {   
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Only Ledgers master buttons are touched here; for example, 'Ledgers.GroupId
                    // = 5' becomes 'GroupId = 5'. The order-by replacements below apply to every
                    // Master button.
                    conn.Execute("Update MenuButtons set WhereClause = replace(WhereClause,'Ledgers.GroupId','GroupId') where Nature = 'Master' and TableName = 'Ledgers'");
                    conn.Execute("Update MenuButtons set OrderByClause = replace(OrderByClause,'Ledgers.','') where Nature = 'Master'");
                    conn.Execute("Update MenuButtons set OrderByClause = replace(OrderByClause,'CopyRates.RateFrom','RateFrom') where Nature = 'Master'");
                    conn.Execute("Update MenuButtons set OrderByClause = replace(OrderByClause,'Items.','') where Nature = 'Master'");
                    conn.Execute("Update MenuButtons set OrderByClause = replace(OrderByClause,'Kantas.VehicleNo','VehicleNo') where Nature = 'Master'");
                    conn.Execute("Update MenuButtons set OrderByClause = replace(OrderByClause,'TDSHeads.Name','Name') where Nature = 'Master'");
                    // MHO61 is set outright after the generic replacements, so it ends as
                    // 'rec.LedgersName' whatever the earlier steps produced.
                    conn.Execute("Update MenuButtons set OrderByClause = 'rec.LedgersName' where Id = 'MHO61'");

                    conn.Execute("Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception e)
            {
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
