/*
 * Builds a GSTR9 workbook from posted vouchers and returns it as the bytes of a zip archive. One
 * query fetches the voucher lines of seven voucher groups. A pass over those rows attaches state
 * details and negates debit and credit notes, so that later sums net them off. The rows are then
 * filtered into buckets, and each bucket is summed and written to fixed cells of a macro-enabled
 * template. Each HSN sheet gets one row per code, unit and rate. The workbook is saved to a
 * temporary folder, which is zipped, read back and removed before the bytes are returned.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web.Http;
using System.Xml.Serialization;
using ClosedXML.Excel;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Reads everything through the given connection and fills the template's sheets in a fixed
        /// order: Home, 4, 5, 6, 9, 16, 17 and 18. Each sheet is written only from the in-memory
        /// list built at the top, so the database is queried only for the branch, the voucher
        /// lines, the states and the start date.
        /// </summary>
        public byte[] GSTR9old(IDbConnection conn)
        {
            List<ModGstr> list = new List<ModGstr>();
            string st = "";

            // Reads State from the first Branches row. With an empty Branches table,
            // FirstOrDefault returns null and the property access throws a NullReferenceException
            // before any workbook work begins.
            st = conn.Query<Branch>("Select * from Branches").FirstOrDefault().State;
            // Returns one row per VoucherMetas line, so a voucher with three item lines yields
            // three rows, each repeating the voucher-level Amount and party details. Only the
            // seven listed voucher groups are kept, and only vouchers with Status above zero whose
            // series has A equal to 1. Quantity is already multiplied by VariantValue here. Every
            // later filter matches on the exact group, RegStatus and Nature strings selected here.
            list = conn.Query<ModGstr>("SELECT " +
                "Vouchers.Id AS VoucherId,VoucherSeries.Name AS VoucherSeries, VoucherGroups.Name AS VoucherGroup, " +
                "Vouchers.FormatedNumber AS InvoiceNo,Ledgers.State_Id AS StateId, VoucherMetas.GST AS Gst, " +
                "Ledgers.RegStatus AS RegStatus,VoucherMetas.HSNCode AS HSNCode, VoucherMetas.UOM AS UOM, " +
                "Vouchers.Number AS [Number],VoucherMetas.TaxableAmount AS Taxable, " +
                "VoucherMetas.CAmt AS Cgst, VoucherMetas.SAmt AS Sgst, " +
                "VoucherMetas.IAmt AS Igst,Vouchers.VoucherDate AS InvoiceDate, Ledgers.Name AS PartyName, " +
                "Ledgers.GSTIN AS PartyGSTIN, Vouchers.Amount AS Amount, " +
                "VoucherMetas.Quantity*VoucherMetas.VariantValue AS Quantity, VoucherMetas.IsService, LedgerGroups.Nature " +
                "FROM(VoucherGroups LEFT JOIN(VoucherSeries LEFT JOIN((Vouchers LEFT JOIN Ledgers " +
                "ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) " +
                "ON VoucherSeries.Id = Vouchers.VoucherSeriesId) ON VoucherGroups.Id = VoucherSeries.VoucherGroupId) LEFT JOIN LedgerGroups ON Ledgers.GroupId=LedgerGroups.Id " +
                "WHERE (((VoucherGroups.Name)='Sale' Or (VoucherGroups.Name)='Credit Note' Or (VoucherGroups.Name)='GST Outward' Or (VoucherGroups.Name)='GST Inward' Or (VoucherGroups.Name)='Debit Note' Or (VoucherGroups.Name)='Purchase' Or (VoucherGroups.Name)='RCM') " +
                "AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1)) " +
                "ORDER BY Vouchers.Number,Vouchers.VoucherDate").ToList();
            // All states are loaded once into memory. The loop below then matches each row's
            // StateId against this list instead of querying per row.
            var states = conn.Query<Models.State>("Select * from States").ToList<Models.State>();
            foreach (var rec in list)
            {
                // Each voucher's ledger state is looked up in States. An unmatched or null StateId
                // falls back to an empty State, leaving the name and code at their defaults.
                rec.StateName = (states.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new Models.State()).Name;
                rec.StateCode = (states.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new Models.State()).GSTCode;
                // Debit and credit notes are stored positive but must reduce totals, so every
                // amount on them is negated. For example, a sale of 5000 taxable and a credit note
                // of 1000 summed in one bucket give 4000. On the purchase side, debit notes
                // likewise reduce ITC.
                rec.Taxable = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Taxable : rec.Taxable;
                rec.Cgst = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Cgst : rec.Cgst;
                rec.Sgst = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Sgst : rec.Sgst;
                rec.Igst = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Igst : rec.Igst;
                rec.Cess = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Cess : rec.Cess;
                // Quantity is negated too, so returned goods net off in the HSN sheets' quantity
                // sums.
                rec.Quantity = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Quantity : rec.Quantity;
            }

            // The template is opened from eFile under the current working directory. Changes are
            // saved to a separate path further down, so the template file itself is never
            // overwritten.
            string curDir = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "eFile", "GSTR9.xlsm");

            // The using block disposes the workbook after SaveAs. The zip step runs only after the
            // saved file is closed.
            using (XLWorkbook wb = new XLWorkbook(curDir))
            {
                #region Home Sheet
                // Sheets are found by exact name. If the template lacks a sheet, FirstOrDefault
                // yields null and the following Cell call throws.
                var wb1 = wb.Worksheets.Where(o => o.Name == "Home").FirstOrDefault();
                // The GSTIN comes from the first branch; a null GstNumber is written as an empty
                // string rather than left blank.
                wb1.Cell(7, 2).Value = conn.Query<Branch>("Select * from Branches").FirstOrDefault().GstNumber ?? "";
                // The return period is the firm's financial year, from its start date. The query has
                // no date filter, so every posted voucher in the firm's database is totalled.
                wb1.Cell(7, 4).Value = FinancialYear(Utility.StartDate(conn));
                #endregion


                #region 4 Outward
                // On the "4 Outward" sheet, columns 6 to 9 receive taxable value, CGST, SGST and
                // IGST, in rows 7, 8, 13 and 15.
                wb1 = wb.Worksheets.Where(o => o.Name == "4 Outward").FirstOrDefault();
                // Row 7 takes taxed outward lines (Gst not zero) to unregistered parties,
                // including their credit notes already negated. Each bucket groups by Dummy and
                // takes the first group's sums; if every row shares one Dummy value, that is the
                // total of the whole filter.
                var items = list.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst != 0 && o.RegStatus == "Unregistered")
                    .GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                // FirstOrDefault gives null when no row passes the filter. The cells are then not
                // touched and keep whatever the template holds.
                if (items != null)
                {
                    // Midpoints round away from zero, so a negated note total rounds to the same
                    // magnitude as the positive one. ToString("N2") writes text with two decimals
                    // and culture group separators, for example "4,000.00", not a numeric cell
                    // value.
                    wb1.Cell(7, 6).Value = Math.Round(items.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(7, 7).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(7, 8).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(7, 9).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Credit notes only pass here when RegStatus is not "Regular Registration".
                // Combined with the RegStatus test at the end, this keeps credit notes of
                // composition dealers only. Regular-registration credit notes go to row 15
                // instead, so no line is counted in both rows.
                items = list.Where(o => (o.VoucherGroup == "Sale" || (o.VoucherGroup == "Credit Note" && o.RegStatus != "Regular Registration") || o.VoucherGroup == "GST Outward") && o.Gst != 0 && (o.RegStatus == "Regular Registration" || o.RegStatus == "Composition Dealer"))
                    .GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(8, 6).Value = Math.Round(items.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 7).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 8).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 9).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 13 totals every RCM line, with no test on rate or registration status.
                items = list.Where(o => o.VoucherGroup == "RCM").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(13, 6).Value = Math.Round(items.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(13, 7).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(13, 8).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(13, 9).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 15 collects credit notes to regularly registered parties. Because of the
                // negation above, these totals come out negative, for example "-1,000.00" for one
                // note of 1000 taxable.
                items = list.Where(o => o.VoucherGroup == "Credit Note" && o.Gst != 0 && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(15, 6).Value = Math.Round(items.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(15, 7).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(15, 8).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(15, 9).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                #endregion

                #region 5 Outward
                // The "5 Outward" sheet receives only the taxable value of outward lines taxed at
                // zero.
                wb1 = wb.Worksheets.Where(o => o.Name == "5 Outward").FirstOrDefault();
                // The Gst == 0 test is the complement of the Gst != 0 tests on sheet 4. Outward
                // lines with a nonzero rate but some RegStatus other than the three tested there
                // appear in neither sheet.
                items = list.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst == 0)
                    .GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(10, 4).Value = Math.Round(items.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                #endregion

                #region 6 ITC availed
                // The "6 ITC availed" sheet gets only CGST, SGST, IGST and Cess, in columns 5 to
                // 8, and never the taxable value. Rows 8 to 10 come from ordinary inward vouchers,
                // rows 11 to 13 from RCM with unregistered parties, and rows 14 to 16 from RCM
                // with regular registration.
                wb1 = wb.Worksheets.Where(o => o.Name == "6 ITC availed").FirstOrDefault();
                // Row 8 takes Nature "E" lines that are not services (IsService 0), from
                // purchases, negated debit notes and GST Inward.
                items = list.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.Nature == "E" && o.IsService == 0).GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(8, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 9 takes Nature "A" lines without splitting goods from services.
                items = list.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.Nature == "A").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(9, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(9, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(9, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(9, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 10 is the IsService 1 counterpart of row 8. Lines with any other IsService
                // value fall into neither row.
                items = list.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.Nature == "E" && o.IsService == 1).GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(10, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(10, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(10, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(10, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // The RCM rows repeat the same E-goods, A, and E-services split, but each is
                // restricted to one registration status. RCM lines of other statuses, such as
                // composition dealers, land in no row of this sheet.
                items = list.Where(o => o.VoucherGroup == "RCM" && o.Nature == "E" && o.IsService == 0 && o.RegStatus=="Unregistered").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(11, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(11, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(11, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(11, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");

                }
                // Row 12 holds RCM Nature "A" lines from unregistered parties.
                items = list.Where(o => o.VoucherGroup == "RCM" && o.Nature == "A" && o.RegStatus == "Unregistered").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(12, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(12, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(12, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(12, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");

                }
                // Row 13 holds RCM services (Nature "E", IsService 1) from unregistered parties.
                items = list.Where(o => o.VoucherGroup == "RCM" && o.Nature == "E" && o.IsService == 1  && o.RegStatus == "Unregistered").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(13, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(13, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(13, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(13, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Rows 14 to 16 mirror rows 11 to 13 for parties with "Regular Registration".
                items = list.Where(o => o.VoucherGroup == "RCM" && o.Nature == "E" && o.IsService == 0 && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(14, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(14, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(14, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(14, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");

                }
                // Row 15 holds RCM Nature "A" lines from regularly registered parties.
                items = list.Where(o => o.VoucherGroup == "RCM" && o.Nature == "A" && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(15, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(15, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(15, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(15, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 16 holds RCM services from regularly registered parties.
                items = list.Where(o => o.VoucherGroup == "RCM" && o.Nature == "E" && o.IsService == 1 && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(16, 5).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(16, 6).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(16, 7).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(16, 8).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                #endregion

                #region Tax Paid
                // Unlike the other sheets, "9 Tax Paid" lays the taxes down one column: column 4,
                // with IGST, CGST, SGST and Cess in rows 7 to 10.
                wb1 = wb.Worksheets.Where(o => o.Name == "9 Tax Paid").FirstOrDefault();
                // All outward lines count here, whatever their rate or RegStatus, with credit
                // notes netted off.
                items = list.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward")).GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(7, 4).Value = Math.Round(items.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(8, 4).Value = Math.Round(items.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(9, 4).Value = Math.Round(items.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    wb1.Cell(10, 4).Value = Math.Round(items.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                #endregion

                #region 16 Comp DS & Goods sent on appr
                // Purchases, debit notes and GST Inward from composition dealers are summed, and
                // only their taxable value goes to row 8, column 4.
                wb1 = wb.Worksheets.Where(o => o.Name == "16 Comp DS & Goods sent on appr").FirstOrDefault();
                items = list.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.RegStatus == "Composition Dealer").GroupBy(o => o.Dummy)
                    .Select(o => new ModGstr
                    {
                        Taxable = o.Sum(a => a.Taxable),
                        Cgst = o.Sum(c => c.Cgst),
                        Sgst = o.Sum(s => s.Sgst),
                        Igst = o.Sum(i => i.Igst),
                        Cess = o.Sum(e => e.Cess)
                    }).FirstOrDefault();
                if (items != null)
                {
                    wb1.Cell(8, 4).Value = Math.Round(items.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                #endregion

                #region 17 HSN Outward
                // On the HSN sheets, one row is written per distinct combination of HSN code, UOM
                // and rate, starting at row 6, column 2.
                wb1 = wb.Worksheets.Where(o => o.Name == "17 HSN Outward").FirstOrDefault();
                // The anonymous-type key compares all three fields, so one HSN code sold at two
                // rates, or in two units, produces two rows. Quantities and amounts net off
                // returns through the earlier negation.
                var hsnItems = list.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward")).GroupBy(t => new { hsnCode = t.HSNCode, UOM = t.UOM, t.Gst })
                    .Select(grp => new ModGstr
                    {
                        HSNCode = grp.Key.hsnCode,
                        UOM = grp.Key.UOM,
                        Gst = grp.Key.Gst,
                        Amount = grp.Sum(t => t.Taxable + t.Cgst + t.Sgst + t.Igst),
                        Taxable = grp.Sum(t => t.Taxable),
                        Quantity = grp.Sum(x => x.Quantity),
                        Cgst = grp.Sum(t => t.Cgst),
                        Sgst = grp.Sum(t => t.Sgst),
                        Igst = grp.Sum(t => t.Igst)
                    }).ToList<ModGstr>();
                // A two-dimensional array is filled first so that the whole block can be written
                // to the sheet in one range assignment instead of cell by cell.
                var data = new object[hsnItems.Count, 13];
                int n = 0;
                foreach (var item in hsnItems)
                {

                    data[n, 0] = item.HSNCode;
                    // The description joins code and rate; for code 1234 at rate 18 it reads "1234
                    // GST 18 PERCENT", with the rate formatted by its own ToString.
                    data[n, 1] = $"{item.HSNCode} GST {item.Gst} PERCENT";
                    data[n, 2] = item.UOM;
                    // Quantity, taxable value and taxes go into the array unrounded as raw values,
                    // unlike the N2 strings written on the other sheets.
                    data[n, 3] = item.Quantity;
                    data[n, 4] = item.Taxable;
                    // Index 5 holds "No", index 10 holds 0 and index 11 holds "Add" on every row,
                    // whatever the group.
                    data[n, 5] = "No";
                    data[n, 6] = item.Gst;
                    data[n, 7] = item.Igst;
                    data[n, 8] = item.Cgst;
                    data[n, 9] = item.Sgst;
                    data[n, 10] = 0;
                    data[n, 11] = "Add";
                    n++;
                }
                var a1 = wb1.Cell(6, 2);
                // The end row is Count + 5 with the start at row 6, so the range spans Count
                // rows. With zero groups nothing is written.
                var a2 = wb1.Cell(hsnItems.Count + 5, 13);
                // The range runs from column 2 to column 13. With 4 groups, it covers rows 6 to 9.
                var range = wb1.Range(a1, a2);
                if (hsnItems.Count > 0)
                    range.Value = data;
                #endregion

                #region 18 HSN Inward
                // Builds the same layout as sheet 17, from inward vouchers: purchases, negated
                // debit notes and GST Inward.
                wb1 = wb.Worksheets.Where(o => o.Name == "18 HSN Inward").FirstOrDefault();
                hsnItems = list.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward")).GroupBy(t => new { hsnCode = t.HSNCode, UOM = t.UOM, t.Gst })
                    .Select(grp => new ModGstr
                    {
                        HSNCode = grp.Key.hsnCode,
                        UOM = grp.Key.UOM,
                        Gst = grp.Key.Gst,
                        Amount = grp.Sum(t => t.Taxable + t.Cgst + t.Sgst + t.Igst),
                        Taxable = grp.Sum(t => t.Taxable),
                        Quantity = grp.Sum(x => x.Quantity),
                        Cgst = grp.Sum(t => t.Cgst),
                        Sgst = grp.Sum(t => t.Sgst),
                        Igst = grp.Sum(t => t.Igst)
                    }).ToList<ModGstr>();
                // The array is rebuilt at the new group count, and n is reset so filling starts
                // again at row 0.
                data = new object[hsnItems.Count, 12];
                n = 0;
                foreach (var item in hsnItems)
                {

                    data[n, 0] = item.HSNCode;
                    data[n, 1] = $"{item.HSNCode} GST {item.Gst} PERCENT";
                    data[n, 2] = item.UOM;
                    data[n, 3] = item.Quantity;
                    data[n, 4] = item.Taxable;
                    data[n, 5] = "No";
                    data[n, 6] = item.Gst;
                    data[n, 7] = item.Igst;
                    data[n, 8] = item.Cgst;
                    data[n, 9] = item.Sgst;
                    data[n, 10] = 0;
                    data[n, 11] = "Add";
                    n++;
                }
                a1 = wb1.Cell(6, 2);
                // The end cell is again row Count + 5, column 13, so for 2 inward groups the block
                // fills rows 6 and 7.
                a2 = wb1.Cell(hsnItems.Count + 5, 13);
                range = wb1.Range(a1, a2);
                // Skipped when there are no groups, since the end row would then be 5, above the
                // start row.
                if (hsnItems.Count > 0)
                    range.Value = data;
                #endregion

                // This relative path resolves against the current working directory, the same base
                // that the absolute paths below build from.
                if (!Directory.Exists("Temp\\GSTR9"))
                {
                    Directory.CreateDirectory("Temp\\GSTR9");
                }
                // The filled workbook is saved inside Temp\GSTR9, the folder that is zipped next.
                wb.SaveAs(Directory.GetCurrentDirectory() + "\\Temp\\GSTR9\\GSTR9.xlsm");
            }
            var SourceDirectoryName = Directory.GetCurrentDirectory() + "\\Temp\\GSTR9\\GSTR9.xlsm";
            var outputFileName = Directory.GetCurrentDirectory() + "\\Temp\\GSTR9.zip";
            // The archive holds every file in Temp\GSTR9, so anything else left in that folder is
            // included. The zip is written one level up, in Temp, so it does not contain itself.
            // CreateFromDirectory throws an IOException if GSTR9.zip already exists there.
            ZipFile.CreateFromDirectory(Directory.GetCurrentDirectory() + "\\Temp\\GSTR9", outputFileName);
            // The whole archive is read into memory before the temporary files are removed, so the
            // returned bytes stay valid after cleanup.
            byte[] response = File.ReadAllBytes(outputFileName);
            File.Delete(outputFileName);
            // The recursive delete removes the saved workbook and the folder. The next call then
            // starts with an empty Temp\GSTR9.
            Directory.Delete(Directory.GetCurrentDirectory() + "\\Temp\\GSTR9", true);
            return response;
        }



    }
}
