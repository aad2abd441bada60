/*
 * Builds a GSTR1 workbook for the date range fromDate..toDate by filling a template with voucher
 * data, then returns the saved workbook zipped as bytes. The method queries the database with
 * Dapper once per sheet: b2b, b2cl, b2cs, cdnr, cdnur, exemp, hsn and docs. Each set of rows is
 * copied into an object[,] whose column order matches the template sheet, and is written in one
 * block from row 5 down. The Excel instance must be saved, quit and released before the output
 * folder is zipped, read back and deleted.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using Microsoft.Owin;
using System.Web.Http;
using MimeKit;
using System.Dynamic;
using Dapper;
using Ionic.Zip;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {

        /// <summary>
        /// fromDate and toDate are pasted as integers into every query and compared with
        /// Vouchers.VoucherDate, so both ends of the range are included. Every call uses the same
        /// folder, Temp/GSTR1, under the current directory, and deletes it again before returning
        /// the zip bytes.
        /// </summary>
        public byte[] GSTR1(IDbConnection conn, int fromDate,int toDate)
        {
            #region fields
            string Branch = "";
            // The State value of one Branches row is sent to later queries as @Branch. It is
            // compared with Ledgers.State_Id to split same-state parties from other-state parties
            // in b2cl, b2cs, cdnur and exemp.
            Branch = conn.ExecuteScalar<string>("Select top 1 State from Branches");
            // Where Excel runs through COM, every object taken from it must be released at the
            // end. Otherwise the Excel process stays alive after the request.
            Excel.Application excelApp = new Excel.Application();
            // The template is opened from eFile/GSTR1.xlsx under the current directory. Because
            // the result is written later with SaveAs to a different path, the template file
            // itself is not overwritten.
            string path = Path.Combine(Directory.GetCurrentDirectory(), "eFile", "GSTR1.xlsx");
            Excel.Workbook workbook = excelApp.Workbooks.Open(path);
            string ab = workbook.Name;


            // Reads the b2b sheet by name; the cast gives null if the template has no sheet with
            // that name.
            Excel.Worksheet worksheet = (workbook.Worksheets["b2b"] as Excel.Worksheet);
            // The b2b rows are sales and GST Outward vouchers with Status above 0 and series flag
            // A equal to 1, for Regular Registration or Composition Dealer parties. Grouping by
            // invoice and GST rate gives one row per rate: an invoice with items at 5 and 18
            // percent gives two rows, each with its own summed taxable amount. The date range and
            // GST above 0 are checked in HAVING, and rows are ordered by date and then number.
            var res = conn.Query<ModGstr>("SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.Number, Vouchers.FormatedNumber as InvoiceNo, Vouchers.VoucherDate as InvoiceDate, Vouchers.Amount as Amount, States.GSTCode as StateCode, States.Name as StateName, VoucherMetas.GST as Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id WHERE(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.Number, Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST HAVING(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherMetas.GST) > 0)) ORDER BY Vouchers.VoucherDate ,Vouchers.Number", IsolationLevel.ReadUncommitted).ToList();
            // The 13 columns map in order to sheet columns A to M. Cells left unset stay null and
            // are written to Excel as empty.
            object[,] vs = new object[res.Count, 13];
            int it = 0;

            foreach (var r in res)
            {
                vs[it, 0] = r.PartyGSTIN;
                vs[it, 1] = r.PartyName;
                vs[it, 2] = r.InvoiceNo;
                // InvoiceDate is converted with the ToDate extension and written as text in day,
                // abbreviated month, four-digit year form.
                vs[it, 3] = r.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                vs[it, 4] = r.Amount;
                // The place-of-supply column joins the state GST code and state name with a
                // hyphen; a code of 27 and a name N give "27-N".
                vs[it, 5] = r.StateCode + "-" + r.StateName ;
                vs[it, 6] = "N";
                vs[it, 8] = "Regular";
                vs[it, 9] = "";
                vs[it, 7] = "";
                vs[it, 10] = r.Gst;
                vs[it, 11] = r.Taxable;
                vs[it, 12] = "";
                it++;
            }
            Excel.Range range1 = worksheet.Cells[5, 1] as Excel.Range;
            // The last row is Count + 4 because data starts at row 5. For 3 results the block is
            // A5:M7, and its size must match vs exactly. With no results the block stays on row 5.
            Excel.Range range2 = worksheet.Cells[(Math.Max(res.Count, 1) + 4), 13] as Excel.Range;

            Excel.Range range3 =  worksheet.get_Range(range1, range2);
            // Assigning the whole 2-D array to Value writes every cell of the block in a single
            // COM call rather than one call per cell.
            range3.Value = vs;
            #endregion
            #region b2cl  worksheet building
            worksheet = (workbook.Worksheets["b2cl"] as Excel.Worksheet); 
            // This is the b2cl sheet: unregistered buyers in another state whose voucher Amount is
            // over 250000. Credit notes are left to the cdnur sheet. The limit is strict, so an
            // amount of exactly 250000 does not count as over it.
            var res1= conn.Query<ModGstr>("SELECT Vouchers.FormatedNumber AS InvoiceNo, Vouchers.VoucherDate AS InvoiceDate, Vouchers.Amount AS Amount, States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name='Credit Note',-1*Sum(VoucherMetas.TaxableAmount),Sum(VoucherMetas.TaxableAmount)) AS Taxable FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Ledgers.State_Id) <> @Branch) AND((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Unregistered')) GROUP BY Vouchers.FormatedNumber, Vouchers.VoucherDate, Vouchers.Amount, States.GSTCode, States.Name, VoucherMetas.GST,VoucherGroups.Name  HAVING(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Amount) > 250000) AND((VoucherMetas.GST) > 0))", new { Branch }).ToList();
            // The ten b2cl columns run A to J. Columns A to D and F to G carry the invoice data,
            // and the others are empty strings.
            vs = new object[res1.Count, 10];
            it = 0;

            foreach (var r in res1)
            {
                vs[it, 0] = r.InvoiceNo;
                vs[it, 1] = r.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                vs[it, 2] = r.Amount;
                vs[it, 3] = r.StateCode + "-" + r.StateName;
                vs[it, 4] = "";
                vs[it, 5] = r.Gst;
                vs[it, 6] = r.Taxable;
                vs[it, 7] ="";
                vs[it, 8] = "";
                vs[it, 9] = "";
                it++;
            }

            range1 = worksheet.Cells[5, 1] as Excel.Range;
            // The last row uses the same Count + 4 rule as b2b, and the last column is J (10) to
            // match the array width.
            range2 = worksheet.Cells[(Math.Max(res1.Count, 1) + 4), 10] as Excel.Range;

            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion
            #region b2cs  worksheet building
            // The b2cs sheet holds summary rows per state and rate, not one row per invoice.
            worksheet = (workbook.Worksheets["b2cs"] as Excel.Worksheet);
            // The inner query keeps unregistered-party vouchers of at most 250000, plus those over
            // 250000 in the branch's own state. This is the complement of what b2cl and cdnur
            // take. Sale, GST Outward and Credit Note groups are included; credit-note taxable
            // amounts are negated and then summed per state and rate by the outer query. For
            // example, 5000 of sales and a 1000 credit note at 18 percent for one state give a
            // single row of 4000.
            var res2= conn.Query<ModGstr>("Select StateCode, StateName, Gst, sum(Taxable) as Taxable from (SELECT States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, IIf(VoucherGroups.Name='Credit Note',-1*Sum(VoucherMetas.TaxableAmount),Sum(VoucherMetas.TaxableAmount)) AS Taxable, Ledgers.State_Id FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE Vouchers.VoucherDate >=  " + fromDate.ToString() + " And Vouchers.VoucherDate <= " + toDate.ToString() + "  AND Vouchers.Status > 0 AND VoucherSeries.A = 1 AND Ledgers.RegStatus = 'Unregistered' AND(Vouchers.Amount <= 250000    or(Vouchers.Amount > 250000 And  Ledgers.State_Id = @Branch)) GROUP BY States.GSTCode, States.Name, VoucherMetas.GST, VoucherGroups.Name, Ledgers.State_Id HAVING(((VoucherMetas.GST) > 0) AND((VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward'))) as a group by StateCode, StateName, Gst ", new { Branch }).ToList();

            vs = new object[res2.Count, 7];
            it = 0;

            foreach (var r in res2)
            {
                // Every b2cs row gets the fixed type "OE" in column A.
                vs[it, 0] = "OE";
                vs[it, 1] = r.StateCode + "-" + r.StateName;
                vs[it, 2] = "";
                vs[it, 3] = r.Gst;
                vs[it, 4] = r.Taxable;
                vs[it, 5] = "";
                vs[it, 6] = "";

                it++;
            }

            range1 = worksheet.Cells[5, 1] as Excel.Range;
            // Seven columns, A to G, match the seven-column array built above.
            range2 = worksheet.Cells[(Math.Max(res2.Count, 1) + 4), 7] as Excel.Range;

            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion
            #region cdnr  worksheet building
            // The cdnr sheet lists credit notes issued to registered and composition parties.
            worksheet = (workbook.Worksheets["cdnr"] as Excel.Worksheet);
            // This query selects only the Credit Note group, for Regular Registration or
            // Composition Dealer parties, with one row per note and GST rate. Unlike b2cs and hsn,
            // Taxable is summed without negation, so it stays positive. The rows are ordered by
            // voucher date.
            var res3= conn.Query<ModGstr>("SELECT Ledgers.GSTIN as PartyGSTIN, Ledgers.Name as PartyName, Vouchers.FormatedNumber as InvoiceNo ,Vouchers.VoucherDate as InvoiceDate,States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount as Amount FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer')) GROUP BY Ledgers.GSTIN, Ledgers.Name, Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.VoucherDate, Vouchers.Amount, VoucherGroups.Name HAVING(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherGroups.Name) = 'Credit Note')) order by Vouchers.VoucherDate", IsolationLevel.ReadUncommitted).ToList();
            vs = new object[res3.Count, 13];
            it = 0;

            foreach (var r in res3)
            {
                vs[it, 0] = r.PartyGSTIN;
                vs[it, 1] = r.PartyName;
                vs[it, 2] = r.InvoiceNo;
                vs[it, 3] = r.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                // Column E holds the fixed note type "C". Column I (index 8) holds the voucher
                // Amount, and column H holds "Regular".
                vs[it, 4] = "C";
                vs[it, 5] = r.StateCode + "-" + r.StateName;
                vs[it, 6] = "N";
                vs[it, 7] = "Regular";
                vs[it, 8] = r.Amount;
                vs[it, 9] = "";
                vs[it, 10] = r.Gst;
                vs[it, 11] = r.Taxable;
                vs[it, 12] = "";
                it++;
            }

            range1 = worksheet.Cells[5, 1] as Excel.Range;
            range2 = worksheet.Cells[(Math.Max(res3.Count, 1) + 4), 13] as Excel.Range;

            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion
            #region cdnur  worksheet building
            // The cdnur sheet lists credit notes to unregistered parties in another state.
            worksheet = (workbook.Worksheets["cdnur"] as Excel.Worksheet);
            // The same strict 250000 limit and other-state test as b2cl apply, but only to the
            // Credit Note group. Taxable is a positive sum per note and rate.
            var res4= conn.Query<ModGstr>("SELECT Vouchers.FormatedNumber AS InvoiceNo, Vouchers.VoucherDate as InvoiceDate, States.GSTCode AS StateCode, States.Name AS StateName, VoucherMetas.GST AS Gst, Sum(VoucherMetas.TaxableAmount) AS Taxable, Vouchers.Amount AS Amount FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Ledgers.State_Id) <> @Branch) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Unregistered')) GROUP BY Vouchers.FormatedNumber, States.GSTCode, States.Name, VoucherMetas.GST, Vouchers.Amount, Vouchers.VoucherDate, VoucherGroups.Name HAVING(((Vouchers.Amount) > 250000) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherGroups.Name) = 'Credit Note'))  ", new { Branch }).ToList();
            
            vs = new object[res4.Count, 10];
            it = 0;

            foreach (var r in res4)
            {
                // Column A is written empty. The note number starts in column B, and column D
                // holds the fixed type "C".
                vs[it, 0] = "";
                vs[it, 1] = r.InvoiceNo;
                vs[it, 2] = r.InvoiceDate.ToDate().ToString("dd-MMM-yyyy");
                vs[it, 3] = "C";
                vs[it, 4] = r.StateCode + "-" + r.StateName;
                vs[it, 5] = r.Amount;
                vs[it, 6] = "";
                vs[it, 7] = r.Gst;
                vs[it, 8] = r.Taxable;
                vs[it, 9] = "";
                it++;
            }

            range1 = worksheet.Cells[5, 1] as Excel.Range;
            range2 = worksheet.Cells[(Math.Max(res4.Count, 1) + 4), 10] as Excel.Range;

            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion
            #region exemp  worksheet building
            // The exemp sheet gets four totals of zero-rated taxable value, one per row from 5 to
            // 8. Each total comes from the same query shape with a different state test and
            // registration test.
            worksheet = (workbook.Worksheets["exemp"] as Excel.Worksheet);

            // The inner query sums taxable amounts per voucher group, with Credit Note sums
            // negated, and the outer query adds those group totals into one number. For example,
            // 3000 of sales, 500 of GST Outward and a 400 credit note give 3100.
            string sq = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";

            sq += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Row 5 covers GST of 0, parties outside the branch state, and Regular Registration or
            // Composition Dealer parties.
            sq += " WHERE(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) <> @Branch) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            sq += " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";
            decimal Count1 = new decimal();
            // ExecuteScalar reads the first column of the first row, which is the single summed
            // Taxable value.
            Count1 = conn.ExecuteScalar<decimal>(sq, new { Branch }, null, null, null);
            // The range spans columns B to D, and Excel fills it from the top-left of the array.
            // Column C gets the total, and columns B and D get 0.
            vs = new object[1, 4];
            vs[0, 0] = 0;
            vs[0, 1] = Count1;
            vs[0, 2] = 0;
            range1 = (worksheet.Cells[5, 2] as Excel.Range);
            range2 = (worksheet.Cells[5, 4] as Excel.Range);
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            sq = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            sq += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Row 6 uses the same filters as row 5, except that the party state equals the branch
            // state.
            sq += " WHERE(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((VoucherMetas.GST) = 0) AND((Ledgers.State_Id) = @Branch) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Ledgers.RegStatus) = 'Regular Registration' Or(Ledgers.RegStatus) = 'Composition Dealer'))";
            sq += " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            Count1 = new decimal();
            Count1 = conn.ExecuteScalar<decimal>(sq, new { Branch }, null, null, null);
            vs = new object[1, 4];
            vs[0, 0] = 0;
            vs[0, 1] = Count1;
            vs[0, 2] = 0;
            range1 = (worksheet.Cells[6, 2] as Excel.Range);
            range2 = (worksheet.Cells[6, 4] as Excel.Range);
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            sq = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            sq += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Row 7 covers unregistered parties outside the branch state.
            sq += " WHERE (((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)<>@Branch) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            sq += " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            Count1 = new decimal();
            Count1 = conn.ExecuteScalar<decimal>(sq, new { Branch }, null, null, null);
            vs = new object[1, 4];
            vs[0, 0] = 0;
            vs[0, 1] = Count1;
            vs[0, 2] = 0;
            range1 = (worksheet.Cells[7, 2] as Excel.Range);
            range2 = (worksheet.Cells[7, 4] as Excel.Range);
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;


            sq = "Select  sum(Taxable) as Taxable  from(SELECT iif(VoucherGroups.Name= 'Credit Note',-1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount) ) AS Taxable";
            sq += " FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId";
            // Row 8 covers unregistered parties inside the branch state. Together, rows 5 to 8
            // take every pairing of same-state or other-state with registered or unregistered.
            sq += " WHERE (((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((VoucherMetas.GST)=0) AND ((Ledgers.State_Id)=@Branch) AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1) AND ((Ledgers.RegStatus)='Unregistered'))";
            sq += " GROUP BY VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note'))) as res";

            Count1 = new decimal();
            Count1 = conn.ExecuteScalar<decimal>(sq, new { Branch }, null, null, null);
            vs = new object[1, 4];
            vs[0, 0] = 0;
            vs[0, 1] = Count1;
            vs[0, 2] = 0;
            range1 = (worksheet.Cells[8, 2] as Excel.Range);
            range2 = (worksheet.Cells[8, 4] as Excel.Range);
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion
            #region hsn  worksheet building
            // The hsn sheet totals every sale, GST Outward and credit-note line by HSN code, GST
            // rate and unit, whatever the party's registration.
            worksheet = (workbook.Worksheets["hsn"] as Excel.Worksheet);
            // Quantity is Quantity times VariantValue. Taxable, quantity and the CGST, SGST and
            // IGST amounts are negated for credit notes inside the subquery and then summed. So 10
            // units sold and 2 returned for one code, rate and unit give 8. Rows whose HSNCode is
            // empty or NULL are dropped by the HSNCode <> '' test.
            var res9= conn.Query<ModGstr>("SELECT res.HSNCode,  res.Gst, res.UOM, Sum(res.Taxable) AS Taxable, Sum(res.Quantity) AS Quantity, Sum(res.Cgst) AS Cgst, Sum(res.Sgst) AS Sgst, Sum(res.Igst) AS Igst,Sum(res.Taxable) +  Sum(res.Cgst)+ Sum(res.Sgst) +  Sum(res.Igst)as Amount FROM(SELECT VoucherMetas.HSNCode, VoucherMetas.GST AS Gst, VoucherMetas.UOM, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.TaxableAmount), Sum(VoucherMetas.TaxableAmount)) AS Taxable, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue]), Sum([VoucherMetas].[Quantity] *[VoucherMetas].[VariantValue])) AS Quantity, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.CAmt), Sum(VoucherMetas.CAmt)) AS Cgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.SAmt), Sum(VoucherMetas.SAmt)) AS Sgst, IIf(VoucherGroups.Name = 'Credit Note', -1 * Sum(VoucherMetas.IAmt), Sum(VoucherMetas.IAmt)) AS Igst FROM((((Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId WHERE(((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1)) GROUP BY VoucherMetas.HSNCode, VoucherMetas.GST, VoucherMetas.UOM, VoucherGroups.Name HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'GST Outward' Or(VoucherGroups.Name) = 'Credit Note')))  AS res where HSNCode <>'' GROUP BY  res.HSNCode, res.Gst, res.UOM; ", IsolationLevel.ReadUncommitted).ToList();
            vs = new object[res9.Count, 11];
            it = 0;
            foreach (var r in res9)
            {
                vs[it, 0] = r.HSNCode; //HSN
                // The description is built from the code and rate; code 1234 at 18 gives "1234 GST
                // 18 PERCENT".
                vs[it, 1] = string.Format("{0} GST {1} PERCENT", r.HSNCode, r.Gst);//Description
                vs[it, 2] = r.UOM;//UQC
                vs[it, 3] = r.Quantity;
                // The total value is computed here from the four sums: taxable 1000 with CGST 90,
                // SGST 90 and IGST 0 gives 1180.
                vs[it, 4] = r.Taxable + r.Cgst + r.Sgst + r.Igst; ;
                vs[it, 5] =r.Gst;
                vs[it, 6] =r.Taxable ;
                vs[it, 7] =r.Igst;
                vs[it, 8] =r.Cgst;
                vs[it, 9] =r.Sgst;
                // Column K (index 10) is always written as 0.
                vs[it, 10] =0;
                it++;
            }
            range1 = worksheet.Cells[5, 1] as Excel.Range;
            range2 = worksheet.Cells[(Math.Max(res9.Count, 1) + 4), 11] as Excel.Range;
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion
            #region docs  worksheet building
            // The docs sheet summarises each voucher series: its first and last document number,
            // the span of numbers, and how many numbers in that span are missing.
            worksheet = (workbook.Worksheets["docs"] as Excel.Worksheet);
            // One row is returned per series name that has an active Sale or GST Outward voucher
            // in the range. That series list drives the per-series queries below.
            var grps= conn.Query<ModGstr>("SELECT VoucherSeries.Name as VoucherSeries, Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE (((VoucherGroups.Name)='Sale' Or (VoucherGroups.Name)='GST Outward') AND ((VoucherSeries.A)=1) AND ((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((Vouchers.Status)>0)) GROUP BY VoucherSeries.Name", IsolationLevel.ReadUncommitted).ToList();
            vs = new object[grps.Count, 5];
            it = 0;
            foreach (var grp in grps)
            {
                vs[it, 0] = "Invoices for outward supply";
                // The first number is the FormatedNumber of the lowest Number in the series, taken
                // by ordering ascending. First() has a row to return because the series came from
                // grps under the same date, status and A filters.
                var First = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number", new { grp.VoucherSeries }).First();
                vs[it, 1] = First.FirstOfFormatedNumber;
                // The same query ordered by Number DESC gives the last number. Its column keeps
                // the alias FirstOfFormatedNumber, which is why the next line reads that name.
                var Last = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number DESC", new { grp.VoucherSeries }).First();
                vs[it, 2] = Last.FirstOfFormatedNumber;
                int Count = 0;
                // The number of active vouchers in the series for the range is filtered to A = 1
                // through GROUP BY and HAVING, not through WHERE.
                var count = conn.Query("SELECT Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ")) GROUP BY VoucherSeries.A HAVING(((VoucherSeries.A) = 1))", new { grp.VoucherSeries }).First();
                Count = count.CountOfId;
                // The smallest and largest Number are read through Dapper's dynamic rows and
                // converted to int on assignment.
                var minim = conn.Query("SELECT Min(Vouchers.Number) AS MinOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))  ", new { grp.VoucherSeries }).First();
                int Min = minim.MinOfNumber;
                var maxim = conn.Query("SELECT Max(Vouchers.Number) AS MaxOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))", new { grp.VoucherSeries }).First();
                int Max = maxim.MaxOfNumber;
                // The total is the span Max - Min + 1, and the missing count is that span minus
                // the vouchers found. Numbers 101 to 150 with 47 vouchers give a total of 50 and 3
                // missing.
                vs[it, 3] = Max - Min + 1;
                vs[it, 4] = Max - Min + 1 - Count;
                it++;
            }
            range1 = worksheet.Cells[5, 1] as Excel.Range;
            range2 = worksheet.Cells[(Math.Max(grps.Count, 1) + 4), 5] as Excel.Range;
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            // The same per-series steps run again for RCM group series, labelled "Invoices for
            // inward supply from unregistered person". Their range is again anchored at cell A5 of
            // the docs sheet.
            grps= conn.Query<ModGstr>("SELECT VoucherSeries.Name as VoucherSeries, Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE (((VoucherGroups.Name)='RCM') AND ((VoucherSeries.A)=1) AND ((Vouchers.VoucherDate)>=" + fromDate.ToString() + " And (Vouchers.VoucherDate)<=" + toDate.ToString() + ") AND ((Vouchers.Status)>0)) GROUP BY VoucherSeries.Name", IsolationLevel.ReadUncommitted).ToList();
            vs = new object[grps.Count, 5];
            it = 0;
            foreach (var grp in grps)
            {
                vs[it, 0] = "Invoices for inward supply from unregistered person";
                var First = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number", new { grp.VoucherSeries }).First();
                vs[it, 1] = First.FirstOfFormatedNumber;
                var Last = conn.Query("SELECT Vouchers.FormatedNumber AS FirstOfFormatedNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ") AND((Vouchers.Status) > 0)) ORDER BY Vouchers.Number DESC", new { grp.VoucherSeries }).First();
                vs[it, 2] = Last.FirstOfFormatedNumber;
                int Count = 0;
                var count = conn.Query("SELECT Count(Vouchers.Id) AS CountOfId FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((Vouchers.Status) > 0) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + ")) GROUP BY VoucherSeries.A HAVING(((VoucherSeries.A) = 1))", new { grp.VoucherSeries }).First();
                Count = count.CountOfId;
                var minim = conn.Query("SELECT Min(Vouchers.Number) AS MinOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))  ", new { grp.VoucherSeries }).First();
                int Min = minim.MinOfNumber;
                var maxim = conn.Query("SELECT Max(Vouchers.Number) AS MaxOfNumber FROM(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id WHERE(((VoucherSeries.Name) = @VoucherSeries) AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))", new { grp.VoucherSeries }).First();
                int Max = maxim.MaxOfNumber;
                vs[it, 3] = Max - Min + 1;
                vs[it, 4] = Max - Min + 1 - Count;
                it++;
            }
            range1 = worksheet.Cells[5, 1] as Excel.Range;
            range2 = worksheet.Cells[(Math.Max(grps.Count, 1) + 4), 5] as Excel.Range;
            range3 = worksheet.get_Range(range1, range2);
            range3.Value = vs;
            #endregion

            // The output folder is made relative to the current directory, the same base that
            // SaveAs and the zip step use.
            if (!System.IO.Directory.Exists(Path.Combine("Temp", "GSTR1")))
            {
                System.IO.Directory.CreateDirectory(Path.Combine("Temp", "GSTR1"));
            }
            // The workbook is saved as .xlsx under Temp/GSTR1 with no conflict prompt, leaving the
            // opened template untouched.
            workbook.SaveAs(Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Temp", "GSTR1", "GSTR1.xlsx"), Excel.XlFileFormat.xlOpenXMLWorkbook, System.Reflection.Missing.Value, System.Reflection.Missing.Value, false, false, Excel.XlSaveAsAccessMode.xlNoChange, Excel.XlSaveConflictResolution.xlUserResolution, true,
System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            // Quit runs after SaveAs, because anything not yet saved is gone once Excel closes.
            excelApp.Quit();


            // Each COM wrapper is released once, if it is one, so that the Excel process can end.
            if (workbook != null && Marshal.IsComObject(workbook))
            {
                Marshal.ReleaseComObject(workbook);
            }
            if (worksheet != null && Marshal.IsComObject(worksheet))
            {
                Marshal.ReleaseComObject(worksheet);
            }
            if (excelApp != null && Marshal.IsComObject(excelApp))
            {
                Marshal.ReleaseComObject(excelApp);
            }
            workbook = null;
            worksheet = null;
            excelApp = null;
            // Clearing the references and forcing a collection lets the runtime finalise any
            // remaining COM wrappers.
            GC.Collect();

            string path2 = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Temp", "GSTR1.zip");
            // The zip holds the folder's contents, which is the single GSTR1.xlsx.
            // CreateFromDirectory fails if GSTR1.zip already exists, so that file is deleted once
            // its bytes are read.
            System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Temp", "GSTR1"), path2);
            var data = File.ReadAllBytes(path2);
            File.Delete(path2);
            // The recursive delete removes the folder and the saved workbook, so the next call
            // starts with an empty Temp/GSTR1.
            System.IO.Directory.Delete(Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Temp", "GSTR1"), true);
            // The caller receives the zip archive bytes, not the bare workbook.
            return data;
        }

    }
}
