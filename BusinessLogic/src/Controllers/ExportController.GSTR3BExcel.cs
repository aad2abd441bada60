/*
 * Fills an Excel GSTR-3B template with one period's tax totals and returns the result as zip
 * bytes. The period's start date sets the sheet's financial year and month. Voucher rows between
 * the two dates are summed by group, rate, ledger state and registration status, then split into
 * the return's sections. The filled workbook is saved to a fixed temp folder, zipped, read back
 * and deleted, so that folder and zip path are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web.Http;
using Dapper;
using ClosedXML.Excel;
using BusinessLogic.Models;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// The financial year, April to March, that holds the date: "2022-23" for 20220401 and
        /// for 20230131.
        /// </summary>
        private static string FinancialYear(int date)
        {
            // The year steps back by one for January to March, so 20230131 and 20220401 both land
            // in 2022.
            DateTime day = Utility.ToDate(date);
            int year = day.Month < 4 ? day.Year - 1 : day.Year;
            // The second part is the next year's last two digits, padded to two places: 2009 gives
            // "2009-10" and 2099 gives "2099-00".
            return year + "-" + ((year + 1) % 100).ToString("00");
        }
        /// <summary>
        /// Returns the bytes of a zip archive holding the filled workbook, not the workbook file
        /// itself. fromDate alone sets the year, month and header cells. Both dates bound the
        /// voucher query inclusively and use the same integer date form as FinancialYear, such as
        /// 20220401.
        /// </summary>
        public byte[] GSTR3BExcel(IDbConnection db, int fromDate, int toDate)
        {
            int myMonth = 0, myYear = 0;
            string financialYear = "", quarter = "";
            int Month = 0; string month = "";
            string nFinancialYear = FinancialYear(fromDate);
            myMonth = Utility.ToDate(fromDate).Month;
            myYear = Utility.ToDate(fromDate).Year;
            financialYear = nFinancialYear;

            // Splitting "2022-23" on the dash gives "2022" and "23".
            string[] para = financialYear.Split(new Char[] { '-' });
            Month = DateTime.DaysInMonth(myYear, myMonth);


            // Months 1 to 12 each map to a name, and a month read from a date is always in that
            // range, so month is never left empty.
            if (myMonth == 1)
            {
                month = "January";
            }

            else if (myMonth == 2)
            {
                month = "February";
            }

            else if (myMonth == 3)
            {
                month = "March";
            }

            else if (myMonth == 4)
            {
                month = "April";
            }

            else if (myMonth == 5)
            {
                month = "May";
            }

            else if (myMonth == 6)
            {
                month = "June";
            }

            else if (myMonth == 7)
            {
                month = "July";
            }

            else if (myMonth == 8)
            {
                month = "August";
            }

            else if (myMonth == 9)
            {
                month = "September";
            }

            else if (myMonth == 10)
            {
                month = "October";
            }

            else if (myMonth == 11)
            {
                month = "November";
            }

            else if (myMonth == 12)
            {
                month = "December";
            }

            var myBranch = new Branch();
            // Only the first Branches row is read, here and again at the next two queries. With no
            // rows, FirstOrDefault returns null and the next line throws a NullReferenceException.
            myBranch = db.Query<Branch>("Select * from Branches").FirstOrDefault();
            myBranch.BusinessNav = db.Query<Business>("Select * from Businesses where Id= " + myBranch.BusinessId).FirstOrDefault();
            // stateid and myBranch.State come from the same first branch row; the interstate tests
            // below use each of them.
            string stateid = db.Query<Branch>("Select * from Branches").FirstOrDefault().State;

            // The template is read from an eFile folder under the current working directory, not
            // the assembly folder.
            string excelLocation = Path.Combine(Directory.GetCurrentDirectory(), "eFile", "GSTR3BM.xlsm");




            string zipLocation, path;
            byte[] excel;
            IXLWorksheet ws;
            List<ModGstr> voucherdetails;
            ModGstr CGSTSGST, IGST, RCM, PURCHASENOGST, PURCHASEIGST, CDN, ITC;
            decimal hsn, interstatehsn;

            // SaveAs below writes to the temp path, so the template on disk stays unfilled between
            // calls.
            using (var workbook = new XLWorkbook(excelLocation))
            {
                // If the template has no sheet named exactly "GSTR-3B", ws is null and the first
                // cell write throws.
                ws = workbook.Worksheets.Where(o => o.Name == "GSTR-3B").FirstOrDefault();
                ws.Cell(5, 3).Value = db.Query<Branch>("Select * from Branches").FirstOrDefault().GstNumber ?? "";
                ws.Cell(5, 7).Value = financialYear;
                ws.Cell(6, 3).Value = myBranch.BusinessNav.LegalName;
                ws.Cell(6, 7).Value = month;

                // Rows are summed per group name, status, series flag A, voucher date, ledger
                // state, rate and registration status, so one group can give many rows. HAVING
                // keeps seven group names, Status above 0, A equal to 1 and dates from fromDate to
                // toDate. No Cess column is selected.
                voucherdetails = db.Query<ModGstr>("SELECT " +
                    "VoucherGroups.Name as VoucherGroup, " +
                    "Ledgers.State_Id as StateId, " +
                    "VoucherMetas.GST as Gst, " +
                    "Ledgers.RegStatus as RegStatus, " +
                    "Sum(VoucherMetas.TaxableAmount) AS Taxable, " +
                    "Sum(VoucherMetas.CAmt) AS Cgst, " +
                    "Sum(VoucherMetas.SAmt) AS Sgst, " +
                    "Sum(VoucherMetas.IAmt) AS Igst " +
                    "FROM(((VoucherGroups LEFT JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId) " +
                    "LEFT JOIN Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId) " +
                    "LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) " +
                    "LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId " +
                    "GROUP BY VoucherGroups.Name, " +
                    "Vouchers.Status, " +
                    "VoucherSeries.A, " +
                    "Vouchers.VoucherDate, " +
                    "Ledgers.State_Id, " +
                    "VoucherMetas.GST, " +
                    "Ledgers.RegStatus " +
                    " HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Purchase' Or(VoucherGroups.Name) = 'Debit Note' Or" +
                    "(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'RCM' Or(VoucherGroups.Name) = 'GST Inward' Or" +
                    "(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate + " And" +
                    "(Vouchers.VoucherDate) <= " + toDate + "))", IsolationLevel.ReadUncommitted).ToList();

                foreach (var vouchers in voucherdetails)
                {
                    // Credit and debit notes are negated so later sums net them off: a 1000 sale
                    // and a 200 credit note total 800.
                    if (vouchers.VoucherGroup == "Credit Note" || vouchers.VoucherGroup == "Debit Note")
                    {
                        vouchers.Taxable = vouchers.Taxable * -1;
                        vouchers.Cgst = vouchers.Cgst * -1;
                        vouchers.Sgst = vouchers.Sgst * -1;
                        vouchers.Igst = vouchers.Igst * -1;
                    }
                }

                //SALE AND CDN WITH GST

                CGSTSGST = voucherdetails.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst > 0).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();

                // Each section takes the first group by Dummy of its matching rows; with no
                // matching rows the result is null and its cells stay as in the template.
                if (CGSTSGST != null)
                {
                    // Row 11 gets taxable value, IGST and CGST in columns 3 to 5. Away-from-zero
                    // rounding turns 0.125 into 0.13, and "N2" writes text with group separators,
                    // so 1234.565 becomes "1,234.57".
                    ws.Cell(11, 3).Value = Math.Round(CGSTSGST.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(11, 4).Value = Math.Round(CGSTSGST.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(11, 5).Value = Math.Round(CGSTSGST.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }

                //SALE AND CDN WITHOUT GST

                IGST = voucherdetails.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst == 0).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();

                // Zero-rate outward rows fill only the taxable cell of row 13.
                if (IGST != null) ws.Cell(13, 3).Value = Math.Round(IGST.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");


                //REVERSE CHARGE

                RCM = voucherdetails.Where(o => o.VoucherGroup == "RCM").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();

                // Reverse-charge totals go to row 14 as outward tax and again to row 24, IGST and
                // CGST only.
                if (RCM != null)
                {
                    ws.Cell(14, 3).Value = Math.Round(RCM.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(14, 4).Value = Math.Round(RCM.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(14, 5).Value = Math.Round(RCM.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(24, 3).Value = Math.Round(RCM.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(24, 4).Value = Math.Round(RCM.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }


                //PURCHASE WITH GST     

                PURCHASEIGST = voucherdetails.Where(o => o.VoucherGroup == "Purchase" || o.VoucherGroup == "GST Inward").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();

                CDN = voucherdetails.Where(o => o.VoucherGroup == "Debit Note").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();

                // This sum takes every Purchase and GST Inward row at any rate, without debit
                // notes, and row 26 gets only its IGST and CGST.
                if (PURCHASEIGST != null)
                {
                    ws.Cell(26, 3).Value = Math.Round(PURCHASEIGST.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(26, 4).Value = Math.Round(PURCHASEIGST.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }

                // CDN holds only debit notes, already negated in the loop, so the extra -1 writes
                // them as positive: a debit note with IGST 50 becomes -50 in memory and 50 in row
                // 29.
                if (CDN != null)
                {
                    ws.Cell(29, 3).Value = Math.Round((-1 * CDN.Igst), 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(29, 4).Value = Math.Round((-1 * CDN.Cgst), 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(29, 5).Value = Math.Round((-1 * CDN.Sgst), 2, MidpointRounding.AwayFromZero).ToString("N2");
                }


                //PURCHASE WITHOUT GST

                PURCHASENOGST = voucherdetails.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward")
                && (o.Gst == 0 || o.RegStatus == "Composition Dealer") && o.StateId != myBranch.State).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                // Zero-rate or composition-dealer inward rows, debit notes included and netted, go
                // to row 39 column 4 when the ledger state differs from the branch state.
                if (PURCHASENOGST != null) ws.Cell(39, 4).Value = Math.Round(PURCHASENOGST.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");

                ITC = voucherdetails.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward")
                && (o.Gst == 0 || o.RegStatus == "Composition Dealer") && o.StateId == myBranch.State).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                // The same filter with a matching ledger state goes to row 39 column 5, so each
                // such row counts in exactly one of the two cells.
                if (ITC != null) ws.Cell(39, 5).Value = Math.Round(ITC.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");

                //UNREGISTERED CUSTOMERS//

                hsn = new decimal();
                interstatehsn = new decimal();

                //interstate sales to unregistered customers

                hsn = Decimal.Parse(voucherdetails.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.RegStatus == "Unregistered"
                && o.StateId != stateid).Sum(o => o.Taxable).ToString());
                // Unlike the sections above, Sum gives 0 on no match, so row 79 is always written,
                // with "0.00" when nothing matches. Credit notes reduce these totals too.
                ws.Cell(79, 3).Value = Math.Round(hsn, 2, MidpointRounding.AwayFromZero).ToString("N2");

                interstatehsn = Decimal.Parse(voucherdetails.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.RegStatus == "Unregistered"
                && o.StateId != stateid).Sum(o => o.Igst).ToString());
                // IGST on the same unregistered interstate rows goes in column 4, next to their
                // taxable value.
                ws.Cell(79, 4).Value = Math.Round(interstatehsn, 2, MidpointRounding.AwayFromZero).ToString("N2");

                //interstate sales to composition dealers

                hsn = Decimal.Parse(voucherdetails.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.RegStatus == "Composition Dealer"
                && o.StateId != stateid).Sum(o => o.Taxable).ToString());
                // Columns 5 and 6 repeat the taxable and IGST sums for composition-dealer
                // customers.
                ws.Cell(79, 5).Value = Math.Round(hsn, 2, MidpointRounding.AwayFromZero).ToString("N2");

                interstatehsn = Decimal.Parse(voucherdetails.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.RegStatus == "Composition Dealer"
                && o.StateId != stateid).Sum(o => o.Igst).ToString());
                ws.Cell(79, 6).Value = Math.Round(interstatehsn, 2, MidpointRounding.AwayFromZero).ToString("N2");

                // The relative path resolves against the current directory, the same folder that
                // SaveAs and the zip step use.
                if (!Directory.Exists(Path.Combine("Temp", "GSTR3B"))) { Directory.CreateDirectory(Path.Combine("Temp", "GSTR3B")); }

                workbook.SaveAs(Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR3B", "GSTR3BM.xlsm"));

            }

            path = Directory.GetCurrentDirectory() + @"\Temp\GSTR3B\GSTR3BM.xlsm";
            zipLocation = Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR3B.zip");
            // Every file in Temp/GSTR3B goes into the archive. CreateFromDirectory throws if
            // GSTR3B.zip already exists at that path.
            ZipFile.CreateFromDirectory(Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR3B"), zipLocation);
            // The zip and the folder are deleted only after their bytes are read, so the next call
            // starts with neither.
            excel = File.ReadAllBytes(zipLocation);
            File.Delete(zipLocation);
            Directory.Delete(Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR3B"), true);

            return excel;
        }

    }
}
