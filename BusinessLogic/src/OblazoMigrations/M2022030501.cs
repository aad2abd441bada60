/*
 * Sets icon file names and keyboard access letters on fixed rows of the MenuButtons table, sets
 * access letters on several UIMenuTabs rows, and then records this migration's number in
 * OblazoMigrations. Execute sends each statement over one SqlConnection in a fixed sequence and
 * opens no transaction. Each statement therefore commits as soon as it runs. If one statement
 * fails, the earlier updates stay applied, the later ones are skipped, and the progress marker is
 * not written. All values are literals, so running Execute again leaves the same final state.
 */
using System;
using Microsoft.Owin.Hosting;
using Owin;
using System.Web.Http;
using System.Security.Principal;
using System.Net.Http.Headers;
using System.Web.Http.Cors;
using System.Net.Http;
using Dapper;
using BusinessLogic;

namespace BusinessLogic.OblazoMigrations
{
    /// <summary>
    /// Holds no fields, so each call to Execute is independent and depends only on the connection
    /// string it receives. The class name also serves as data: Execute strips it into the number
    /// stored in OblazoMigrations and puts it in error messages. Renaming the class therefore
    /// changes what the migration records.
    /// </summary>
    class M2022030501
    {
        /// <summary>
        /// Takes a SQL Server connection string and runs every update in order. It returns only
        /// when all of them, including the final progress update, have succeeded. On any failure it
        /// throws a new Exception whose message names this migration, so the caller can tell which
        /// step of a migration chain stopped.
        /// </summary>
        public void Execute(string connStr)
        {
            // Everything that touches the database is inside this try, so any failure surfaces
            // with the same message format. That covers opening the connection, running a
            // statement, or a missing table or column.
            try
            {
                // The connection is disposed when the block exits, whether it finishes normally or
                // throws. Dapper's Execute opens a closed connection for the call and closes it
                // again, which is why no explicit Open is needed here.
                using (var conn = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    // Each MenuButtons statement sets both Image and keytip for exactly one Id.
                    // Every Id appears once in this group, so reordering these statements would
                    // not change the final values. A statement whose Id matches no row updates
                    // zero rows and raises no error. The affected-row count that Execute returns
                    // is discarded, so such a row is skipped silently.
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'A' where Id = 'MHO107'");
                    conn.Execute(@" Update MenuButtons set Image = 'backup.png' , keytip = 'B' where Id = 'MHO73'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'B' where Id = 'MHO86'");
                    conn.Execute(@" Update MenuButtons set Image = 'branch.png' , keytip = 'B' where Id = 'MHO50'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'B' where Id = 'MHO78'");
                    // The Image values are plain file names with no path. Whatever loads them must
                    // resolve them relative to its own image location, and the names must match
                    // those files, case included if the lookup is case-sensitive.
                    conn.Execute(@" Update MenuButtons set Image = 'broker.png' , keytip = 'B' where Id = 'MHO8'");
                    conn.Execute(@" Update MenuButtons set Image = 'business.png' , keytip = 'U' where Id = 'MHO90'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'H' where Id = 'MHO119'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'M' where Id = 'MHO102'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'C' where Id = 'MHO74'");
                    conn.Execute(@" Update MenuButtons set Image = 'password.png' , keytip = 'H' where Id = 'MHO108'");
                    conn.Execute(@" Update MenuButtons set Image = 'charges.png' , keytip = 'E' where Id = 'MHO89'");
                    conn.Execute(@" Update MenuButtons set Image = 'charges.png' , keytip = 'H' where Id = 'MHO17'");
                    conn.Execute(@" Update MenuButtons set Image = 'city.png' , keytip = 'C' where Id = 'MHO3'");
                    // Related entries share an image but not always a keytip. MHO82 gets 'L' and
                    // MHO83 gets 'E', both with backup-related images. Keep this in mind when
                    // checking for clashes among buttons that appear together.
                    conn.Execute(@" Update MenuButtons set Image = 'cloudBackup.png' , keytip = 'L' where Id = 'MHO82'");
                    conn.Execute(@" Update MenuButtons set Image = 'DEBIT.png' , keytip = 'I' where Id = 'MHO67'");
                    conn.Execute(@" Update MenuButtons set Image = 'printer.png' , keytip = 'C' where Id = 'MHO47'");
                    conn.Execute(@" Update MenuButtons set Image = 'user.png' , keytip = 'O' where Id = 'MHO24'");
                    conn.Execute(@" Update MenuButtons set Image = 'control.png' , keytip = 'C' where Id = 'MHO51'");
                    conn.Execute(@" Update MenuButtons set Image = 'covernote.png' , keytip = 'C' where Id = 'MHO109'");
                    conn.Execute(@" Update MenuButtons set Image = 'DebitNote.png' , keytip = 'C' where Id = 'MHO23'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'B' where Id = 'MHO101'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'C' where Id = 'MHO110'");
                    conn.Execute(@" Update MenuButtons set Image = 'user.png' , keytip = 'U' where Id = 'MHO6'");
                    conn.Execute(@" Update MenuButtons set Image = 'user.png' , keytip = 'U' where Id = 'MHO7'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'D' where Id = 'MHO32'");
                    conn.Execute(@" Update MenuButtons set Image = 'DebitNote.png' , keytip = 'D' where Id = 'MHO22'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'E' where Id = 'MHO100'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'I' where Id = 'MHO63'");
                    conn.Execute(@" Update MenuButtons set Image = 'DEBIT.png' , keytip = 'N' where Id = 'MHO66'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'O' where Id = 'MHO45'");
                    conn.Execute(@" Update MenuButtons set Image = 'tracking.png' , keytip = 'D' where Id = 'MHO30'");
                    conn.Execute(@" Update MenuButtons set Image = 'emailBackup.png' , keytip = 'E' where Id = 'MHO83'");
                    conn.Execute(@" Update MenuButtons set Image = 'envelope.png' , keytip = 'N' where Id = 'MHO68'");
                    // keytip is a single character here. Most values are letters, but MHO16 gets
                    // '1' and MHO116 gets '2'. Any code that reads keytip should not assume a
                    // letter.
                    conn.Execute(@" Update MenuButtons set Image = 'teamwork.png' , keytip = 'R' where Id = 'MHO2'");
                    conn.Execute(@" Update MenuButtons set Image = 'trolley.png' , keytip = 'G' where Id = 'MHO13'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'G' where Id = 'MHO124'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'G' where Id = 'MHO106'");
                    conn.Execute(@" Update MenuButtons set Image = 'trolley.png' , keytip = 'O' where Id = 'MHO14'");
                    conn.Execute(@" Update MenuButtons set Image = 'trolley.png' , keytip = 'U' where Id = 'MHO15'");
                    // MHO13 through MHO16 all use trolley.png and differ only by keytip ('G', 'O',
                    // 'U', '1'). The keytip is what tells these buttons apart for keyboard access.
                    conn.Execute(@" Update MenuButtons set Image = 'trolley.png' , keytip = '1' where Id = 'MHO16'");
                    conn.Execute(@" Update MenuButtons set Image = 'inward.png' , keytip = 'G' where Id = 'MHO56'");
                    conn.Execute(@" Update MenuButtons set Image = 'outward.png' , keytip = 'U' where Id = 'MHO57'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'T' where Id = 'MHO55'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'S' where Id = 'MHO41'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'B' where Id = 'MHO129'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'G' where Id = 'MHO40'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'H' where Id = 'MHO97'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'N' where Id = 'MHO98'");
                    conn.Execute(@" Update MenuButtons set Image = 'TallyImport.png' , keytip = 'I' where Id = 'MHO125'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'I' where Id = 'MHO105'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'I' where Id = 'MHO95'");
                    conn.Execute(@" Update MenuButtons set Image = 'ItemClub.png' , keytip = 'I' where Id = 'MHO65'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'I' where Id = 'MHO39'");
                    conn.Execute(@" Update MenuButtons set Image = 'journal.png' , keytip = 'J' where Id = 'MHO25'");
                    conn.Execute(@" Update MenuButtons set Image = 'Kanta.png' , keytip = 'K' where Id = 'MHO127'");
                    conn.Execute(@" Update MenuButtons set Image = 'user.png' , keytip = 'L' where Id = 'MHO1'");
                    conn.Execute(@" Update MenuButtons set Image = 'LedgerClub.png' , keytip = 'E' where Id = 'MHO64'");
                    conn.Execute(@" Update MenuButtons set Image = 'mill.png' , keytip = 'M' where Id = 'MHO9'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'M' where Id = 'MHO75'");
                    conn.Execute(@" Update MenuButtons set Image = 'openingStock.png' , keytip = 'E' where Id = 'MHO27'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'N' where Id = 'MHO36'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'U' where Id = 'MHO88'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'O' where Id = 'MHO96'");
                    conn.Execute(@" Update MenuButtons set Image = 'list.png' , keytip = 'O' where Id = 'MHO28'");
                    conn.Execute(@" Update MenuButtons set Image = 'partyRate.png' , keytip = 'A' where Id = 'MHO61'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'P' where Id = 'MHO79'");
                    conn.Execute(@" Update MenuButtons set Image = 'moneye.png' , keytip = 'A' where Id = 'MHO20'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'A' where Id = 'MHO80'");
                    conn.Execute(@" Update MenuButtons set Image = 'payment.png' , keytip = 'P' where Id = 'MHO91'");
                    conn.Execute(@" Update MenuButtons set Image = 'calender.png' , keytip = '' where Id = 'MHO48'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'P' where Id = 'MHO46'");
                    conn.Execute(@" Update MenuButtons set Image = 'shopping-bag.png' , keytip = 'P' where Id = 'MHO10'");
                    conn.Execute(@" Update MenuButtons set Image = 'item.png' , keytip = 'P' where Id = 'MHO11'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'F' where Id = 'MHO85'");
                    conn.Execute(@" Update MenuButtons set Image = 'tracking.png' , keytip = 'P' where Id = 'MHO18'");
                    conn.Execute(@" Update MenuButtons set Image = 'purchaseOrder.png' , keytip = 'H' where Id = 'MHO59'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'P' where Id = 'MHO35'");
                    conn.Execute(@" Update MenuButtons set Image = 'RCM.png' , keytip = 'M' where Id = 'MHO72'");
                    conn.Execute(@" Update MenuButtons set Image = 'bill.png' , keytip = 'R' where Id = 'MHO21'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'R' where Id = 'MHO131'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'E' where Id = 'MHO34'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'P' where Id = 'MHO103'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'R' where Id = 'MHO33'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'O' where Id = 'MHO58'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'T' where Id = 'MHO118'");
                    conn.Execute(@" Update MenuButtons set Image = 'sales.png' , keytip = 'S' where Id = 'MHO19'");
                    // Several Ids get identical Image and keytip pairs. For example, MHO19, MHO29
                    // and MHO62 all get sales.png with 'S'. Because each statement filters on a
                    // single Id, the identical values do not merge or affect one another's rows.
                    conn.Execute(@" Update MenuButtons set Image = 'sales.png' , keytip = 'S' where Id = 'MHO29'");
                    conn.Execute(@" Update MenuButtons set Image = 'add.png' , keytip = 'S' where Id = 'MHO31'");
                    conn.Execute(@" Update MenuButtons set Image = 'saleOrder.png' , keytip = 'L' where Id = 'MHO60'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'S' where Id = 'MHO44'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'A' where Id = 'MHO87'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'H' where Id = 'MHO123'");
                    conn.Execute(@" Update MenuButtons set Image = 'Sauda.png' , keytip = 'S' where Id = 'MHO76'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'S' where Id = 'MHO37'");
                    conn.Execute(@" Update MenuButtons set Image = 'state.png' , keytip = 'S' where Id = 'MHO4'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'S' where Id = 'MHO38'");
                    conn.Execute(@" Update MenuButtons set Image = 'stockJournal.png' , keytip = 'T' where Id = 'MHO26'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'T' where Id = 'MHO81'");
                    conn.Execute(@" Update MenuButtons set Image = 'item.png' , keytip = 'G' where Id = 'MHO12'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'U' where Id = 'MHO117'");
                    conn.Execute(@" Update MenuButtons set Image = 'sales.png' , keytip = 'S' where Id = 'MHO62'");
                    conn.Execute(@" Update MenuButtons set Image = 'tally.png' , keytip = 'T' where Id = 'MHO54'");
                    conn.Execute(@" Update MenuButtons set Image = 'tax.png' , keytip = 'T' where Id = 'MHO53'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'C' where Id = 'MHO43'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'T' where Id = 'MHO42'");
                    // The rest of the MenuButtons statements follow the same pattern. The last
                    // one, for MHO52, runs before any UIMenuTabs update, so a failure in this
                    // group leaves every tab key tip unchanged.
                    conn.Execute(@" Update MenuButtons set Image = 'tds.png' , keytip = '2' where Id = 'MHO116'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'U' where Id = 'MHO70'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'D' where Id = 'MHO69'");
                    conn.Execute(@" Update MenuButtons set Image = 'report.png' , keytip = 'O' where Id = 'MHO94'");
                    conn.Execute(@" Update MenuButtons set Image = 'shipment.png' , keytip = 'R' where Id = 'MHO5'");
                    conn.Execute(@" Update MenuButtons set Image = 'userName.png' , keytip = 'S' where Id = 'MHO99'");
                    conn.Execute(@" Update MenuButtons set Image = 'production.png' , keytip = 'X' where Id = 'MHO104'");
                    conn.Execute(@" Update MenuButtons set Image = 'series.png' , keytip = 'E' where Id = 'MHO52'");
                    // The UIMenuTabs updates change only the KeyTip column and use bracketed
                    // identifiers. Only eight tab Ids are listed, so any other tab row keeps its
                    // current KeyTip. These Ids share the MHO prefix with MenuButtons Ids, but
                    // each statement touches only its own table.
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'L' where Id = 'MHO1' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'I' where Id = 'MHO10' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'V' where Id = 'MHO2' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'U' where Id = 'MHO4' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'D' where Id = 'MHO5' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'A' where Id = 'MHO7' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'R' where Id = 'MHO8' ");
                    conn.Execute(@" Update [UIMenuTabs] set [KeyTip] = 'G' where Id = 'MHO9' ");
                    // Runs last, so the marker is written only after every earlier statement has
                    // succeeded. GetType().Name is "M2022030501", and Replace removes every
                    // capital M, giving "2022030501". The statement becomes "Update
                    // OblazoMigrations set  Upto = 2022030501", an unquoted numeric literal. There
                    // is no WHERE clause, so every row in OblazoMigrations receives this value.
                    // Replace is case-sensitive, so lowercase m characters in a class name would
                    // stay.
                    conn.Execute("Update OblazoMigrations set  Upto = " + this.GetType().Name.Replace("M", ""));
                }
            }
            catch (Exception e)
            {
                // Builds the message from the class name and the caught exception's message, for
                // example "Migration Error M2022030501 : " followed by the database error text.
                // The caught exception is not passed as an inner exception, so callers receive its
                // message text but not its original type or stack trace.
                throw new Exception("Migration Error " + this.GetType().Name + " : " + e.Message);
            }



        }
    }
}
