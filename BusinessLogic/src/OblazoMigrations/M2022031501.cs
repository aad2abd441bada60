/*
 * Sets the DisplayIndex of a fixed list of ledger groups, then copies each non-system group's
 * index from its parent group, and finally stamps OblazoMigrations.Upto. All statements run in
 * sequence on one connection without a transaction, so a failure partway leaves the earlier
 * updates in place and Upto unchanged. The order matters, because the parent copy near the end
 * reads the values written by the explicit updates before it.
 */
using Dapper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusinessLogic.OblazoMigrations
{
    class M2022031501
    {
        public void Execute(string connStr)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    // Each update targets a single Id; an Id with no matching row changes nothing
                    // and raises no error, so a missing group goes unnoticed.
                    var query = "Update LedgerGroups set DisplayIndex = 3  where Id = 'MHO2'";
                    conn.Execute(query);

                    var query1 = "Update LedgerGroups set DisplayIndex = 6  where Id = 'MHO3'";
                    conn.Execute(query1);

                    var query2 = "Update LedgerGroups set DisplayIndex = 2  where Id = 'MHO4'";
                    conn.Execute(query2);
                    
                    // Several groups end up sharing an index, for example MHO2, MHO5 and MHO7 all
                    // get 3, so DisplayIndex does not single out one group.
                    var query3 = "Update LedgerGroups set DisplayIndex = 3  where Id = 'MHO5'";
                    conn.Execute(query3);

                    var query4 = "Update LedgerGroups set DisplayIndex = 3  where Id = 'MHO7'";
                    conn.Execute(query4);

                    var query5 = "Update LedgerGroups set DisplayIndex = 4  where Id = 'MHO8'";
                    conn.Execute(query5);

                    var query6 = "Update LedgerGroups set DisplayIndex = 2  where Id = 'MHO9'";
                    conn.Execute(query6);

                    var query7 = "Update LedgerGroups set DisplayIndex = 3  where Id = 'MHO10'";
                    conn.Execute(query7);

                    // MHO13 through MHO33 receive indexes between 2 and 11, with MHO14 getting the
                    // largest, 11.
                    var query8 = "Update LedgerGroups set DisplayIndex = 9  where Id = 'MHO13'";
                    conn.Execute(query8);

                    var query9 = "Update LedgerGroups set DisplayIndex = 11  where Id = 'MHO14'";
                    conn.Execute(query9);

                    var query10 = "Update LedgerGroups set DisplayIndex = 7  where Id = 'MHO15'";
                    conn.Execute(query10);

                    var query11 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO16'";
                    conn.Execute(query11);

                    var query12 = "Update LedgerGroups set DisplayIndex = 3  where Id = 'MHO17'";
                    conn.Execute(query12);

                    var query13 = "Update LedgerGroups set DisplayIndex = 5  where Id = 'MHO18'";
                    conn.Execute(query13);

                    var query14 = "Update LedgerGroups set DisplayIndex = 4  where Id = 'MHO19'";
                    conn.Execute(query14);

                    var query15 = "Update LedgerGroups set DisplayIndex = 6  where Id = 'MHO20'";
                    conn.Execute(query15);

                    var query16 = "Update LedgerGroups set DisplayIndex = 7  where Id = 'MHO21'";
                    conn.Execute(query16);

                    var query17 = "Update LedgerGroups set DisplayIndex = 10  where Id = 'MHO22'";
                    conn.Execute(query17);

                    var query18 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO23'";
                    conn.Execute(query18);

                    var query19 = "Update LedgerGroups set DisplayIndex = 2  where Id = 'MHO24'";
                    conn.Execute(query19);

                    var query20 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO25'";
                    conn.Execute(query20);

                    var query21 = "Update LedgerGroups set DisplayIndex = 9  where Id = 'MHO26'";
                    conn.Execute(query21);

                    var query22 = "Update LedgerGroups set DisplayIndex = 5  where Id = 'MHO27'";
                    conn.Execute(query22);

                    var query23 = "Update LedgerGroups set DisplayIndex = 4  where Id = 'MHO28'";
                    conn.Execute(query23);

                    var query24 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO29'";
                    conn.Execute(query24);

                    var query25 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO30'";
                    conn.Execute(query25);

                    var query26 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO31'";
                    conn.Execute(query26);

                    var query27 = "Update LedgerGroups set DisplayIndex = 6  where Id = 'MHO32'";
                    conn.Execute(query27);

                    var query28 = "Update LedgerGroups set DisplayIndex = 8  where Id = 'MHO33'";
                    conn.Execute(query28);
                    
                    // For each row with IsSystem = 0, the correlated subquery finds the row whose
                    // Id equals this row's Under and copies its DisplayIndex; for example a
                    // non-system group with Under = 'MHO14' gets 11. If no row matches Under, the
                    // subquery yields NULL and so does the index. Each row reads its parent's
                    // value as it stood before this statement, so a non-system group under another
                    // non-system group takes that parent's old index.
                    var query29 = "Update LedgerGroups set DisplayIndex = (select DisplayIndex from LedgerGroups as rec where rec.Id = LedgerGroups.Under) where IsSystem = 0";
                    conn.Execute(query29);

                    // Runs last so Upto only moves once every update above has gone through.
                    var query30 = "Update OblazoMigrations set  Upto = " + GetType().Name.Replace("M", "");
                    conn.Execute(query30);
                }
            }
            catch (Exception e)
            {
                // Wraps any failure in a message naming this class, so the caller can tell which
                // migration stopped; only the message text is carried over, not the original
                // exception object.
                throw new Exception("Migration Error " + GetType().Name + " : " + e.Message);
            }
        }
    }
}
