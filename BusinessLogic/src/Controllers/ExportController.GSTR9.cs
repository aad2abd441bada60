/*
 * Builds a GSTR9 workbook from the ledger database and returns it as the bytes of a zip archive.
 * GSTR9 loads voucher lines of the sale, purchase, note, GST inward/outward and RCM groups,
 * together with each party's state and registration status. It flips the signs of debit and credit
 * note lines, then fills the eFile/GSTR9.xlsm template sheet by sheet with filtered totals and
 * per-HSN rows. The filled workbook is saved into Temp/GSTR9 under the current directory and that
 * folder is zipped to Temp/GSTR9.zip. Both are read and deleted before returning, so these fixed
 * paths are scratch space shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Cors;
using Dapper;
using System.Web;
using System.IO;
using BusinessLogic.Models;
using System.Web.UI;
using System.Data.SqlClient;
using BusinessLogic;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Net.NetworkInformation;
using ClosedXML.Excel;
using System.IO.Compression;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Returns the zip bytes. The connection serves the branch, voucher and state queries and
        /// Utility.StartDate. Template and scratch paths hang off Directory.GetCurrentDirectory, so
        /// the eFile folder must sit under the process's current directory.
        /// </summary>
        public byte[] GSTR9(IDbConnection conn)
        {
            var records = new List<ModGstr>();
            string branchState = "";
            // Needs at least one row in Branches: with none, FirstOrDefault yields null and
            // reading State throws NullReferenceException. Only the first row returned is used.
            branchState = Dapper.SqlMapper.Query<Branch>(conn, @"Select * from Branches").FirstOrDefault().State;
            // Yields one row per voucher line, joined to its voucher, series, group, party ledger
            // and ledger group. Quantity is the line quantity times VariantValue, so 3 with
            // VariantValue 12 gives 36. Only vouchers with Status above zero in the listed group
            // names are kept. The Number then VoucherDate order carries through to the first-seen
            // order of the HSN rows written later.
            records = Dapper.SqlMapper.Query<ModGstr>(conn, @"SELECT Vouchers.Id AS VoucherId, VoucherSeries.Name AS VoucherSeries, VoucherGroups.Name AS VoucherGroup, Vouchers.FormatedNumber AS InvoiceNo, Ledgers.State_Id AS StateId, VoucherMetas.GST AS Gst, Ledgers.RegStatus AS RegStatus, VoucherMetas.HSNCode AS HSNCode, VoucherMetas.UOM AS UOM, Vouchers.Number AS [Number], VoucherMetas.TaxableAmount AS Taxable, VoucherMetas.CAmt AS Cgst, VoucherMetas.SAmt AS Sgst, VoucherMetas.IAmt AS Igst, Vouchers.VoucherDate AS InvoiceDate, Ledgers.Name AS PartyName, Ledgers.GSTIN AS PartyGSTIN, Vouchers.Amount AS Amount, VoucherMetas.Quantity*VoucherMetas.VariantValue AS Quantity, VoucherMetas.IsService, LedgerGroups.Nature FROM(VoucherGroups LEFT JOIN(VoucherSeries LEFT JOIN((Vouchers LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId) ON VoucherSeries.Id = Vouchers.VoucherSeriesId) ON VoucherGroups.Id = VoucherSeries.VoucherGroupId) LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id " +
           @" WHERE (((VoucherGroups.Name)='Sale' Or (VoucherGroups.Name)='Credit Note' Or (VoucherGroups.Name)='GST Outward' Or (VoucherGroups.Name)='GST Inward' Or (VoucherGroups.Name)='Debit Note' Or (VoucherGroups.Name)='Purchase' Or (VoucherGroups.Name)='RCM') AND ((Vouchers.Status)>0) AND ((VoucherSeries.A)=1))  ORDER BY Vouchers.Number, Vouchers.VoucherDate"
       ).ToList();
            // States are loaded once and then matched in memory by Id for each record below.
            var states = Dapper.SqlMapper.Query<State>(conn, @"Select * from States").ToList();
            foreach (var rec in records)
            {
                // An unmatched or null StateId falls back to an empty State, leaving the name and
                // code at their defaults.
                rec.StateName = (states.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new State()).Name;
                rec.StateCode = (states.Where(o => o.Id == rec.StateId).FirstOrDefault() ?? new State()).GSTCode;
                // Debit and Credit Note lines are made negative here, including Quantity and Cess,
                // so every later Sum nets them against the other lines in the same filter. For
                // example, a Sale of 1000 taxable and a Credit Note of 300 to Unregistered parties
                // sum to 700 in row 7 of 4 Outward. Without this step the notes would be added
                // instead of subtracted.
                rec.Taxable = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Taxable : rec.Taxable;
                rec.Cgst = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Cgst : rec.Cgst;
                rec.Sgst = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Sgst : rec.Sgst;
                rec.Igst = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Igst : rec.Igst;
                rec.Cess = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Cess : rec.Cess;
                rec.Quantity = (rec.VoucherGroup == "Debit Note" || rec.VoucherGroup == "Credit Note") ? -1 * rec.Quantity : rec.Quantity;
            }
            // The template is opened from eFile and later saved to a different path, so the
            // template file itself is left unchanged.
            string path = Path.Combine(Directory.GetCurrentDirectory(), "eFile", "GSTR9.xlsm");
            using (var wb = new XLWorkbook(path))
            {
                // Sheets are found by exact name. If the template lacks one, ws is null and the
                // next Cell call throws, so every sheet name used here must match the template.
                var ws = wb.Worksheets.Where(o => o.Name == "Home").FirstOrDefault();
                // Queries Branches again and writes the first branch's GstNumber to B7, or an
                // empty string when it is null. D7 receives FinancialYear of Utility.StartDate.
                ws.Cell(7, 2).Value = Dapper.SqlMapper.Query<Branch>(conn, @"Select * from Branches").FirstOrDefault().GstNumber ?? "";
                ws.Cell(7, 4).Value = FinancialYear(Utility.StartDate(conn));
                ws = wb.Worksheets.Where(o => o.Name == "4 Outward").FirstOrDefault();
                // Every total below follows one pattern: filter the records, group by Dummy, sum
                // the tax fields of the first group into a new ModGstr. When no record matches
                // there is no group, so sheet is null and the target cells keep whatever the
                // template holds. Row 7 covers outward lines with nonzero Gst to Unregistered
                // parties, net of their credit notes.
                var sheet = records.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst != 0 && o.RegStatus == "Unregistered" ).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(7, 6).Value = Math.Round(sheet.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(7, 7).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(7, 8).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(7, 9).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 8 totals Sale and GST Outward lines with nonzero Gst for parties whose
                // RegStatus is Regular Registration or Composition Dealer.
                sheet = records.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "GST Outward") && o.Gst != 0 && (o.RegStatus == "Regular Registration" || o.RegStatus == "Composition Dealer")).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(8, 6).Value = Math.Round(sheet.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 7).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 8).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 9).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 13 takes every RCM line regardless of rate, registration or IsService. RCM
                // lines never pass any of the outward filters on this sheet.
                sheet = records.Where(o => o.VoucherGroup == "RCM").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(13, 6).Value = Math.Round(sheet.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(13, 7).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(13, 8).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(13, 9).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Credit notes are already negative, so the total is negated back before writing.
                // These lines are left out of row 8 above and are reported only here.
                sheet = records.Where(o => o.VoucherGroup == "Credit Note" && o.Gst != 0 && (o.RegStatus == "Regular Registration" || o.RegStatus == "Composition Dealer")).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    // For example, two credit notes of 200 and 50 taxable become -250 after the
                    // earlier negation and are written here as 250.00.
                    ws.Cell(15, 6).Value = Math.Round(-sheet.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(15, 7).Value = Math.Round(-sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(15, 8).Value = Math.Round(-sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(15, 9).Value = Math.Round(-sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // On 5 Outward, D10 gets only the net taxable value of outward lines whose Gst is
                // 0. This is the complement of the nonzero-Gst filters on 4 Outward.
                ws = wb.Worksheets.Where(o => o.Name == "5 Outward").FirstOrDefault();
                sheet = records.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst == 0).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(10, 4).Value = Math.Round(sheet.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // On 6 ITC availed, columns E to H receive CGST, SGST, IGST and Cess for each row.
                // Debit notes are negative, so they reduce every inward total below.
                ws = wb.Worksheets.Where(o => o.Name == "6 ITC availed").FirstOrDefault();
                // Rows 8 and 9 split inward goods lines (IsService 0) by ledger group Nature "E"
                // or "A". A goods line with any other Nature lands in neither row.
                sheet = records.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.Nature == "E" && o.IsService == 0).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(8, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                sheet = records.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.Nature == "A" && o.IsService == 0).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(9, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(9, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(9, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(9, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Row 10 takes inward service lines (IsService 1) whatever their Nature, so no
                // line counted here is also counted in rows 8 or 9.
                sheet = records.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.IsService == 1).GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(10, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(10, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(10, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(10, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                // Rows 11 to 13 repeat the Nature and IsService split of rows 8 to 10 for RCM
                // lines from Unregistered parties. Rows 14 to 16 do the same for Regular
                // Registration parties. RCM amounts keep their sign, because only the note groups
                // were negated.
                sheet = records.Where(o => o.VoucherGroup == "RCM" && o.Nature == "E" && o.IsService == 0 && o.RegStatus == "Unregistered").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(11, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(11, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(11, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(11, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                sheet = records.Where(o => o.VoucherGroup == "RCM" && o.Nature == "A" && o.IsService == 0 && o.RegStatus == "Unregistered").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(12, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(12, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(12, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(12, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                sheet = records.Where(o => o.VoucherGroup == "RCM" && o.IsService == 1 && o.RegStatus == "Unregistered").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(13, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(13, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(13, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(13, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                sheet = records.Where(o => o.VoucherGroup == "RCM" && o.Nature == "E" && o.IsService == 0 && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(14, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(14, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(14, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(14, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                sheet = records.Where(o => o.VoucherGroup == "RCM" && o.Nature == "A" && o.IsService == 0 && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(15, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(15, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(15, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(15, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                sheet = records.Where(o => o.VoucherGroup == "RCM" && o.IsService == 1 && o.RegStatus == "Regular Registration").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(16, 5).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(16, 6).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(16, 7).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(16, 8).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                ws = wb.Worksheets.Where(o => o.Name == "9 Tax Paid").FirstOrDefault();
                // On 9 Tax Paid, D7 to D10 hold IGST, CGST, SGST and Cess of all outward lines at
                // any rate, net of credit notes. This order differs from the CGST-first column
                // order used on the other sheets.
                sheet = records.Where(o => o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(7, 4).Value = Math.Round(sheet.Igst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(8, 4).Value = Math.Round(sheet.Cgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(9, 4).Value = Math.Round(sheet.Sgst, 2, MidpointRounding.AwayFromZero).ToString("N2");
                    ws.Cell(10, 4).Value = Math.Round(sheet.Cess, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }
                ws = wb.Worksheets.Where(o => o.Name == "16 Comp DS & Goods sent on appr").FirstOrDefault();
                // On sheet 16, D8 gets the net taxable value of inward lines from Composition
                // Dealer parties, with debit notes subtracted.
                sheet = records.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && o.RegStatus == "Composition Dealer").GroupBy(o => o.Dummy).Select(o => new ModGstr
                {
                    Taxable = o.Sum(a => a.Taxable),
                    Cgst = o.Sum(c => c.Cgst),
                    Sgst = o.Sum(s => s.Sgst),
                    Igst = o.Sum(i => i.Igst),
                    Cess = o.Sum(e => e.Cess)
                }).FirstOrDefault();
                if (sheet != null)
                {
                    ws.Cell(8, 4).Value = Math.Round(sheet.Taxable, 2, MidpointRounding.AwayFromZero).ToString("N2");
                }

                ws = wb.Worksheets.Where(o => o.Name == "17 HSN Outward").FirstOrDefault();

                // Outward lines, with credit notes included as negatives, are grouped by the
                // combination of HSNCode, UOM and Gst. The same HSN at two rates or in two units
                // therefore yields two rows. Groups come out in the order their first line appears
                // in records.
                var hsnItems = (records.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward")).GroupBy(t => new {
                    t.HSNCode,
                    t.UOM,
                    t.Gst
                }).Select(grp => new ModGstr
                {
                    HSNCode = grp.Key.HSNCode,
                    UOM = grp.Key.UOM,
                    Gst = grp.Key.Gst,
                    Amount = grp.Sum(t => t.Taxable + t.Cgst + t.Sgst + t.Igst),
                    Taxable = grp.Sum(t => t.Taxable),
                    Quantity = grp.Sum(t => t.Quantity),
                    Cgst = grp.Sum(t => t.Cgst),
                    Sgst = grp.Sum(t => t.Sgst),
                    Igst = grp.Sum(t => t.Igst)
                })).ToList();
                // One row is written per group starting at row 6, so three groups fill rows 6, 7
                // and 8.
                int row = 6;
                for (int i = 0; i < hsnItems.Count; i++)
                {
                    ws.Cell(row, 2).Value = hsnItems[i].HSNCode;
                    // Column C joins the key fields, so HSNCode 8471 with a Gst that prints as 18
                    // gives "8471 GST 18 PERCENT".
                    ws.Cell(row, 3).Value = string.Format("{0} GST {1} PERCENT", hsnItems[i].HSNCode, hsnItems[i].Gst);
                    ws.Cell(row, 4).Value = hsnItems[i].UOM;
                    // Quantity, taxable and tax amounts are written as unrounded numbers, unlike
                    // the N2 text on the summary sheets. Column G is always "No", L always 0 and M
                    // always "Add".
                    ws.Cell(row, 5).Value = hsnItems[i].Quantity;
                    ws.Cell(row, 6).Value = hsnItems[i].Taxable;
                    ws.Cell(row, 7).Value = "No";
                    ws.Cell(row, 8).Value = hsnItems[i].Gst;
                    ws.Cell(row, 9).Value = hsnItems[i].Igst;
                    ws.Cell(row, 10).Value = hsnItems[i].Cgst;
                    ws.Cell(row, 11).Value = hsnItems[i].Sgst;
                    ws.Cell(row, 12).Value = 0;
                    ws.Cell(row, 13).Value = "Add";
                    row++;
                }
                ws = wb.Worksheets.Where(o => o.Name == "18 HSN Inward").FirstOrDefault();

                // 18 HSN Inward uses the same grouping and layout for Purchase, Debit Note and GST
                // Inward lines, with debit notes negative. RCM lines appear on neither HSN sheet.
                hsnItems = (records.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward")).GroupBy(t => new {
                    t.HSNCode,
                    t.UOM,
                    t.Gst
                }).Select(grp => new ModGstr
                {
                    HSNCode = grp.Key.HSNCode,
                    UOM = grp.Key.UOM,
                    Gst = grp.Key.Gst,
                    Amount = grp.Sum(t => t.Taxable + t.Cgst + t.Sgst + t.Igst),
                    Taxable = grp.Sum(t => t.Taxable),
                    Quantity = grp.Sum(t => t.Quantity),
                    Cgst = grp.Sum(t => t.Cgst),
                    Sgst = grp.Sum(t => t.Sgst),
                    Igst = grp.Sum(t => t.Igst)
                })).ToList();
                // row is reset so this sheet also starts at row 6, independent of how many outward
                // rows were written.
                row = 6;
                for (int i = 0; i < hsnItems.Count; i++)
                {
                    ws.Cell(row, 2).Value = hsnItems[i].HSNCode;
                    ws.Cell(row, 3).Value = string.Format("{0} GST {1} PERCENT", hsnItems[i].HSNCode, hsnItems[i].Gst);
                    ws.Cell(row, 4).Value = hsnItems[i].UOM;
                    ws.Cell(row, 5).Value = hsnItems[i].Quantity;
                    ws.Cell(row, 6).Value = hsnItems[i].Taxable;
                    ws.Cell(row, 7).Value = "No";
                    ws.Cell(row, 8).Value = hsnItems[i].Gst;
                    ws.Cell(row, 9).Value = hsnItems[i].Igst;
                    ws.Cell(row, 10).Value = hsnItems[i].Cgst;
                    ws.Cell(row, 11).Value = hsnItems[i].Sgst;
                    ws.Cell(row, 12).Value = 0;
                    ws.Cell(row, 13).Value = "Add";
                    row++;
                }




                // The relative path resolves against the current directory, so it names the same
                // folder that SaveAs and the zip step use.
                if (!Directory.Exists(Path.Combine("Temp", "GSTR9")))
                {
                    Directory.CreateDirectory(Path.Combine("Temp", "GSTR9"));
                }
                // Everything in this folder is zipped afterwards, so any other file left here
                // would also end up in the archive.
                wb.SaveAs(Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR9", "GSTR9.xlsm"));
            }
            String startPath = Directory.GetCurrentDirectory() + "\\Temp\\GSTR9\\GSTR9.xlsm";
            String zipFilePath = Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR9.zip");
            // ZipFile.CreateFromDirectory throws IOException if GSTR9.zip already exists. A zip
            // left behind by an interrupted call therefore blocks later calls until it is removed.
            System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR9"), zipFilePath);
            // The archive is read fully into memory before the zip and the scratch folder are
            // deleted; reversing the order would lose the data.
            byte[] bytes = File.ReadAllBytes(zipFilePath);
            File.Delete(zipFilePath);
            // The recursive delete removes the saved workbook too. Two calls running at once use
            // these same fixed paths and would interfere with each other.
            Directory.Delete(Path.Combine(Directory.GetCurrentDirectory(), "Temp", "GSTR9"), true);
            return bytes;
        }
    }
}
