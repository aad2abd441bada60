/*
 * Reads outward-supply, credit-note, HSN and document-series figures for a VoucherDate range from
 * the database with Dapper and writes them into named sheets of an Excel template through Excel
 * COM interop. Each sheet section follows the same path: run a query into ModGstr rows, copy the
 * rows into a two-dimensional object array, then assign that array to one block of cells starting
 * at row 5. The Excel application, the workbook, the `state` value used as the `@state` parameter,
 * and the reused list, array and range variables are shared across all sections. Every sheet must
 * be filled before SaveAs, and Excel must be quit and its COM objects released before the saved
 * folder is zipped, read into bytes and deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dapper;
using System.IO;
using System.Web.Http.Cors;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data.OleDb;
using ClosedXML.Excel;
using System.Reflection;
using RestSharp.Extensions;
using Microsoft.Office.Interop.Excel;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Returns the bytes of a zip archive holding one filled workbook. It needs Excel installed
        /// and eFile\GSTR1.xlsx under the current directory, with sheets named b2b, b2cl, b2cs,
        /// cdnr, cdnur, exemp, hsn and docs. fromDate and toDate are written into each SQL string
        /// as integer literals and compared with Vouchers.VoucherDate, so they must use the same
        /// integer encoding as that column. Both bounds are inclusive.
        /// </summary>
        public byte[] GSTR1old(IDbConnection conn, int fromDate, int toDate)
        {
            string state = "";
            // The value comes from the first row Branches returns, with no ORDER BY. It is bound
            // as @state in several queries below and compared with Ledgers.State_Id to split
            // parties into the two groups those queries keep apart.
            state = conn.ExecuteScalar<string>("Select top 1 State from Branches");
            Microsoft.Office.Interop.Excel.Application xlApp;
            // Starts the Excel application that opens, fills and saves the template below.
            xlApp = new Microsoft.Office.Interop.Excel.Application();
            // The path is resolved against the process's current directory, not the assembly
            // folder. The template is only opened here, and the filled copy is written elsewhere
            // by SaveAs, so the file on disk keeps its original contents.
            string filePath = Path.Combine(Directory.GetCurrentDirectory(), "eFile", "GSTR1.xlsx");
            Microsoft.Office.Interop.Excel._Workbook xlWorkbook = xlApp.Workbooks.Open(filePath);
            string filename = xlWorkbook.Name;
            // Worksheets are looked up by name. A template without a sheet of this name makes the
            // indexer throw before any data is written.
            Microsoft.Office.Interop.Excel.Worksheet xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["b2b"];
            // Selects Sale and GST Outward vouchers with Status above 0 and VoucherSeries.A equal
            // to 1, for parties registered as Regular Registration or Composition Dealer. Grouping
            // by invoice fields plus VoucherMetas.GST gives one row per invoice per tax rate. An
            // invoice carrying 5% and 18% lines therefore yields two rows with the same Amount and
            // separate Taxable sums. Rows are ordered by date and then voucher number.
            List<ModGstr> list = conn.Query<ModGstr>("SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.Number, Vouchers.FormatedNumber as InvoiceNo, Vouchers.VoucherDate as InvoiceDate, Vouchers.Amount as Amount, States.GSTCode as StateCode, States.Name as StateName, VoucherMetas.GST as Gst, " +
                "Sum(VoucherMetas.TaxableAmount) AS Taxable FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) " +
                "LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST HAVING(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherMetas.GST) > 0)) ORDER BY Vouchers.VoucherDate ,Vouchers.Number", System.Data.IsolationLevel.ReadUncommitted, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            // The array has 13 columns to match the b2b block A to M. Columns 7, 9 and 12 are set
            // to empty strings so those cells are cleared rather than left holding template
            // content.
            object[,] arr = new object[list.Count, 13];
            int ind = 0;
            foreach (ModGstr obj in list)
            {
                arr[ind, 0] = obj.PartyGSTIN;
                arr[ind, 1] = obj.PartyName;
                arr[ind, 2] = obj.InvoiceNo;
                // InvoiceDate goes through the ToDate extension and is written as text in
                // dd-MMM-yyyy form, not as an Excel date value.
                arr[ind, 3] = obj.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                arr[ind, 4] = obj.Amount;
                // The place-of-supply text joins the state's GST code and name with a hyphen. Code
                // 07 and name Delhi give "07-Delhi".
                arr[ind, 5] = obj.StateCode + "-" + obj.StateName;
                // Columns 6 and 8 hold the same constants, "N" and "Regular", on every b2b row.
                arr[ind, 6] = "N";
                arr[ind, 8] = "Regular";
                arr[ind, 9] = "";
                arr[ind, 7] = "";
                arr[ind, 10] = obj.Gst;
                arr[ind, 11] = obj.Taxable;
                arr[ind, 12] = "";
                ind = ind + 1;
            }
            Microsoft.Office.Interop.Excel.Range firstCell = xlWorksheet.Cells[5, 1];
            // Data starts at row 5, so N rows end at row N + 4; for example, 3 invoices fill rows
            // 5 to 7, columns 1 to 13. Math.Max keeps the last row at 5 or more when the query
            // returns nothing, so the range never ends above its first cell.
            Microsoft.Office.Interop.Excel.Range lastCell = xlWorksheet.Cells[Math.Max(list.Count, 1) + 4, 13];
            Microsoft.Office.Interop.Excel.Range excelRange = xlWorksheet.Range[firstCell, lastCell];
            // Assigning the whole array in one call writes every cell in a single COM round trip
            // instead of one call per cell. The array's row and column counts line up with the
            // range built just above.
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["b2cl"];
            // This query covers interstate supplies: parties whose State_Id differs from the
            // branch state. It takes unregistered parties with invoice amount above 250000 only.
            // Credit notes are left to the cdnur sheet.
            list = conn.Query<ModGstr>("SELECT Vouchers.FormatedNumber AS InvoiceNo, Vouchers.VoucherDate AS InvoiceDate, Vouchers.Amount AS Amount, States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name='Credit Note',-1*Sum(VoucherMetas.TaxableAmount),Sum(VoucherMetas.TaxableAmount)) AS Taxable FROM((((Vouchers " +
                "LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Ledgers.State_Id) <> @state) " +
                "AND((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Unregistered')) GROUP BY Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST,VoucherGroups.Name " +
                " HAVING(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Amount) > 250000) AND((VoucherMetas.GST) > 0))", new { state }, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            // The b2cl block is 10 columns wide. Columns 4, 7, 8 and 9 are written as empty
            // strings.
            arr = new object[list.Count, 10];
            ind = 0;
            foreach (ModGstr obj in list)
            {
                arr[ind, 0] = obj.InvoiceNo;
                arr[ind, 1] = obj.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                arr[ind, 2] = obj.Amount;
                arr[ind, 3] = obj.StateCode + "-" + obj.StateName;
                arr[ind, 4] = "";
                arr[ind, 5] = obj.Gst;
                arr[ind, 6] = obj.Taxable;
                arr[ind, 7] = "";
                arr[ind, 8] = "";
                arr[ind, 9] = "";
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(list.Count, 1) + 4, 10];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["b2cs"];
            // This query covers all remaining unregistered supplies: amounts up to 250000, or
            // above 250000 within the branch state. The inner query negates credit notes per
            // group. The outer query nets them out per state and rate.
            list = conn.Query<ModGstr>("Select StateCode, StateName, Gst, sum(Taxable) as Taxable from (SELECT States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name='Credit Note',-1*Sum(VoucherMetas.TaxableAmount),Sum(VoucherMetas.TaxableAmount)) AS Taxable, Ledgers.State_Id FROM((((Vouchers " +
                "LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE Vouchers.VoucherDate >= " +
                " " + fromDate.ToString() + " " + "And " + "Vouchers.VoucherDate <= " + toDate.ToString() + " " + " AND Vouchers.Status > 0 AND VoucherSeries.A = 1 AND Ledgers.RegStatus = 'Unregistered' AND(Vouchers.Amount <= 250000 " +
                "   or(Vouchers.Amount > 250000 And " + " Ledgers.State_Id = @state)) GROUP BY States.GSTCode, States.Name, VoucherMetas.GST, VoucherGroups.Name, Ledgers.State_Id HAVING(((VoucherMetas.GST) > 0) AND((VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward'))) as a group by StateCode, StateName, Gst ", new { state }, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            // The b2cs query returns one row per state code, name and GST rate, and each becomes
            // one sheet row. For example, sales taxable at 1000 and a credit note at 200 for the
            // same state and rate become inner rows of 1000 and -200, and the outer sum gives 800.
            arr = new object[list.Count, 7];
            ind = 0;
            foreach (ModGstr obj in list)
            {
                // Every b2cs row carries the constant type "OE" in column 1.
                arr[ind, 0] = "OE";
                arr[ind, 1] = obj.StateCode + "-" + obj.StateName;
                arr[ind, 2] = "";
                arr[ind, 3] = obj.Gst;
                arr[ind, 4] = obj.Taxable;
                arr[ind, 5] = "";
                arr[ind, 6] = "";
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(list.Count, 1) + 4, 7];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["cdnr"];
            // Selects credit-note vouchers of Regular Registration and Composition Dealer parties
            // in the date range. They are grouped per voucher and GST rate and ordered by date.
            // Unlike the b2cs and hsn queries, Taxable is not negated here, so credit notes appear
            // with their stored sign.
            list = conn.Query<ModGstr>("SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.FormatedNumber as InvoiceNo ,Vouchers.VoucherDate as InvoiceDate,States.GSTCode AS StateCode, States.Name AS StateName, " +
                "VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount as Amount " +
                "FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                "LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' " +
                "Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.VoucherDate, Vouchers.Amount, VoucherGroups.Name " +
                "HAVING(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherGroups.Name) = 'Credit Note')) order by Vouchers.VoucherDate", System.Data.IsolationLevel.ReadUncommitted, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            // Column 4 is always "C", and the voucher Amount goes in column 8 rather than column 4
            // as on the b2b sheet.
            arr = new object[list.Count, 13];
            ind = 0;
            foreach (ModGstr obj in list)
            {
                arr[ind, 0] = obj.PartyGSTIN;
                arr[ind, 1] = obj.PartyName;
                arr[ind, 2] = obj.InvoiceNo;
                arr[ind, 3] = obj.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                arr[ind, 4] = "C";
                arr[ind, 5] = obj.StateCode + "-" + obj.StateName;
                arr[ind, 6] = "N";
                arr[ind, 7] = "Regular";
                arr[ind, 8] = obj.Amount;
                arr[ind, 9] = "";
                arr[ind, 10] = obj.Gst;
                arr[ind, 11] = obj.Taxable;
                arr[ind, 12] = "";
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(list.Count, 1) + 4, 13];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["cdnur"];
            // Selects credit notes from Unregistered parties whose State_Id differs from @state
            // and whose voucher Amount is above 250000. Rows are grouped per voucher and GST rate,
            // and the Amount and date conditions are applied in HAVING.
            list = conn.Query<ModGstr>("SELECT Vouchers.FormatedNumber AS InvoiceNo, Vouchers.VoucherDate as InvoiceDate, States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount AS Amount " +
                "FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                "LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Ledgers.State_Id) <> @state) " +
                "AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Unregistered')) GROUP BY Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.Amount, Vouchers.VoucherDate, VoucherGroups.Name HAVING(((Vouchers.Amount) > 250000) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " " +
                "And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherGroups.Name) = 'Credit Note'))  ", new { state }, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            arr = new object[list.Count, 10];
            ind = 0;
            foreach (ModGstr obj in list)
            {
                // Column 0 is left empty. Invoice number, date and the "C" marker shift one column
                // right compared with the cdnr layout.
                arr[ind, 0] = "";
                arr[ind, 1] = obj.InvoiceNo;
                arr[ind, 2] = obj.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                arr[ind, 3] = "C";
                arr[ind, 4] = obj.StateCode + "-" + obj.StateName;
                arr[ind, 5] = obj.Amount;
                arr[ind, 6] = "";
                arr[ind, 7] = obj.Gst;
                arr[ind, 8] = obj.Taxable;
                arr[ind, 9] = "";
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(list.Count, 1) + 4, 10];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["exemp"];
            // The exemp sheet gets four single totals of zero-rated taxable value. Each total
            // comes from the same query shape with a different filter. The inner query sums
            // TaxableAmount per voucher group and negates the Credit Note group. The outer query
            // adds those group totals into one net figure.
            string query = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            query = query + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                "LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // This first total covers registered and composition parties whose State_Id differs
            // from @state, on lines with GST equal to 0.
            query = query + " WHERE(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherMetas.GST) = 0) " +
                "AND((Ledgers.State_Id) <> @state) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            query = query + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";
            decimal rs = 0;
            // ExecuteScalar reads the single outer sum into rs. The variable is reused for each of
            // the four totals, so each query must run before its own write.
            rs = conn.ExecuteScalar<decimal>(query, new { state }, transaction: null, commandType: null);
            arr = new object[1, 4];
            arr[0, 0] = 0;
            arr[0, 1] = rs;
            arr[0, 2] = 0;
            // The target range is row 5, columns 2 to 4. Columns 2 and 4 receive 0, and column 3
            // receives the net total.
            firstCell = xlWorksheet.Cells[5, 2];
            lastCell = xlWorksheet.Cells[5, 4];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            query = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            query = query + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                "LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // The second total uses the same registration filter with State_Id equal to @state. It
            // goes to row 6.
            query = query + " WHERE(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherMetas.GST) = 0) " +
                "AND((Ledgers.State_Id) = @state) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            query = query + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";
            rs = 0;
            rs = conn.ExecuteScalar<decimal>(query, new { state }, transaction: null, commandType: null);
            arr = new object[1, 4];
            arr[0, 0] = 0;
            arr[0, 1] = rs;
            arr[0, 2] = 0;
            firstCell = xlWorksheet.Cells[6, 2];
            lastCell = xlWorksheet.Cells[6, 4];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            query = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            query = query + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                "LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // The third total covers Unregistered parties with State_Id different from @state. It
            // goes to row 7.
            query = query + " WHERE (((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((VoucherMetas.GST)=0) " +
                "AND ((Ledgers.State_Id)<>@state) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            query = query + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";
            rs = 0;
            rs = conn.ExecuteScalar<decimal>(query, new { state }, transaction: null, commandType: null);
            arr = new object[1, 4];
            arr[0, 0] = 0;
            arr[0, 1] = rs;
            arr[0, 2] = 0;
            firstCell = xlWorksheet.Cells[7, 2];
            lastCell = xlWorksheet.Cells[7, 4];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            query = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            query = query + " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                "LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                "LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // The fourth total covers Unregistered parties with State_Id equal to @state. It goes
            // to row 8.
            query = query + " WHERE (((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((VoucherMetas.GST)=0) " +
                "AND ((Ledgers.State_Id)=@state) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            query = query + " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";
            rs = 0;
            rs = conn.ExecuteScalar<decimal>(query, new { state }, transaction: null, commandType: null);
            arr = new object[1, 4];
            arr[0, 0] = 0;
            arr[0, 1] = rs;
            arr[0, 2] = 0;
            firstCell = xlWorksheet.Cells[8, 2];
            lastCell = xlWorksheet.Cells[8, 4];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["hsn"];
            // The inner query totals taxable value, quantity times VariantValue, CAmt, SAmt and
            // IAmt per HSN code, rate, UOM and voucher group, negating every figure of the Credit
            // Note group. The outer query nets those groups per HSN code, rate and UOM and drops
            // rows with an empty HSN code. This query has no registration filter, so all parties
            // are counted.
            list = conn.Query<ModGstr>("SELECT res.HSNCode,  res.Gst, res.UOM, Sum(res.Taxable) AS Taxable, Sum(res.Quantity) AS Quantity, Sum(res.Cgst) AS Cgst, Sum(res.Sgst) AS Sgst, Sum(res.Igst) AS Igst" +
                ",Sum(res.Taxable) +  Sum(res.Cgst)+ Sum(res.Sgst) +  Sum(res.Igst)as Amount FROM(SELECT VoucherMetas.HSNCode, VoucherMetas.GST AS Gst, VoucherMetas.UOM, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue]), Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue])) AS Quantity, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.CAmt), Sum(VoucherMetas.CAmt)) AS Cgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.SAmt), Sum(VoucherMetas.SAmt)) AS Sgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.IAmt), Sum(VoucherMetas.IAmt)) AS Igst FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1)) GROUP BY VoucherMetas.HSNCode, VoucherMetas.GST, VoucherMetas.UOM, VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note')))  AS res where HSNCode <>'' GROUP BY  res.HSNCode, res.Gst, res.UOM; ", System.Data.IsolationLevel.ReadUncommitted, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            // Each HSN row fills 11 columns. Column 10 is always written as 0.
            arr = new object[list.Count, 11];
            ind = 0;
            foreach (ModGstr obj in list)
            {
                arr[ind, 0] = obj.HSNCode;
                // The description is built from the code and rate. HSN 1234 at rate 18 gives "1234
                // GST 18 PERCENT".
                arr[ind, 1] = obj.HSNCode + " GST " + obj.Gst + " PERCENT";
                arr[ind, 2] = obj.UOM;
                arr[ind, 3] = obj.Quantity;
                // The total value is recomputed from the parts instead of read from the query's
                // Amount column. Taxable 1000 with Cgst 90, Sgst 90 and Igst 0 gives 1180.
                arr[ind, 4] = obj.Taxable + obj.Cgst + obj.Sgst + obj.Igst;
                arr[ind, 5] = obj.Gst;
                arr[ind, 6] = obj.Taxable;
                arr[ind, 7] = obj.Igst;
                arr[ind, 8] = obj.Cgst;
                arr[ind, 9] = obj.Sgst;
                arr[ind, 10] = 0;
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(list.Count, 1) + 4, 11];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets["docs"];
            // Finds every voucher series of the Sale or GST Outward groups that has at least one
            // voucher with Status above 0, VoucherSeries.A equal to 1 and a date in range. The
            // loop then builds one docs row per series.
            List<ModGstr> series = conn.Query<ModGstr>("SELECT VoucherSeries.Name as VoucherSeries, Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE " +
                "(((VoucherGroups.Name)='Sale' Or (VoucherGroups.Name)='GST Outward') AND ((VoucherSeries.A)=1) AND ((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((Vouchers.Status)>0)) GROUP BY VoucherSeries.Name", System.Data.IsolationLevel.ReadUncommitted, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            arr = new object[series.Count, 5];
            ind = 0;
            foreach (ModGstr grp in series)
            {
                arr[ind, 0] = "Invoices for outward supply";
                // The per-series queries use the same series name, A, status and date filters as
                // the outer query but drop the group filter. So they match a superset of the
                // vouchers already found, and First() always has a row to return. This query
                // orders by Number ascending to get the first formatted number.
                var l1 = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number", new { series = grp.VoucherSeries }).First();
                arr[ind, 1] = l1.FirstOfFormatedNumber;
                // The same selection ordered by Number descending gives the last formatted number
                // in the period.
                var l2 = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number DESC", new { series = grp.VoucherSeries }).First();
                arr[ind, 2] = l2.FirstOfFormatedNumber;
                int l3 = 0;
                // Counts the series' vouchers with Status above 0 in the range. The A equal to 1
                // condition is applied in HAVING after grouping on A.
                var res = conn.Query("SELECT Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ")) GROUP BY VoucherSeries.A HAVING(((VoucherSeries.A) = 1))", new { series = grp.VoucherSeries }).First();
                l3 = res.CountOfId;
                res = conn.Query("SELECT Min(Vouchers.Number) AS MinOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))  ", new { series = grp.VoucherSeries }).First();
                int x = res.MinOfNumber;
                res = conn.Query("SELECT Max(Vouchers.Number) AS MaxOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))", new { series = grp.VoucherSeries }).First();
                int y = res.MaxOfNumber;
                // Column 3 is the number span, the highest Number minus the lowest plus one.
                // Column 4 is that span minus the active voucher count. Numbers 101 to 110 with 8
                // active vouchers give 10 and 2.
                arr[ind, 3] = y - x + 1;
                arr[ind, 4] = (y - x + 1) - l3;
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(series.Count, 1) + 4, 5];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            // Repeats the docs calculation for voucher series of the RCM group with the same
            // filters. The label and counts are written to the docs sheet starting again at row 5,
            // column 1.
            series = conn.Query<ModGstr>("SELECT VoucherSeries.Name as VoucherSeries, Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE " +
                "(((VoucherGroups.Name)='RCM') AND ((VoucherSeries.A)=1) AND ((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((Vouchers.Status)>0)) GROUP BY VoucherSeries.Name", System.Data.IsolationLevel.ReadUncommitted, transaction: null, buffered: true, commandTimeout: null, commandType: null).ToList();
            arr = new object[series.Count, 5];
            ind = 0;
            foreach (ModGstr grp in series)
            {
                // Every row from this loop carries this fixed label in column 0. The remaining
                // columns are computed exactly as in the loop above.
                arr[ind, 0] = "Invoices for inward supply from unregistered person";
                var l1 = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number", new { series = grp.VoucherSeries }).First();
                arr[ind, 1] = l1.FirstOfFormatedNumber;
                var l2 = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number DESC", new { series = grp.VoucherSeries }).First();
                arr[ind, 2] = l2.FirstOfFormatedNumber;
                int l3 = 0;
                var res = conn.Query("SELECT Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ")) GROUP BY VoucherSeries.A HAVING(((VoucherSeries.A) = 1))", new { series = grp.VoucherSeries }).First();
                l3 = res.CountOfId;
                res = conn.Query("SELECT Min(Vouchers.Number) AS MinOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))  ", new { series = grp.VoucherSeries }).First();
                int x = res.MinOfNumber;
                res = conn.Query("SELECT Max(Vouchers.Number) AS MaxOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @series) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))", new { series = grp.VoucherSeries }).First();
                int y = res.MaxOfNumber;
                arr[ind, 3] = y - x + 1;
                arr[ind, 4] = (y - x + 1) - l3;
                ind = ind + 1;
            }
            firstCell = xlWorksheet.Cells[5, 1];
            lastCell = xlWorksheet.Cells[Math.Max(series.Count, 1) + 4, 5];
            excelRange = xlWorksheet.Range[firstCell, lastCell];
            excelRange.Value = arr;
            // This relative path resolves against the current directory, which is the same folder
            // the absolute SaveAs and zip paths below are built from.
            if (!Directory.Exists("Temp\\GSTR1"))
            {
                Directory.CreateDirectory("Temp\\GSTR1");
            }
            // Saves the filled workbook in .xlsx format as a new file inside Temp\GSTR1. The
            // positional arguments leave both passwords missing, turn off read-only recommendation
            // and backup, keep the access mode, leave conflict resolution to the user and add the
            // file to the recent list. The folder is deleted at the end of each completed call, so
            // normally no earlier file is there.
            xlWorkbook.SaveAs(Directory.GetCurrentDirectory() + "\\Temp\\GSTR1\\GSTR1.xlsx", Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook, System.Reflection.Missing.Value, System.Reflection.Missing.Value, false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Microsoft.Office.Interop.Excel.XlSaveConflictResolution.xlUserResolution, true, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            // Quit closes the Excel instance that opened the template. ReleaseComObject then drops
            // this code's references to the workbook, to the worksheet last held in xlWorksheet
            // and to the application. That lets the Excel process end instead of staying alive
            // behind the service.
            xlApp.Quit();
            if (xlWorkbook != null && Marshal.IsComObject(xlWorkbook))
            {
                Marshal.ReleaseComObject(xlWorkbook);
            }
            if (xlWorksheet != null && Marshal.IsComObject(xlWorksheet))
            {
                Marshal.ReleaseComObject(xlWorksheet);
            }
            if (xlApp != null && Marshal.IsComObject(xlApp))
            {
                Marshal.ReleaseComObject(xlApp);
            }
            xlWorkbook = null;
            xlWorksheet = null;
            xlApp = null;
            // Clearing the variables and forcing a collection lets the runtime finalize the other
            // runtime-callable wrappers still alive, such as the Range and Cells objects created
            // for each sheet.
            GC.Collect();
            // The archive path sits in Temp, outside the folder being zipped, so the archive does
            // not try to include itself. CreateFromDirectory throws if a file already exists at
            // this path, which is why the archive is deleted after it has been read.
            string toDate1 = Directory.GetCurrentDirectory() + "\\Temp\\GSTR1.zip";
            // Without the include-base-directory option, entries are stored at the archive root,
            // so the zip holds GSTR1.xlsx directly.
            System.IO.Compression.ZipFile.CreateFromDirectory(Directory.GetCurrentDirectory() + "\\Temp\\GSTR1", toDate1);
            // The bytes are read fully into memory before the archive and the work folder are
            // removed, so the returned array does not depend on the temporary files.
            var b = System.IO.File.ReadAllBytes(toDate1);
            System.IO.File.Delete(toDate1);
            // Deleting the folder recursively removes the saved workbook, so the next call starts
            // from an empty Temp\GSTR1 and SaveAs finds no existing file.
            System.IO.Directory.Delete(Directory.GetCurrentDirectory() + "\\Temp\\GSTR1", true);
            return b;
        }
    }
}
