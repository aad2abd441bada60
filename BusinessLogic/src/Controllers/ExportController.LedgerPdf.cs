/*
 * Renders a ledger statement as an A4 PDF in memory and returns its bytes, and declares the row
 * classes that report exports bind to. LedgerPdf first walks the caller's ModReportAccount list to
 * fill each row's RunningBalance and DrCr. It then draws each row at a falling y position, using
 * only absolute coordinates on the page canvas. When space runs out it closes the current page's
 * column grid, starts a new page and repeats the header. Branch name, GST number and address come
 * from the open connection through Dapper, and a totals line finishes the last page.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Cors;
using System.IO;
using Newtonsoft.Json;
using Dapper;
using ClosedXML.Excel;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System.Net.Mail;


namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        public class TFormatBar
        {
            public int Serial { get; set; }
            public string Amount { get; set; }
            public string Particular { get; set; }
            public string Group { get; set; }
            public string OppLedger { get; set; }
            public string FormatedNumber { get; set; }
            public bool isBold { get; set; }
        }
        public class BarSaleR
        {
            public string VoucherGroup { get; set; }
            public string Ledger { get; set; }
            public string Ledger_Id { get; set; }
            public string OppLedger { get; set; }
            public decimal Amount { get; set; }
        }
        public class BarSale
        {
            public string FormatedNumber { get; set; }
            public string VoucherGroupId { get; set; }
            public string DebitLedger { get; set; }
            public string CreditLedger { get; set; }
            public string Narration { get; set; }
            public decimal Amount { get; set; }
            public string Particular { get; set; }

        }
        public class TFormat
        {
            public int Serial { get; set; }
            public decimal TotalAmount { get; set; }
            public decimal Amount { get; set; }
            public string Particular { get; set; }
        }
        #region Pdf Exports
        /// <summary>
        /// Draws the ledger rows in list order, so the caller must pass them already sorted.
        /// FromDate, ToDate and each row's Dated are integer dates that Utility.ToDate converts
        /// before formatting. When Mode is "A", the business name, GST number and address block are
        /// added above the title. The method overwrites RunningBalance and DrCr on the rows it is
        /// given.
        /// </summary>
        public byte[] LedgerPdf(System.Data.IDbConnection conn, List<ModReportAccount> Report, int FromDate, int ToDate, string Name, string Mode)
        {
            var customCulture = new CultureInfo("hi-IN");
            iTextSharp.text.Document doc;
            // Margins are left, right, top, bottom in points; every later draw call uses fixed
            // coordinates on the direct content, so these margins do not move anything drawn here.
            doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 25f, 25f, 25f, 15f);
            var output = new System.IO.MemoryStream();
            // The writer streams the PDF into the MemoryStream, which is read back after the
            // document is closed.
            iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, output);
            doc.Open();

            // DirectContent uses points with the origin at the bottom-left of the page; A4 is 595
            // by 842, so y 810 is near the top.
            var cb = writer.DirectContent;

            // These two horizontal rules at y 730 and 715 frame the column heading row, whose text
            // baseline is 719.
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);

            // Only the first Branches row is used; string concatenation treats a null Address1 or
            // Address2 as empty, and the trailing space separates the address from the city name.
            var Address1 = conn.ExecuteScalar<string>("Select top 1 Address1 from Branches") + " " + conn.ExecuteScalar<string>("Select top 1 Address2 from Branches") + " ";
            var City = conn.ExecuteScalar<string>("Select top 1 City from Branches");
            // The City column value read above is the Id looked up in Cities.
            var CityName = conn.ExecuteScalar<string>("Select top 1 Name from Cities where Id = @City", new { City });

            //Start of Header
            if (Mode == "A")
            {
                // x 295 is close to the middle of the 595-point page width, so the title block
                // lines up on that axis.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, Address1 + CityName, 295, 780);
            }
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Ledger", 295, 765);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738);


            // The heading x positions match the row text positions and sit just right of the
            // vertical grid lines drawn at 20, 80, 128, 203, 304, 387, 449, 513 and 585.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date", 22, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Type", 85, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff.", 135, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Particular", 205, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Narration", 306, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Debit", 447, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Credit", 511, 719);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Run. Bal.", 572, 719);
            //End of Header
            int DrawAt = 705;
            // Counts pages already finished; the printed label is pages + 1.
            int pages = 0;
            // Reset only when Ledger has text, so a row with a blank Ledger keeps the previous
            // row's length for its wrap and spacing decisions.
            int LedgerTextLen = 0;
            int LedgerNarrationLen = 0;
            var closing = 0.0M;
            // Cumulative pass: Amount is positive for debit and negative for credit. For amounts
            // 500, -200 and -300 the balances are 500 Dr, 300 Dr, then 0 with an empty DrCr.
            foreach (var r in Report)
            {
                closing += r.Amount;
                r.RunningBalance = Math.Abs(closing);
                r.DrCr = closing > 0 ? "Dr" : closing < 0 ? "Cr" : "";
            }
            foreach (var r in Report)
            {

                if (!string.IsNullOrWhiteSpace(r.Ledger))
                {
                    LedgerTextLen = r.Ledger.Length;
                }

                // A null or empty narration counts as length 0, so it takes the single-line
                // branch.
                LedgerNarrationLen = r.Narration == null || r.Narration == "" ? 0 : r.Narration.Length;



                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, r.Dated.HasValue ? Utility.ToDate(r.Dated.Value).ToString("dd-MMM-yyyy") : "", 22, DrawAt);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, r.Type == null ? "" : r.Type, 83, DrawAt);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, r.FormatedNumber == null ? "" : r.FormatedNumber, 130, DrawAt);

                // Texts of 13 characters or fewer are drawn on one line; longer ones go into a
                // column box from x 205 to 299, spanning DrawAt + 10 to DrawAt - 10 with 10-point
                // leading, so they wrap inside the Particular column.
                if (LedgerTextLen < 14)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, r.Ledger == null ? "" : r.Ledger, 205, DrawAt);
                }
                else
                {
                    OblazoPdf.DrawColumnText(
                        cb,
                        new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(r.Ledger, iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 9, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))),
                        205,
                        DrawAt + 10,
                        299,
                        DrawAt - 10,
                        10,
                        iTextSharp.text.Element.ALIGN_TOP);
                }

                // Narration uses the same 14-character rule, wrapping inside x 306 to 387.
                if (LedgerNarrationLen < 14)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, r.Narration == null ? "" : r.Narration, 306, DrawAt);
                }
                else
                {
                    OblazoPdf.DrawColumnText(
                        cb,
                        new iTextSharp.text.Phrase(new iTextSharp.text.Chunk(r.Narration, iTextSharp.text.FontFactory.GetFont(iTextSharp.text.FontFactory.HELVETICA, 9, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))),
                        306,
                        DrawAt + 10,
                        387,
                        DrawAt - 10,
                        10,
                        iTextSharp.text.Element.ALIGN_TOP);
                }
                // A positive Amount is shown under Debit and a negative one under Credit as its
                // absolute value; a zero amount leaves both columns blank, while the balance
                // column is still filled.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, r.Amount > 0 ? (Extensions.IndianCurrency(r.Amount.Round(2))) : "", 447, DrawAt);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, r.Amount < 0 ? (Extensions.IndianCurrency(Math.Abs(r.Amount).Round(2))) : "", 511, DrawAt);
                // The balance is right-aligned at x 584, further right than its heading at 572, so
                // the Dr or Cr suffix fits before the page's right edge.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, (Extensions.IndianCurrency(r.RunningBalance.Round(2))) + " " + r.DrCr, 584, DrawAt);

                // All three branches reduce to one rule: if the longer of the two lengths exceeds
                // 14, the separator goes at DrawAt - 15 and the next row starts 25 points lower;
                // otherwise the separator goes at DrawAt - 5 with a 15-point step. For example, a
                // 20-character ledger with an 8-character narration gives a line at DrawAt - 15
                // and a 25-point step.
                if (LedgerTextLen > LedgerNarrationLen)
                {
                    if (LedgerTextLen > 14)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 15, 585, DrawAt - 15);
                        DrawAt -= 25;
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 5, 585, DrawAt - 5);
                        DrawAt -= 15;
                    }
                }

                else if (LedgerNarrationLen > LedgerTextLen)
                {

                    if (LedgerNarrationLen > 14)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 15, 585, DrawAt - 15);
                        DrawAt -= 25;
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 5, 585, DrawAt - 5);
                        DrawAt -= 15;
                    }
                }
                else
                {
                    if ((LedgerNarrationLen > 14) || (LedgerTextLen > 14))
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 15, 585, DrawAt - 15);
                        DrawAt -= 25;
                    }

                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 5, 585, DrawAt - 5);
                        DrawAt -= 15;
                    }


                }


                // Page break check. With only 15-point rows, 705 - 15 × 44 = 45, so a page holds
                // 44 such rows before this fires.
                if (DrawAt <= 45)
                {
                    // Vertical grid lines run from the header rule at 730 down to just above the
                    // last separator, closing the table on this page before switching pages.
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 128, 730, 128, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 203, 730, 203, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 730, 304, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 387, 730, 387, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 449, 730, 449, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, DrawAt + 10);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, DrawAt + 10);

                    // The page number sits 15 points below the final row, inside the 15-point
                    // bottom margin area.
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Page : " + (pages + 1), 584, DrawAt - 15);

                    // After NewPage, cb draws on the new page, so the header rules and texts below
                    // are repeated there.
                    doc.NewPage();
                    pages++;

                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);

                    //Start of Header
                    if (Mode == "A")
                    {
                        // The header queries run again for each new page rather than reusing the
                        // first page's values; only Address1 and CityName are cached.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, Address1 + CityName, 295, 780);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Ledger", 295, 765);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738);


                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date", 22, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Type", 85, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff.", 135, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Particular", 205, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Narration", 306, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Debit", 447, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Credit", 511, 719);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Run. Bal.", 572, 719);
                    //End of Header

                    DrawAt = 705;
                }
            }
            // The totals row is drawn at the current DrawAt, after the last row's step. Debit
            // totals the positive amounts and Credit negates the sum of the negative ones, so
            // amounts of 500, -200 and -300 give 500 and 500.
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, (Extensions.IndianCurrency(Report.Where(r => r.Amount > 0).Sum(o => o.Amount).Round(2))), 447, DrawAt);
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 2, (Extensions.IndianCurrency(((-1) * Report.Where(r => r.Amount < 0).Sum(o => o.Amount)).Round(2))), 511, DrawAt);

            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, DrawAt - 5, 585, DrawAt - 5);

            // The closing grid extends 5 points past the totals row, down to the rule drawn just
            // above.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 128, 730, 128, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 203, 730, 203, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 304, 730, 304, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 387, 730, 387, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 449, 730, 449, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, DrawAt - 5);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, DrawAt - 5);

            // The last page number sits 25 points below the totals row, 10 lower than on earlier
            // pages, because the grid ends further down.
            OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Page : " + (pages + 1), 584, DrawAt - 25);

            // Setting CloseStream to false keeps the MemoryStream open when doc.Close finishes and
            // writes the PDF, so its bytes can be copied out with ToArray.
            writer.CloseStream = false;
            doc.Close();
            var outVal = output.ToArray();
            var bytes = outVal;
            return bytes;
        }
        /// <summary>
        /// LedgerPdf reads Dated, Type, FormatedNumber, Ledger, Narration and Amount and writes
        /// RunningBalance and DrCr.
        /// </summary>
        public class ModReportAccount
        {
            /// <summary>
            /// An integer date passed to Utility.ToDate; a null value prints an empty date cell.
            /// </summary>
            public int? Dated { get; set; }
            public int? SerialNo { get; set; }
            public string FormatedNumber { get; set; }
            public string LedgerId { get; set; }
            public string VoucherId { get; set; }
            public string Type { get; set; }
            public string Ledger { get; set; }
            public string LedgerGroup { get; set; }
            public string LedgerName { get; set; }
            public string Narration { get; set; }
            public string ReferenceNumber { get; set; }
            /// <summary>
            /// Sign carries the side: above zero prints in the Debit column, below zero in the
            /// Credit column.
            /// </summary>
            public decimal Amount { get; set; }
            /// <summary>
            /// Filled by LedgerPdf as the absolute cumulative sum, always zero or more.
            /// </summary>
            public decimal RunningBalance { get; set; }
            /// <summary>
            /// "Dr" for a positive cumulative sum, "Cr" for a negative one, and empty when it is
            /// exactly zero.
            /// </summary>
            public string DrCr { get; set; }
        }
        public class ModGstr
        {
            public string VoucherId { get; set; }
            public string VoucherSeries { get; set; }
            public string VoucherGroup { get; set; }
            public string RegStatus { get; set; }
            public string StateName { get; set; }
            public string StateCode { get; set; }
            public string StateId { get; set; }
            public decimal Taxable { get; set; }
            public decimal Cgst { get; set; }
            public decimal Sgst { get; set; }
            public decimal Igst { get; set; }
            public decimal Cess { get; set; } = 0;
            public decimal Gst { get; set; }
            public decimal Amount { get; set; }
            public int InvoiceDate { get; set; }
            public string InvoiceNo { get; set; }
            public string PartyName { get; set; }
            public string PartyGSTIN { get; set; }
            public string HSNCode { get; set; }
            public string UOM { get; set; }
            public decimal Quantity { get; set; }
            public int Dummy { get; set; } = 0;
            public int Number { get; set; }
            public int RCM { get; set; }
            public int IsService { get; set; }
            public string Nature { get; set; }
        }
        public class TFormatLedger
        {
            public string InvNum { get; set; }
            public decimal Amount { get; set; }
            public string InvDate { get; set; }
            public string DummyDate { get; set; }
            public string Viid { get; set; }
            public int Serial { get; set; }
            public string Particular { get; set; }
        }
        public class ModReportAccountLedger
        {
            public int? Dated { get; set; }
            public int? SerialNo { get; set; }
            public string FormatedNumber { get; set; }
            public string Agent { get; set; }
            public string LedgerId { get; set; }
            public string VoucherId { get; set; }
            public string Type { get; set; }
            public string Ledger { get; set; }
            public string TransportNo { get; set; }
            public string LedgerGroup { get; set; }
            public string LedgerName { get; set; }
            public string Narration { get; set; }
            public string ReferenceNumber { get; set; }
            public decimal Amount { get; set; }
            public decimal Dr { get; set; }
            public decimal Cr { get; set; }
            public decimal RunningBalance { get; set; }
            public string DrCr { get; set; }
            public string ItemName { get; set; }
            public decimal Quantity { get; set; }
            public decimal Rate { get; set; }
            public decimal Weight { get; set; }
            public decimal LessWeight { get; set; }
            public int Serial { get; set; }

        }

        public class ModReportExpenseLedger
        {
            public string VoucherId { get; set; }
            public string LedgerName { get; set; }
            public decimal Amount { get; set; }
            public string Expense { get; set; }

        }
        #endregion
    }
}
