/*
 * Fills an Excel template with outward-supply figures for a date range and returns them as the
 * bytes of a zip archive. The one method opens the template through Excel automation. For each
 * named sheet it runs a SQL query over vouchers, ledgers, states and voucher lines, copies the
 * rows into a two-dimensional array and writes that array into the sheet from row 5 down. Every
 * query filters vouchers on Status above zero, VoucherSeries.A equal to 1 and VoucherDate between
 * fromDate and toDate inclusive; many also compare the party's state with one branch state read
 * first. The filled workbook is saved to a temporary folder, Excel is shut down, and the folder is
 * zipped, read into memory and deleted.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using Dapper;
using ClosedXML.Excel;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Office.Interop.Excel;
using System.IO.Compression;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        #region GSTR12
        /// <summary>
        /// fromDate and toDate are compared directly with Vouchers.VoucherDate as integers and are
        /// spliced into each SQL string, so they must be in the integer form that column stores.
        /// One connection serves every query in turn. Each sheet depends only on its own query,
        /// except the two blocks of the docs sheet, where the second starts where the first ended.
        /// </summary>
        public byte[] GSTR12(System.Data.IDbConnection conn, int fromDate, int toDate)
        {
            string _Wpstate = "";
            // Every @State comparison below uses this one value, the State of the first Branches
            // row the database returns. Parties are split into inside and outside by whether
            // Ledgers.State_Id matches it.
            _Wpstate = conn.ExecuteScalar<string>("Select top 1 State from Branches");

            //Content will be open in Excel
            Microsoft.Office.Interop.Excel.Application excl = new Microsoft.Office.Interop.Excel.Application();

            // The template is read from the eFile folder under the process's current directory. It
            // is only opened here, and SaveAs later writes the result elsewhere, so the template
            // file on disk stays as it was.
            String source_path = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "eFile", "GSTR1.xlsx");
            Microsoft.Office.Interop.Excel.Workbook workbook = excl.Workbooks.Open(source_path);
            string workbookName = workbook.Name;
            // activeSheet is reassigned for each sheet in turn, and only the sheet it last points
            // to is released at the end.
            Microsoft.Office.Interop.Excel.Worksheet activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["b2b"];            

            #region b2b
            // Gives one row per voucher and GST rate, for Sale or GST Outward vouchers to parties
            // with Regular Registration or Composition Dealer status and a rate above zero. A
            // voucher whose lines carry rates 5 and 18 gives two rows with the same InvoiceNo and
            // Amount but separate Taxable sums. The date and rate tests sit in HAVING, so they
            // apply after grouping.
            var b2b = conn.Query<ModGstr>(@"SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.Number, Vouchers.FormatedNumber as InvoiceNo, Vouchers.VoucherDate as InvoiceDate, Vouchers.Amount as Amount
, States.GSTCode as StateCode, States.Name as StateName, VoucherMetas.GST as Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable
FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id
WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))
GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST
HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) > 0)) ORDER BY Vouchers.VoucherDate ,Vouchers.Number", IsolationLevel.ReadUncommitted).ToList();

            // Sized exactly to the result rows and 13 columns wide, matching the range written at
            // the end of this region.
            object[,] arrayb2b = new object[b2b.Count, 13];

            int rowb2b = 0;
            // rowb2b is the next free array row; because the array has as many rows as the list,
            // it ends at b2b.Count.
            foreach (var ExcelContent in b2b)
            {
                arrayb2b[rowb2b, 0] = ExcelContent.PartyGSTIN;
                arrayb2b[rowb2b, 1] = ExcelContent.PartyName;
                arrayb2b[rowb2b, 2] = ExcelContent.InvoiceNo;
                // InvoiceDate is converted through ToDate and printed as day, abbreviated month
                // and four-digit year.
                arrayb2b[rowb2b, 3] = ExcelContent.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                arrayb2b[rowb2b, 4] = ExcelContent.Amount;
                // Code and name are joined with a hyphen, so StateCode 5 with StateName "North"
                // gives "5-North".
                arrayb2b[rowb2b, 5] = ExcelContent.StateCode + "-" + ExcelContent.StateName;
                // Columns 6 and 8 and the blank cells take fixed values; only the other columns
                // come from the query.
                arrayb2b[rowb2b, 6] = "N";
                arrayb2b[rowb2b, 7] = "";
                arrayb2b[rowb2b, 8] = "Regular";
                arrayb2b[rowb2b, 9] = "";
                arrayb2b[rowb2b, 10] = ExcelContent.Gst;
                arrayb2b[rowb2b, 11] = ExcelContent.Taxable;
                arrayb2b[rowb2b, 12] = "";
                rowb2b++;
            }

            // The target range runs from row 5, column 1 to row count + 4, column 13, so 3 results
            // fill rows 5 to 7. Math.Max keeps the end row at 5 or later when the query returns
            // nothing, so the corners never invert.
            Microsoft.Office.Interop.Excel.Range c1b2b = activeSheet.Cells[5, 1];
            Microsoft.Office.Interop.Excel.Range c2b2b = activeSheet.Cells[Math.Max(b2b.Count, 1) + 4, 13];
            Microsoft.Office.Interop.Excel.Range rangeb2b = activeSheet.get_Range(c1b2b, c2b2b);
            // Assigning the whole array writes the block in a single Excel call rather than one
            // call per cell.
            rangeb2b.Value = arrayb2b;
            #endregion

            #region b2cl            
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["b2cl"];
            // Unregistered parties outside @State with invoice Amount > 250000. Credit notes are
            // left to the cdnur sheet.
            var b2cl = conn.Query<ModGstr>(@"SELECT Vouchers.FormatedNumber AS InvoiceNo, Vouchers.VoucherDate AS InvoiceDate, Vouchers.Amount AS Amount, States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name='Credit Note',-1*Sum(VoucherMetas.TaxableAmount),Sum(VoucherMetas.TaxableAmount)) AS Taxable
FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId
WHERE(((Ledgers.State_Id) <> @State) AND((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Unregistered'))
GROUP BY Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST,VoucherGroups.Name 
HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Amount) > 250000) AND((VoucherMetas.GST) > 0))", new { State = _Wpstate }).ToList();

            // array, row, c1, c2 and range are shared with the later regions and reassigned in
            // each one, so every region rebuilds array before it writes.
            object[,] array = new object[b2cl.Count, 10];
            int row = 0;
            foreach (var ExcelContent in b2cl)
            {
                array[row, 0] = ExcelContent.InvoiceNo;
                array[row, 1] = ExcelContent.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                // Amount is the voucher's stored total, repeated on every rate row of that
                // voucher.
                array[row, 2] = ExcelContent.Amount;
                array[row, 3] = ExcelContent.StateCode + "-" + ExcelContent.StateName;
                array[row, 4] = "";
                array[row, 5] = ExcelContent.Gst;
                array[row, 6] = ExcelContent.Taxable;
                array[row, 7] = "";
                array[row, 8] = "";
                array[row, 9] = "";
                row++;
            }

            Microsoft.Office.Interop.Excel.Range c1 = activeSheet.Cells[5, 1];
            // Ten columns here, so 2 results fill A5 through J6.
            Microsoft.Office.Interop.Excel.Range c2 = activeSheet.Cells[Math.Max(b2cl.Count, 1) + 4, 10];
            Microsoft.Office.Interop.Excel.Range range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion

            #region b2cs            
            // The query groups twice. The inner level groups per state, rate, voucher group and
            // State_Id and negates Credit Note sums; the outer level groups per state and rate, so
            // credit notes offset sales. For state code 9 at rate 18 with Sale 5000 and Credit
            // Note 1000, the inner rows are 5000 and -1000 and the outer row is 4000.
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["b2cs"];
            // Unregistered supplies summed by state and rate. A voucher lands here if Amount <=
            // 250000, or if Amount > 250000 and the party is in @State. For example, a 300000 sale
            // inside the state counts here, while the same sale to another state goes to b2cl. An
            // Amount of exactly 250000 counts here, since b2cl needs more than 250000.
            var b2cs = conn.Query<ModGstr>(@"Select StateCode, StateName, Gst, sum(Taxable) as Taxable from (
SELECT States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name='Credit Note',-1*Sum(VoucherMetas.TaxableAmount),Sum(VoucherMetas.TaxableAmount)) AS Taxable, Ledgers.State_Id
FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId
WHERE Vouchers.VoucherDate >= " + fromDate + @" And Vouchers.VoucherDate <= " + toDate + @" 
AND Vouchers.Status > 0 AND VoucherSeries.A = 1 AND Ledgers.RegStatus = 'Unregistered'
AND(Vouchers.Amount <= 250000    
or(Vouchers.Amount > 250000 And  Ledgers.State_Id = @State))

GROUP BY States.GSTCode, States.Name, VoucherMetas.GST, VoucherGroups.Name, Ledgers.State_Id 
HAVING(((VoucherMetas.GST) > 0) AND((VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward')))
as a group by StateCode, StateName, Gst ", new { State = _Wpstate }).ToList();

            // Seven columns; column 0 is always "OE", and only the state, rate and net taxable
            // come from the query.
            array = new object[b2cs.Count, 7];
            row = 0;
            foreach (var ExcelContent in b2cs)
            {
                array[row, 0] = "OE";
                array[row, 1] = ExcelContent.StateCode + "-" + ExcelContent.StateName;
                array[row, 2] = "";
                array[row, 3] = ExcelContent.Gst;
                array[row, 4] = ExcelContent.Taxable;
                array[row, 5] = "";
                array[row, 6] = "";
                row++;
            }

            c1 = activeSheet.Cells[5, 1];
            c2 = activeSheet.Cells[Math.Max(b2cs.Count, 1) + 4, 7];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion

            #region cdnr
            // Gives one row per Credit Note voucher and rate for Regular Registration or
            // Composition Dealer parties. There is no state or GST-rate filter, so zero-rate lines
            // also appear. Taxable is summed as stored, without the sign flip used on the b2cs,
            // exemp and hsn sheets.
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["cdnr"];
            var cdnr = conn.Query<ModGstr>(@"SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.FormatedNumber as InvoiceNo ,Vouchers.VoucherDate as InvoiceDate,States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount as Amount
FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId
WHERE(((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))
GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.VoucherDate, Vouchers.Amount, VoucherGroups.Name
HAVING(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherGroups.Name) = 'Credit Note')) order by Vouchers.VoucherDate", IsolationLevel.ReadUncommitted).ToList();

            array = new object[cdnr.Count, 13];
            row = 0;
            foreach (var ExcelContent in cdnr)
            {
                array[row, 0] = ExcelContent.PartyGSTIN;
                array[row, 1] = ExcelContent.PartyName;
                array[row, 2] = ExcelContent.InvoiceNo;
                array[row, 3] = ExcelContent.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                // Column 4 is the constant "C" and column 8 takes the voucher Amount, a column
                // order that differs from b2b.
                array[row, 4] = "C";
                array[row, 5] = ExcelContent.StateCode + "-" + ExcelContent.StateName;
                array[row, 6] = "N";
                array[row, 7] = "Regular";
                array[row, 8] = ExcelContent.Amount;
                array[row, 9] = "";
                array[row, 10] = ExcelContent.Gst;
                array[row, 11] = ExcelContent.Taxable;
                array[row, 12] = "";
                row++;
            }

            c1 = activeSheet.Cells[5, 1];
            c2 = activeSheet.Cells[Math.Max(cdnr.Count, 1) + 4, 13];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion

            #region cdnur
            // Follows cdnr's pattern for Unregistered parties outside @State, keeping only Credit
            // Note vouchers whose Amount is above 250000. An Amount of exactly 250000 is left out.
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["cdnur"];
            var cdnur = conn.Query<ModGstr>(@"SELECT Vouchers.FormatedNumber AS InvoiceNo, Vouchers.VoucherDate as InvoiceDate, States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount AS Amount
FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId
WHERE(((Ledgers.State_Id) <> @State) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Unregistered'))
GROUP BY Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.Amount, Vouchers.VoucherDate, VoucherGroups.Name
HAVING(((Vouchers.Amount) > 250000) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherGroups.Name) = 'Credit Note'))  ", new { State = _Wpstate }).ToList();


            array = new object[cdnur.Count, 10];
            row = 0;
            foreach (var ExcelContent in cdnur)
            {
                // Column 0 is left blank, and the invoice fields start at column 1.
                array[row, 0] = "";
                array[row, 1] = ExcelContent.InvoiceNo;
                array[row, 2] = ExcelContent.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                array[row, 3] = "C";
                array[row, 4] = ExcelContent.StateCode + "-" + ExcelContent.StateName;
                array[row, 5] = ExcelContent.Amount;
                array[row, 6] = "";
                array[row, 7] = ExcelContent.Gst;
                array[row, 8] = ExcelContent.Taxable;
                array[row, 9] = "";
                row++;
            }

            c1 = activeSheet.Cells[5, 1];
            c2 = activeSheet.Cells[Math.Max(cdnur.Count, 1) + 4, 10];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion
            
            #region Exempted
            // Four single totals of zero-rate (GST = 0) supplies fill rows 5 to 8. In order they
            // are: registered or composition parties outside @State, the same parties inside
            // @State, then unregistered parties outside and inside. Each query negates the Credit
            // Note group's sum at the inner level and then adds the groups, so Sale 1000 and
            // Credit Note 200 give 800.
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["exemp"];
            var _WStr = @"Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";

            _WStr = _WStr + @" FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";

            _WStr = _WStr + @" WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) <> @State) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";

            _WStr = _WStr + @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            var extemp1 = new decimal();
            // ExecuteScalar returns the one summed value that the outer SELECT produces.
            extemp1 = conn.ExecuteScalar<decimal>(_WStr, new { State = _Wpstate });
            // The array has four slots but the target range covers only columns 2 to 4 of one row,
            // so those cells get 0, the total and 0. Slot 3 is never set and lies outside the
            // range.
            array = new object[1, 4];
            array[0, 0] = 0;
            array[0, 1] = extemp1;
            array[0, 2] = 0;

            // Row 5, columns B to D; rows 6, 7 and 8 below use the same shape.
            c1 = activeSheet.Cells[5, 2];
            c2 = activeSheet.Cells[5, 4];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;

            _WStr = @"Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";

            _WStr = _WStr + @" FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";

            // Matches the query above except that State_Id must equal @State, giving registered
            // parties inside the state.
            _WStr = _WStr + @" WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) = @State) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";

            _WStr = _WStr + @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            var extemp2 = new decimal();
            extemp2 = conn.ExecuteScalar<decimal>(_WStr, new { State = _Wpstate });
            array = new object[1, 4];
            array[0, 0] = 0;
            array[0, 1] = extemp2;
            array[0, 2] = 0;

            c1 = activeSheet.Cells[6, 2];
            c2 = activeSheet.Cells[6, 4];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;

            _WStr = @"Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";

            _WStr = _WStr + @" FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";

            // Unregistered parties outside @State.
            _WStr = _WStr + @" WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)<>@State) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";

            _WStr = _WStr + @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            var extemp3 = new decimal();
            extemp3 = conn.ExecuteScalar<decimal>(_WStr, new { State = _Wpstate });
            array = new object[1, 4];
            array[0, 0] = 0;
            array[0, 1] = extemp3;
            array[0, 2] = 0;

            c1 = activeSheet.Cells[7, 2];
            c2 = activeSheet.Cells[7, 4];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;

            _WStr = @"Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";

            _WStr = _WStr + @" FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";

            // Unregistered parties inside @State, which completes the four combinations of
            // registration and state.
            _WStr = _WStr + @" WHERE (((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)=@State) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";

            _WStr = _WStr + @" GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            var extemp4 = new decimal();
            extemp4 = conn.ExecuteScalar<decimal>(_WStr, new { State = _Wpstate });
            array = new object[1, 4];
            array[0, 0] = 0;
            array[0, 1] = extemp4;
            array[0, 2] = 0;

            c1 = activeSheet.Cells[8, 2];
            c2 = activeSheet.Cells[8, 4];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion
            
            #region hsn
            // The inner query groups voucher lines by HSN code, rate, unit and voucher group over
            // Sale, GST Outward and Credit Note vouchers, negating every Credit Note sum. The
            // outer query adds those per code, rate and unit and drops rows whose HSNCode is the
            // empty string. Quantity is Quantity times VariantValue per line. There is no party
            // filter, so registered and unregistered sales both count.
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["hsn"];
            var hsn = conn.Query<ModGstr>(@"SELECT res.HSNCode,  res.Gst, res.UOM,
Sum(res.Taxable) AS Taxable, Sum(res.Quantity) AS Quantity, Sum(res.Cgst) AS Cgst, Sum(res.Sgst) AS Sgst, Sum(res.Igst) AS Igst,Sum(res.Taxable) +  Sum(res.Cgst)+ Sum(res.Sgst) +  Sum(res.Igst)as Amount
FROM(SELECT VoucherMetas.HSNCode, VoucherMetas.GST AS Gst, VoucherMetas.UOM, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable
                , IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue]), Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue])) AS Quantity
                , IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.CAmt), Sum(VoucherMetas.CAmt)) AS Cgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.SAmt), Sum(VoucherMetas.SAmt)) AS Sgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.IAmt), Sum(VoucherMetas.IAmt)) AS Igst
FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId
WHERE(((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + @") AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1)) GROUP BY VoucherMetas.HSNCode, VoucherMetas.GST, VoucherMetas.UOM, VoucherGroups.Name
HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note')) ) 

 AS res where HSNCode <>'' GROUP BY  res.HSNCode, res.Gst, res.UOM; ", IsolationLevel.ReadUncommitted).ToList();

            array = new object[hsn.Count, 11];
            row = 0;
            foreach (var ExcelContent in hsn)
            {
                array[row, 0] = ExcelContent.HSNCode;
                // Builds the description from code and rate; HSNCode "1234" at Gst 18 gives "1234
                // GST 18 PERCENT".
                array[row, 1] = string.Format("{0} GST {1} PERCENT", ExcelContent.HSNCode, ExcelContent.Gst);
                array[row, 2] = ExcelContent.UOM;
                array[row, 3] = ExcelContent.Quantity;
                // The total value is recomputed here from the four summed parts rather than read
                // from the query's Amount column. Taxable 1000, Cgst 90, Sgst 90 and Igst 0 give
                // 1180.
                array[row, 4] = ExcelContent.Taxable + ExcelContent.Cgst + ExcelContent.Sgst + ExcelContent.Igst;
                array[row, 5] = ExcelContent.Gst; 
                array[row, 6] = ExcelContent.Taxable;
                array[row, 7] = ExcelContent.Igst;
                array[row, 8] = ExcelContent.Cgst;
                array[row, 9] = ExcelContent.Sgst;
                // Column 10 is always written as 0.
                array[row, 10] = 0;
                row++;
            }

            c1 = activeSheet.Cells[5, 1];
            c2 = activeSheet.Cells[Math.Max(hsn.Count, 1) + 4, 11];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion
            
            #region Docs
            // The docs sheet holds two stacked blocks: series with Sale or GST Outward vouchers
            // first, then series of the RCM group directly beneath.
            activeSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets["docs"];

            // Gives one row per series name that has at least one matching voucher in the date
            // range.
            var docs = conn.Query<ModGstr>(@"SELECT VoucherSeries.Name as VoucherSeries, Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE (((VoucherGroups.Name)='Sale' Or (VoucherGroups.Name)='GST Outward') AND ((VoucherSeries.A)=1) AND ((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((Vouchers.Status)>0)) GROUP BY VoucherSeries.Name", IsolationLevel.ReadUncommitted).ToList();


            array = new object[docs.Count, 5];
            row = 0;
            foreach (var ExcelContent in docs)
            {
                array[row, 0] = "Invoices for outward supply";
                // Untyped Query returns dynamic rows, read by column alias. Ordering by Number
                // makes First the lowest-numbered voucher. First finds a row because this query
                // keeps the series, date, status and A filters that produced the series name.
                var _FromNo = conn.Query(@"SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number", new { Series = ExcelContent.VoucherSeries }).First();
                array[row, 1] = _FromNo.FirstOfFormatedNumber;

                // The same query ordered by Number descending, so First gives the highest-numbered
                // voucher; the alias is reused, so the property name stays FirstOfFormatedNumber.
                var _ToNo = conn.Query(@"SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number DESC", new { Series = ExcelContent.VoucherSeries }).First();
                array[row, 2] = _ToNo.FirstOfFormatedNumber;

                var cCancelled = 0;
                // Counts the series' vouchers in range with Status above zero, grouping by A and
                // keeping only the A = 1 group.
                var _Cancelled = conn.Query(@"SELECT Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ")) GROUP BY VoucherSeries.A HAVING(((VoucherSeries.A) = 1))", new { Series = ExcelContent.VoucherSeries }).First();
                cCancelled = _Cancelled.CountOfId;

                // cFrom and cTo are the lowest and highest Number in the series for the range.
                // Column 3 gets the span cTo - cFrom + 1 and column 4 the span minus cCancelled.
                // For numbers 101 to 110 with 8 counted vouchers, column 3 is 10 and column 4 is
                // 2.
                var _Total = conn.Query(@"SELECT Min(Vouchers.Number) AS MinOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))  ", new { Series = ExcelContent.VoucherSeries }).First();
                int cFrom = _Total.MinOfNumber;
                _Total = conn.Query(@"SELECT Max(Vouchers.Number) AS MaxOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))", new { Series = ExcelContent.VoucherSeries }).First();
                int cTo = _Total.MaxOfNumber;

                array[row, 3] = (cTo - cFrom + 1);
                array[row, 4] = (cTo - cFrom + 1) - cCancelled;

                row++;
            }

            c1 = activeSheet.Cells[5, 1];
            c2 = activeSheet.Cells[Math.Max(docs.Count, 1) + 4, 5];
            // limit1 is the first row after the outward block, which fills rows 5 to docs.Count +
            // 4. With 2 series the second block starts at row 7; with none it starts at row 5.
            var limit1 = docs.Count + 5;
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            
            // docs is reused for series in the RCM voucher group, and each row is built as in the
            // loop above with a different label.
            docs = conn.Query<ModGstr>(@"SELECT VoucherSeries.Name as VoucherSeries, Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE (((VoucherGroups.Name)='RCM') AND ((VoucherSeries.A)=1) AND ((Vouchers.VoucherDate)>=" + fromDate + " And (Vouchers.VoucherDate)<=" + toDate + ") AND ((Vouchers.Status)>0)) GROUP BY VoucherSeries.Name", IsolationLevel.ReadUncommitted).ToList();

            array = new object[docs.Count, 5];
            row = 0;
            foreach (var ExcelContent in docs)
            {
                array[row, 0] = "Invoices for inward supply from unregistered person";
                var _FromNo = conn.Query(@"SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number", new { Series = ExcelContent.VoucherSeries }).First();
                array[row, 1] = _FromNo.FirstOfFormatedNumber;

                var _ToNo = conn.Query(@"SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number DESC", new { Series = ExcelContent.VoucherSeries }).First();
                array[row, 2] = _ToNo.FirstOfFormatedNumber;

                var cCancelled = 0;
                var _Cancelled = conn.Query(@"SELECT Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + ")) GROUP BY VoucherSeries.A HAVING(((VoucherSeries.A) = 1))", new { Series = ExcelContent.VoucherSeries }).First();
                cCancelled = _Cancelled.CountOfId;

                var _Total = conn.Query(@"SELECT Min(Vouchers.Number) AS MinOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))  ", new { Series = ExcelContent.VoucherSeries }).First();
                int cFrom = _Total.MinOfNumber;
                _Total = conn.Query(@"SELECT Max(Vouchers.Number) AS MaxOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @Series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And(Vouchers.VoucherDate) <= " + toDate + "))", new { Series = ExcelContent.VoucherSeries }).First();
                int cTo = _Total.MaxOfNumber;

                array[row, 3] = (cTo - cFrom + 1);
                array[row, 4] = (cTo - cFrom + 1) - cCancelled;

                row++;
            }

            // The range starts at limit1 and covers max(count, 1) rows, so 3 RCM series starting
            // at row 7 fill rows 7 to 9.
            c1 = activeSheet.Cells[limit1, 1];
            c2 = activeSheet.Cells[limit1 + Math.Max(docs.Count, 1) - 1, 5];
            range = activeSheet.get_Range(c1, c2);
            range.Value = array;
            #endregion

            // The relative path resolves against the current directory, the same base that the
            // SaveAs and zip paths build explicitly.
            if (!Directory.Exists("Temp\\GSTR1"))
            {
                Directory.CreateDirectory("Temp\\GSTR1");
            }

            // Saves an .xlsx workbook into the temporary folder, which becomes the only file the
            // zip is built from.
            workbook.SaveAs(System.IO.Directory.GetCurrentDirectory() + "\\Temp\\GSTR1\\GSTR1.xlsx", Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing, false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing, Type.Missing);
            // Excel is told to quit only after the save, since the workbook must be written out
            // before the application closes.
            excl.Quit();

            // Each wrapper is released only if it is a COM object. Nulling the locals and calling
            // GC.Collect then lets any remaining wrappers, such as the Range objects, be
            // finalized.
            if (workbook != null && System.Runtime.InteropServices.Marshal.IsComObject(workbook))
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
            }
            if (activeSheet != null && System.Runtime.InteropServices.Marshal.IsComObject(activeSheet))
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(activeSheet);
            }
            if (excl != null && System.Runtime.InteropServices.Marshal.IsComObject(excl))
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(excl);
            }
            workbook = null;
            activeSheet = null;
            excl = null;
            GC.Collect();

            // The archive is written in Temp beside the folder being packed, not inside it, so it
            // is not among its own inputs. ZipFile.CreateFromDirectory throws if this path already
            // exists.
            var _ZipFile = System.IO.Directory.GetCurrentDirectory() + @"\Temp\GSTR1.zip";
            ZipFile.CreateFromDirectory(System.IO.Directory.GetCurrentDirectory() + "\\Temp\\GSTR1", _ZipFile);
            // The bytes are read before the zip file and the folder are deleted, so nothing from
            // this run stays on disk once the method returns.
            var _MemoryStream = File.ReadAllBytes(_ZipFile);
            File.Delete(_ZipFile);
            Directory.Delete(System.IO.Directory.GetCurrentDirectory() + "\\Temp\\GSTR1",true);
            return _MemoryStream;
        }
        #endregion
    }
}
