/*
 * Builds two A4 PDF reports with iTextSharp by drawing text, rules and shaded bands at fixed
 * coordinates on the writer's direct content, and returns each finished PDF as a byte array.
 * CrissCrossOutstandingPdf renders a caller-supplied list of adjustment rows plus caller-supplied
 * totals. Agent queries the vouchers of one agent ledger in a date range, looks up that ledger's
 * name and hands both to AgentPdf, which groups the rows by debit ledger. Both renderers follow
 * the same page flow: draw the header, step Y down per row, and when Y reaches 45 or less draw the
 * column rules, start a new page and redraw the header. The business name, GST number and address
 * block is drawn only when Mode is exactly "A".
 */
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Rows are drawn in list order. Totals are not summed here but come from TotOpening and
        /// TotPending. FromDate and ToDate are integer dates turned into DateTime by Utility.ToDate
        /// for the "from to" line.
        /// </summary>
        public byte[] CrissCrossOutstandingPdf(IDbConnection conn, List<ModAdjustment> Report, int FromDate, int ToDate, string Name, decimal TotOpening, decimal TotPending, string Mode)
        {


            CultureInfo Inr = new CultureInfo("hi-IN");
            // All later drawing goes through DirectContent at absolute coordinates, so these
            // margins do not move any of the text or rules.
            iTextSharp.text.Document _Document1 = new iTextSharp.text.Document(PageSize.A4, 25, 25, 25, 15);
            MemoryStream memoryStream = new System.IO.MemoryStream();
            // The writer is bound to the document before Open, so every page drawn afterwards
            // lands in memoryStream.
            PdfWriter Writer = PdfWriter.GetInstance(_Document1, memoryStream);




            _Document1.Open();
            // Direct-content coordinates start at the bottom-left in points. On A4 a y of 810 is
            // near the top of the page and 45 is near the bottom.
            PdfContentByte cb = Writer.DirectContent;
            // These two rules at 730 and 715 frame the column heading band; the headings below sit
            // between them at y 719.
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
            // The address is Address1, a space, Address2 and a trailing space; the city name is
            // appended when drawn. These values are read once here and reused on every page. City
            // is read as a string and passed as the Id of the Cities lookup.
            string _Address1 = conn.ExecuteScalar<string>("Select top 1 Address1 from Branches") + " " + conn.ExecuteScalar<string>("Select top 1 Address2 from Branches") + " ";
            string _City = conn.ExecuteScalar<string>("Select top 1 City from Branches");
            string cityName = conn.ExecuteScalar<string>("Select top 1 Name from Cities where Id = @Id", new { Id = _City });
            if (Mode == "A")
            {
                // The business name and GST queries run again on every new page, unlike the
                // address, which is cached above.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, _Address1 + cityName, 295, 780, 0);
            }
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Outstanding Report", 295, 765, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dated", 22, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff No", 88, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Party", 130, 719, 0);
            // Amount headings use alignment code 2 at the same x as their values in the loop, so
            // figures line up under their heading.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Opening", 391, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Pending", 475, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Due Date", 487, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Days", 575, 719, 0);
            // The first row's baseline sits 10 points under the 715 heading rule. Each row then
            // takes 15 points, with its separator drawn 5 below the baseline.
            int Y = 705;
            int Pg = 0;
            foreach (ModAdjustment Rec in Report)
            {
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(Rec.Dated).ToString("dd-MMM-yyyy") ?? "", 22, Y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Rec.ReffNo ?? "", 88, Y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Rec.Remark ?? "", 130, Y, 0);
                // Opening is printed with its sign and paired with OpnDrCr. Pending is made
                // positive, rounded to two places and paired with DrCr.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Rec.Opening.ToString("N2") + " " + Rec.OpnDrCr, 391, Y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Extensions.Round(Math.Abs(Rec.Pending), 2).ToString("N2") + " " + Rec.DrCr, 475, Y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(Rec.DueDate).ToString("dd-MMM-yyyy"), 487, Y, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Rec.Days.ToString(), 575, Y, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 5, 585, Y - 5);
                Y -= 15;
                // The break is tested after a row is drawn. Rows fall at 705, 690, … 60, and after
                // the row at 60 Y becomes 45, so a page holds 44 rows. If the last row fills a
                // page, the TOTAL line goes on a fresh page at Y 705.
                if (Y <= 45)
                {

                    // Vertical column rules are drawn only when a page is finished, from the
                    // heading rule at 730 down to 45 on the first page and down to 50 on later
                    // pages.
                    if (Pg == 0)
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 83, 730, 83, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 730, 315, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 399, 730, 399, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 483, 730, 483, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 545, 730, 545, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 45);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 45);
                    }
                    else
                    {
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 83, 730, 83, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 730, 315, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 399, 730, 399, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 483, 730, 483, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 545, 730, 545, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 50);
                        OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 50);
                    }
                    // NewPage gives fresh direct content, so the heading rules and header text
                    // must be drawn again. Pg is used only to pick where the vertical rules end.
                    _Document1.NewPage();
                    Pg = Pg + 1;
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
                    OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
                    if (Mode == "A")
                    {
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, _Address1 + cityName, 295, 780, 0);
                    }
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Outstanding Report", 295, 765, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Dated", 22, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Reff No", 88, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Party", 130, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Opening", 391, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Pending", 475, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Due Date", 487, 719, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Days", 575, 719, 0);
                    // Rows resume at the same baseline as on the first page.
                    Y = 705;
                }
            }
            // The TOTAL line sits 5 below the current Y, which is 15 under the last row's baseline
            // and so just under that row's separator.
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "TOTAL : ", 25, Y - 5, 0);
            // Only a positive total is marked Dr. Zero or a negative total prints its absolute
            // value with Cr, so -1250.5 becomes "1,250.50 Cr" and 0 becomes "0.00 Cr". N2 uses the
            // thread's current culture for separators.
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, TotOpening > 0 ? TotOpening.ToString("N2") + " Dr" : Math.Abs(TotOpening).ToString("N2") + " Cr", 391, Y - 5, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, TotPending > 0 ? TotPending.ToString("N2") + " Dr" : Math.Abs(TotPending).ToString("N2") + " Cr", 475, Y - 5, 0);
            // These rules close the last page: column lines from 730 down to Y - 10 and a bottom
            // rule across at Y - 10, under the TOTAL line.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 83, 730, 83, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 125, 730, 125, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 315, 730, 315, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 399, 730, 399, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 483, 730, 483, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 545, 730, 545, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, Y - 10);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 10, 585, Y - 10);
            // With CloseStream false, closing the document finishes the PDF while leaving
            // memoryStream open, and ToArray then copies the whole output.
            Writer.CloseStream = false;
            _Document1.Close();
            byte[] bytes = memoryStream.ToArray();

            return bytes;
        }

        /// <summary>
        /// Mode arrives as a word and is mapped to the code the renderer tests. If Ledger_Id is
        /// null or empty, no vouchers are queried and the PDF has only its header. The byte array
        /// is handed to the response as content with status 200.
        /// </summary>
        public HttpResponseMessage Agent(IDbConnection conn, string Ledger_Id, int FromDate, int ToDate, string Mode = "Business")
        {
            List<ModAgent> Report = new List<ModAgent>();
            List<Ledger> ledgers = conn.Query<Ledger>("Select Id,Name from Ledgers", System.Data.IsolationLevel.ReadUncommitted).ToList();
            // The replacements run in order: "Business" becomes "A", "Personal" becomes "B" and
            // "Mix" becomes "AB". Any other text passes through unchanged, and only "A" prints the
            // business block.
            Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
            if (!string.IsNullOrEmpty(Ledger_Id))
            {
                // The voucher series alias becomes Type, Ledger_Id resolves to CreditLedger,
                // LedgerId2 resolves to DebitLedger and Other1 becomes Narr. Both date bounds are
                // inclusive. Because the joins are LEFT joins, a voucher whose ledger is missing
                // is still returned, with a null name.
                Report = conn.Query<ModAgent>("SELECT Vouchers.Id, VoucherSeries.Alias as Type, Vouchers.VoucherDate, Vouchers.ReferenceNumber, Ledgers_1.Name AS CreditLedger, " +
                                          " Ledgers_2.Name AS DebitLedger, Vouchers.Other1 AS Narr, Vouchers.Amount FROM (((Vouchers LEFT JOIN Ledgers ON Vouchers.Agent = Ledgers.Id) " +
                                          "LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) " +
                                          "LEFT JOIN Ledgers AS Ledgers_1 ON Vouchers.Ledger_Id = Ledgers_1.Id) LEFT JOIN Ledgers AS Ledgers_2 ON Vouchers.LedgerId2 = Ledgers_2.Id " +
                                          "WHERE Vouchers.Agent = @LedgerId and " +
                                          " VoucherDate >= " + FromDate + " and VoucherDate <= " + ToDate + " ; ", new { LedgerId = Ledger_Id }).ToList();
            }
            // This lookup runs even when no ledger was given, and its result is drawn as the
            // report's name line.
            string ledger_name = conn.ExecuteScalar<string>("Select top 1 Name from Ledgers where Id = @LedgerId", new { LedgerId = Ledger_Id });
            byte[] finalbyte = AgentPdf(conn, Report, FromDate, ToDate, ledger_name, Mode);
            return Request.CreateResponse(HttpStatusCode.OK, finalbyte);
        }

        /// <summary>
        /// Rows are grouped by DebitLedger. Each group gets a grey band showing the ledger name in
        /// upper case, followed by its rows. Row height depends on whether the credit ledger or
        /// narration text has to wrap.
        /// </summary>
        public byte[] AgentPdf(IDbConnection conn, List<ModAgent> Report, int FromDate, int ToDate, string Name, string Mode)
        {
            CultureInfo Inr = new CultureInfo("hi-IN");
            iTextSharp.text.Document _Document1 = new iTextSharp.text.Document(PageSize.A4, 25, 25, 25, 15);
            MemoryStream memoryStream = new System.IO.MemoryStream();
            PdfWriter Writer = PdfWriter.GetInstance(_Document1, memoryStream);




            _Document1.Open();
            PdfContentByte cb = Writer.DirectContent;
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
            OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
            string _Address1 = conn.ExecuteScalar<string>("Select top 1 Address1 from Branches") + " " + conn.ExecuteScalar<string>("Select top 1 Address2 from Branches") + " ";
            string _City = conn.ExecuteScalar<string>("Select top 1 City from Branches");
            string cityName = conn.ExecuteScalar<string>("Select top 1 Name from Cities where Id = @Id", new { Id = _City });
            if (Mode == "A")
            {
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, _Address1 + cityName, 295, 780, 0);
            }
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Agent Report", 295, 765, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750, 0);
            OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date", 22, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Type", 85, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 150, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Credit Ledger", 205, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "GRNo/Narr", 392, 719, 0);
            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Amount", 572, 719, 0);

            // Distinct keeps the groups in first-appearance order and treats all null names as one
            // group. Rows inside a group keep their original list order.
            List<string> DebitLedger = Report.Select(o => o.DebitLedger).Distinct().ToList();
            // Starting at 714 puts the first band at 699 to 714, directly under the 715 heading
            // rule.
            int Y = 714;
            int Pg = 0;
            int CreditL = 0, NarrL = 0;
            foreach (string rec in DebitLedger)
            {
                // The rectangle is given by its four corners, from Y - 15 up to Y across the full
                // table width, with the same grey for fill and outline.
                OblazoPdf.DrawRectangle(cb, "200,200,200", "200,200,200", 20, Y - 15, 585, Y - 15, 585, Y, 20, Y, 1f);
                // This takes the name from the first matching row; a group whose debit ledger is
                // null gets an empty band.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 9, 0, Report.Where(o => o.DebitLedger == rec).FirstOrDefault().DebitLedger?.ToUpper() ?? "", 25, Y - 10, 0);
                // The first row of a group sits 25 below the band's top. For the first group that
                // is 689.
                Y -= 25;
                foreach (ModAgent Rec in Report.Where(o => o.DebitLedger == rec))
                {
                    // A credit ledger longer than 35 characters is wrapped in a column box from x
                    // 205 to 380. A narration longer than 15 characters is wrapped in a box from
                    // 392 to 513. Both boxes span Y + 10 to Y - 10 with 10-point leading, which
                    // leaves room for two lines.
                    if (!string.IsNullOrWhiteSpace(Rec.CreditLedger))
                    {
                        CreditL = Rec.CreditLedger.Length;
                    }
                    else
                    {
                        CreditL = 0;
                    }
                    NarrL = Rec.Narr != null ? Rec.Narr.Length : 0;
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Utility.ToDate(Rec.VoucherDate).ToString("dd-MMM-yyyy") ?? "", 22, Y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Rec.Type ?? "", 83, Y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Rec.ReferenceNumber ?? "", 150, Y, 0);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, Rec.Amount.ToString("N2"), 575, Y, 0);

                    if (CreditL <= 35)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Rec.CreditLedger ?? "", 205, Y, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Rec.CreditLedger, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 205, Y + 10, 380, Y - 10, 10, Element.ALIGN_TOP);
                    }
                    if (NarrL <= 15)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 0, Rec.Narr ?? "", 392, Y, 0);
                    }
                    else
                    {
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Rec.Narr, FontFactory.GetFont("Helvetica", 9, Font.NORMAL, BaseColor.Black))), 392, Y + 10, 513, Y - 10, 10, Element.ALIGN_TOP);
                    }
                    // The row height is set by whichever text is longer, checked against its own
                    // limit: 25 points if it wraps, otherwise 15. For example, credit 40 and
                    // narration 10 gives 25, and credit 20 and narration 20 goes to the
                    // else-branch and gives 25 because the narration exceeds 15. When both lengths
                    // are equal, either limit being exceeded gives 25.
                    if (CreditL > NarrL)
                    {
                        if (CreditL > 35)
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 15, 585, Y - 15);
                            Y -= 25;
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 5, 585, Y - 5);
                            Y -= 15;
                        }
                    }
                    else if (NarrL > CreditL)
                    {
                        if (NarrL > 15)
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 15, 585, Y - 15);
                            Y -= 25;
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 5, 585, Y - 5);
                            Y -= 15;
                        }
                    }
                    else
                    {
                        if (NarrL > 15 || CreditL > 35)
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 15, 585, Y - 15);
                            Y -= 25;
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, Y - 5, 585, Y - 5);
                            Y -= 15;
                        }
                    }

                    // The same 45-point break as the outstanding report applies, checked after
                    // each row. The group bands themselves are not checked.
                    if (Y <= 45)
                    {
                        // These vertical rules mark the table's columns and outer edges. They run
                        // down to 45 on the first page and down to 50 on later pages.
                        if (Pg == 0)
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, 45);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 145, 730, 145, 45);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 730, 200, 45);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 390, 730, 390, 45);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, 45);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 45);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 45);
                        }
                        else
                        {
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, 50);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 145, 730, 145, 50);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 730, 200, 50);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 390, 730, 390, 50);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, 50);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, 50);
                            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, 50);
                        }
                        _Document1.NewPage();
                        Pg = Pg + 1;
                        OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 730, 585, 730);
                        OblazoPdf.DrawLine(cb, "0, 0, 0", 0.5f, 20, 715, 585, 715);
                        if (Mode == "A")
                        {                            
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 14, 1, conn.ExecuteScalar<string>("SELECT top 1 Businesses.Name FROM Branches LEFT JOIN Businesses ON Branches.BusinessId = Businesses.Id"), 295, 810, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, conn.ExecuteScalar<string>("Select top 1 GstNumber from Branches") ?? "", 295, 795, 0);
                            OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, _Address1 + cityName, 295, 780, 0);
                        }
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Agent Report", 295, 765, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 12, 1, Name, 295, 750, 0);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 10, 1, Utility.ToDate(FromDate).ToString("dd-MMM-yyyy") + " to " + Utility.ToDate(ToDate).ToString("dd-MMM-yyyy"), 295, 738, 0);
                        // The heading set on continuation pages adds "Debit Ledger" at 310 and
                        // moves "GRNo/Narr" to 410, so it differs from the first page's headings.
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Date", 22, 719, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Type", 85, 719, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Invoice No.", 150, 719, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Credit Ledger", 205, 719, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "Debit Ledger", 310, 719, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "GRNo/Narr", 410, 719, 0);
                        OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Amount", 572, 719, 0);
                        // Rows resume at 705 under the redrawn header, without a new group band.
                        Y = 705;
                    }
                }
                // After a group, Y is 15 or 25 below the last baseline, and that row's separator
                // lies 1 point above Y + 9. For example, a baseline of 600 with a short row puts
                // the rule at 595 and Y at 585. Adding 9 gives 594, so the next band spans 579 to
                // 594, directly under the rule.
                Y += 9;
            }
            // After the final +9, Y + 1 is the last row's separator, so the column rules end
            // exactly on it. With an empty report Y stays at 714, and the rules stop at 715, the
            // heading rule.
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 80, 730, 80, Y + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 145, 730, 145, Y + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 200, 730, 200, Y + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 390, 730, 390, Y + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 513, 730, 513, Y + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 20, 730, 20, Y + 1);
            OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 585, 730, 585, Y + 1);
            Writer.CloseStream = false;
            _Document1.Close();
            byte[] bytes = memoryStream.ToArray();

            return bytes;
        }
    }
}
