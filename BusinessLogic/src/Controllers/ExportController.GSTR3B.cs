/*
 * Produces a GSTR-3B return summary as a two-page A4 PDF byte array from voucher data in the
 * database. The single method first reads the first branch, its business and its state. It then
 * runs one aggregate query over voucher groups in an inclusive date range and looks up a state
 * name for every result row. Next it draws the static form grid and labels through OblazoPdf
 * helpers, negates credit and debit note rows, and filters and sums the rows with LINQ into each
 * form cell, using the branch state to split inter-state from intra-state figures. All drawing
 * happens between doc.Open and doc.Close, and the bytes are read only after Close.
 */
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace BusinessLogic.Controllers
{
    public partial class ExportController : ApiController
    {
        /// <summary>
        /// Builds the whole PDF in memory and returns its bytes. fromDate and toDate are integer
        /// dates: they are compared directly against Vouchers.VoucherDate in SQL, with both ends
        /// inclusive, and are turned into printable dates with Utility.ToDate for the header. The
        /// first page holds sections 3.1 to 5 with computed amounts. The second page holds the 6.1
        /// and 6.2 grids, the verification and the instructions as fixed text.
        /// </summary>
        public byte[] GSTR3B(IDbConnection db, int fromDate, int toDate)
            {
                // The instance created here is replaced by the query result two lines below, so
                // the branch always comes from the database.
                Models.Branch myBranch = new Models.Branch();
                var responseData = new List<ModGstr>();
    
                // Only the first row of Branches is used, so the report always describes that
                // branch. If the table is empty, myBranch is null and the next line throws a
                // NullReferenceException.
                myBranch = db.Query<Models.Branch>("Select * from Branches").FirstOrDefault();
                // The business is loaded by the branch's BusinessId. If no Business row matches,
                // BusinessNav stays null and drawing the legal name further down throws.
                myBranch.BusinessNav = db.Query<Models.Business>("Select * from Businesses where Id=@Id", new { Id = myBranch.BusinessId }).FirstOrDefault();
                
                // This is the same first-branch State, read with a second query. Every
                // place-of-supply test below compares a ledger's StateId against it: unequal means
                // inter-state and equal means intra-state.
                var myChangedState = db.Query<Models.Branch>("Select * from Branches").FirstOrDefault().State;
                var allStates = db.Query<Models.State>("Select * from States").ToList();

            // The query starts from VoucherGroups and LEFT JOINs down through series, vouchers,
            // ledgers and voucher lines. It sums taxable value and the three tax amounts for each
            // group name, ledger state, GST rate and registration status. Because Status, series A
            // and VoucherDate are also grouping keys, the same combination can come back once per
            // date, and the LINQ sums later add those rows together. HAVING keeps seven group
            // names, Status above zero, series A equal to 1, and dates within the bounds. The two
            // int bounds are spliced into the text. The query selects no Cess column, so Cess
            // keeps whatever value ModGstr gives it by default.
            responseData = db.Query<ModGstr>("SELECT VoucherGroups.Name as VoucherGroup, Ledgers.State_Id as StateId, VoucherMetas.GST as Gst, Ledgers.RegStatus as RegStatus, Sum(VoucherMetas.TaxableAmount) AS Taxable, Sum(VoucherMetas.CAmt) AS Cgst, Sum(VoucherMetas.SAmt) AS Sgst, Sum(VoucherMetas.IAmt) AS Igst FROM(((VoucherGroups LEFT JOIN VoucherSeries ON VoucherGroups.Id = VoucherSeries.VoucherGroupId) LEFT JOIN Vouchers ON VoucherSeries.Id = Vouchers.VoucherSeriesId) LEFT JOIN Ledgers ON Vouchers.Ledger_Id = Ledgers.Id) LEFT JOIN VoucherMetas ON Vouchers.Id = VoucherMetas.VoucherId GROUP BY VoucherGroups.Name, Vouchers.Status, VoucherSeries.A, Vouchers.VoucherDate, Ledgers.State_Id, VoucherMetas.GST, Ledgers.RegStatus  HAVING(((VoucherGroups.Name) = 'Sale' Or(VoucherGroups.Name) = 'Purchase' Or(VoucherGroups.Name) = 'Debit Note' Or(VoucherGroups.Name) = 'Credit Note' Or(VoucherGroups.Name) = 'RCM' Or(VoucherGroups.Name) = 'GST Inward' Or(VoucherGroups.Name) = 'GST Outward') AND((Vouchers.Status) > 0) AND((VoucherSeries.A) = 1) AND((Vouchers.VoucherDate) >= " + fromDate.ToString() + " And(Vouchers.VoucherDate) <= " + toDate.ToString() + "))", IsolationLevel.ReadUncommitted).AsList();

            // This runs one extra query per result row. StateName becomes null when the ledger
            // state has no States row, and those rows later group under a null key in section 3.2.
            foreach (var item in responseData)
                {
                    item.StateName = db.Query<Models.State>("Select * from States where Id=@Id", new { Id = item.StateId }).FirstOrDefault()?.Name;
                }

            var hi = new CultureInfo("hi-IN");
                    // A4 with 15-point margins. Coordinates passed to the drawing helpers are in
                    // points from the bottom-left corner of the page, so y values near 810 sit at
                    // the top and values near 30 sit at the bottom.
                    Document doc = new Document(PageSize.A4, 15, 15, 15, 15);
                    MemoryStream memoryStream = new MemoryStream();
                    // The writer sends the PDF into memoryStream, and the drawing calls below
                    // write straight onto its DirectContent. Nothing can be drawn until doc.Open
                    // has run.
                    PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
                    doc.Open();
                    PdfContentByte content = writer.DirectContent;
                    // Title and rule reference are drawn near the horizontal middle of the page,
                    // which is about 297 points wide on each side of centre. These calls pass 1 as
                    // the numeric argument that the amount cells pass as 2.
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 1, "FORM GSTR-3B", 305, 810, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 1, "[See rule 61(5)]", 305, 795, 0);
                    // Two-row box at the top right, running from x 410 to 580 with a divider at
                    // 495. It holds the From and To labels and the formatted dates.
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 410, 795, 580, 795);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 410, 780, 580, 780);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 410, 765, 580, 765);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 410, 795, 410, 765);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 495, 795, 495, 765);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 795, 580, 765);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "From", 412, 783, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "To", 412, 768, 0);

                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, Utility.ToDate(fromDate).ToString("dd-MM-yyyy"), 497, 783, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, Utility.ToDate(toDate).ToString("dd-MM-yyyy"), 497, 768, 0);

                    // Two-row table for GSTIN and legal name, with columns split at x 50 and 270.
                    // Null values are printed as empty strings so that DrawText never receives
                    // null.
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 750, 580, 750);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 735, 580, 735);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 720, 580, 720);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 750, 15, 720);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 50, 750, 50, 720);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 270, 750, 270, 720);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 750, 580, 720);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "1", 20, 738, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "2", 20, 723, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "GSTIN", 55, 738, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Legal name of the registered person", 55, 723, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, myBranch.GstNumber ?? "", 275, 738, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, myBranch.BusinessNav.LegalName ?? "", 275, 723, 0);
                    // Section 3.1 grid. The header band runs from y 695 to 665, row (a) from 665
                    // to 640 because its label takes two lines, and rows (b) to (e) are 15 points
                    // each down to y 580. Column edges at 250, 330, 400, 470, 530 and 580 define
                    // Nature, Taxable, Integrated, Central, State/UT and Cess.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "3.1 Details of Outward Supplies and inward supplies liable to reverse charge", 15, 705, 0);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 695, 580, 695);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 665, 580, 665);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 640, 580, 640);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 625, 580, 625);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 610, 580, 610);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 595, 580, 595);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 580, 580, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 695, 15, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 250, 695, 250, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 330, 695, 330, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 400, 695, 400, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 470, 695, 470, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 530, 695, 530, 580);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 695, 580, 580);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Nature of Supplies", 25, 686, 0);
                    // Header and amount texts that pass 2 are placed with x one point left of a
                    // column's right edge, for example 329 against the line at 330. Cess sits at
                    // 579 against 580.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Total", 329, 686, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Taxable", 329, 676, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Value", 329, 666, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Integrated", 399, 686, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Tax", 399, 676, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Central", 469, 686, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Tax", 469, 676, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "State / UT", 529, 686, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Tax", 529, 676, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Cess", 579, 686, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(a) Outward taxable supplies (other than zero rated,", 20, 654, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "nil rated and exempted)", 20, 642, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(b) Outward taxable supplies (zero rated )", 20, 627, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(c) Other outward supplies (Nil rated, exempted)", 20, 612, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(d) Inward supplies (liable to reverse charge)", 20, 597, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(e) Non-GST outward supplied", 20, 582, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "3.2 Of the supplies shown in 3.1 (a) above, details of inter-State supplies made to unregistered persons, composition taxable", 15, 565, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "persons and UIN holders", 15, 550, 0);

            // Credit and debit note rows are negated in place. This happens before any LINQ sum
            // below, so every total that mixes them with sales or purchases subtracts them. For
            // example, a Sale taxable value of 1000 and a Credit Note of 200 in the same bucket
            // sum to 800.
            foreach (var item in responseData)
                {
                    if(item.VoucherGroup == "Credit Note" || item.VoucherGroup == "Debit Note")
                    {
                        item.Taxable = item.Taxable * (-1);
                        item.Cgst = item.Cgst * (-1);
                        item.Sgst = item.Sgst * (-1);
                        item.Igst = item.Igst * (-1);
                    }
                }

            // Row 3.1(a) takes outward groups (Sale, Credit Note, GST Outward) with a GST rate
            // above zero. It groups them by Dummy, sums each field, and keeps only the first
            // group. When no row matches, the result is null, and each cell below prints 0.00
            // instead.
            var Part1InterStateOutward = responseData.Where(o=> (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst > 0).GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    // Row (a) is two lines tall, so amounts are placed with DrawColumnText inside
                    // rectangles spanning y 640 to 664. Each rectangle's x range sits between that
                    // column's grid lines.
                    OblazoPdf.DrawColumnText(content, new Phrase(new iTextSharp.text.Chunk(Part1InterStateOutward != null ? (Part1InterStateOutward.Taxable).Round(2).IndianCurrency() : "0.00", FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 252, 640, 330, 664, 10, 2);
                    OblazoPdf.DrawColumnText(content, new Phrase(new iTextSharp.text.Chunk(Part1InterStateOutward != null ? (Part1InterStateOutward.Igst).Round(2).IndianCurrency() : "0.00", FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 332, 640, 400, 664, 10, 2);
                    OblazoPdf.DrawColumnText(content, new Phrase(new iTextSharp.text.Chunk(Part1InterStateOutward != null ? (Part1InterStateOutward.Cgst).Round(2).IndianCurrency() : "0.00", FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 402, 640, 470, 664, 10, 2);
                    OblazoPdf.DrawColumnText(content, new Phrase(new iTextSharp.text.Chunk(Part1InterStateOutward != null ? (Part1InterStateOutward.Sgst).Round(2).IndianCurrency() : "0.00", FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 472, 640, 530, 664, 10, 2);
                    OblazoPdf.DrawColumnText(content, new Phrase(new iTextSharp.text.Chunk(Part1InterStateOutward != null ? (Part1InterStateOutward.Cess).Round(2).IndianCurrency() : "0.00", FontFactory.GetFont("Helvetica", 10, Font.NORMAL, BaseColor.Black))), 532, 640, 580, 664, 10, 2);

            // This bucket uses the same outward groups but with a GST rate of exactly zero. Its
            // amounts are drawn at y 612, the band between 610 and 625 that holds the label (c).
            var Part1InterStateOutZeroRate = responseData.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && o.Gst == 0).GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutZeroRate != null ? (Part1InterStateOutZeroRate.Taxable).Round(2).IndianCurrency() : "0.00", 329, 612, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutZeroRate != null ? (Part1InterStateOutZeroRate.Igst).Round(2).IndianCurrency() : "0.00", 399, 612, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutZeroRate != null ? (Part1InterStateOutZeroRate.Sgst).Round(2).IndianCurrency() : "0.00", 469, 612, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutZeroRate != null ? (Part1InterStateOutZeroRate.Cgst).Round(2).IndianCurrency() : "0.00", 529, 612, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutZeroRate != null ? (Part1InterStateOutZeroRate.Cess).Round(2).IndianCurrency() : "0.00", 579, 612, 0);

            // Every RCM row goes into this bucket, whatever its rate or state, and it is drawn on
            // row 3.1(d) at y 597. The same totals are reused further down for ITC row 4(A)(3).
            var Part1InterStateOutOthers = responseData.Where(o => o.VoucherGroup == "RCM").GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Taxable).Round(2).IndianCurrency() : "0.00", 329, 597, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Igst).Round(2).IndianCurrency() : "0.00", 399, 597, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Sgst).Round(2).IndianCurrency() : "0.00", 469, 597, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Cgst).Round(2).IndianCurrency() : "0.00", 529, 597, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Cess).Round(2).IndianCurrency() : "0.00", 579, 597, 0);

                    // Section 3.2 grid. Horizontal lines at 540 and 515 frame the header. Bands
                    // 515 to 440, 440 to 400 and 400 to 360 belong to unregistered persons,
                    // composition persons and UIN holders in that order. Columns split at 285, 430
                    // and 505.
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 540, 580, 540);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 515, 580, 515);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 440, 580, 440);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 400, 580, 400);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 360, 580, 360);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 540, 15, 360);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 285, 540, 285, 360);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 430, 540, 430, 360);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 505, 540, 505, 360);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 540, 580, 360);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Place of Supply", 287, 529, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(State/UT)", 287, 518, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Total Taxable", 504, 529, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Value", 504, 518, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Amount of", 579, 529, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Integrated Tax", 579, 518, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Supplies made to Unregistered Persons", 20, 502, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Supplies made to Composition Taxable Persons", 20, 428, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Supplies made to UIN holders", 20, 388, 0);

            // Inter-state outward supplies to unregistered ledgers with a rate above zero are
            // grouped by state name, so each state gets one line with its summed taxable value and
            // IGST. Credit notes in this set arrive already negated, so they reduce the state's
            // totals.
            var Part2A = responseData.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && (o.RegStatus == "Unregistered" && o.StateId != myChangedState) && o.Gst > 0).GroupBy(o => o.StateName).Select(o => new ModGstr { StateName = o.Key, Taxable = o.Sum(a => a.Taxable), Igst = o.Sum(i => i.Igst) }).ToList();
            
            // Although it is named x1, this value is passed as the y coordinate and starts at 505
            // inside the 515 to 440 band. It drops 10 points per state, so states 1 to 7 land at
            // 505 through 445, and an eighth would sit at 435, below the band's lower line.
            int x1 = 505;
            foreach (var item in Part2A)
            {
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, item.StateName ?? "", 287, x1, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, (item.Taxable).Round(2).IndianCurrency(), 504, x1, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, (item.Igst).Round(2).IndianCurrency(), 579, x1, 0);
                x1 -= 10;
            }

            // This uses the same filter as the unregistered list, but for ledgers whose RegStatus
            // is exactly "Composition Dealer". Matching is a plain string comparison, so any other
            // spelling falls into no 3.2 list.
            var Part2B = responseData.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && (o.RegStatus == "Composition Dealer" && o.StateId != myChangedState) && o.Gst > 0).GroupBy(o => o.StateName).Select(o => new ModGstr { StateName = o.Key, Taxable = o.Sum(a => a.Taxable), Igst = o.Sum(i => i.Igst) }).ToList();
            
            // Starts at 430 inside the 440 to 400 band. Lines fall at 430, 420 and 410, and a
            // fourth state would land on the line at 400.
            int x2 = 430;
            foreach (var item in Part2B)
            {
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, item.StateName ?? "", 287, x2, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, (item.Taxable).Round(2).IndianCurrency(), 504, x2, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, (item.Igst).Round(2).IndianCurrency(), 579, x2, 0);
                x2 -= 10;
            }

            // This repeats the unregistered filter for the "UIN Holder" status, one line per state
            // name.
            var Part2C = responseData.Where(o => (o.VoucherGroup == "Sale" || o.VoucherGroup == "Credit Note" || o.VoucherGroup == "GST Outward") && (o.RegStatus == "UIN Holder" && o.StateId != myChangedState) && o.Gst > 0).GroupBy(o => o.StateName).Select(o => new ModGstr { StateName = o.Key, Taxable = o.Sum(a => a.Taxable), Igst = o.Sum(i => i.Igst) }).ToList();
            
            // Starts at 390 inside the 400 to 360 band, which also holds three lines before
            // reaching 360.
            int x3 = 390;
            foreach (var item in Part2C)
            {
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, item.StateName ?? "", 287, x3, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, (item.Taxable).Round(2).IndianCurrency(), 504, x3, 0);
                OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, (item.Igst).Round(2).IndianCurrency(), 579, x3, 0);
                x3 -= 10;
            }
            
            // Section 4 grid, with fifteen horizontal lines from y 335 to 100 and columns at 330,
            // 400, 470, 530 and 580. The sub-rows (A)(1) to (D)(2) are labelled below. Only rows
            // (A)(3), (A)(5) and (B)(2) receive amounts.
            OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "4.Eligible ITC", 15, 345, 0);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 335, 580, 335);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 310, 580, 310);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 295, 580, 295);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 280, 580, 280);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 265, 580, 265);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 235, 580, 235);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 220, 580, 220);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 205, 580, 205);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 190, 580, 190);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 175, 580, 175);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 160, 580, 160);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 145, 580, 145);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 130, 580, 130);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 115, 580, 115);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 100, 580, 100);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 335, 15, 100);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 330, 335, 330, 100);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 400, 335, 400, 100);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 470, 335, 470, 100);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 530, 335, 530, 100);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 335, 580, 100);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Details", 20, 323, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Integrated", 399, 323, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Tax", 399, 312, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Central Tax", 469, 323, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "State / UT", 529, 323, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Tax", 529, 312, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, "Cess", 579, 323, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "(A) ITC Available (whether in full or part)", 20, 298, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(1) Import of goods", 20, 283, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(2) Import of services", 20, 268, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(3) Inward supplies liable to reverse charge", 20, 253, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(other than 1 & 2 above)", 20, 238, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(4) Inward supplies from ISD", 20, 223, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(5) All other ITC", 20, 208, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "(B) ITC Reversed", 20, 193, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(1) As per rules 42 & 43 of CGST Rules", 20, 178, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(2) Others", 20, 163, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "(C) Net ITC Available (A) – (B)", 20, 148, 0);
                    OblazoPdf.DrawText(content, "Bold", "", "0,0,0", 10, 0, "(D) Ineligible ITC", 20, 133, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(1) As per section 17(5)", 20, 118, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "(2) Others", 20, 103, 0);
            
            // All Purchase and GST Inward rows are summed with no rate or state filter and drawn
            // on row 4(A)(5) at y 208. Debit notes are left out of this total.
            var Part4A4 = responseData.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "GST Inward")).GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4A4 != null ? (Part4A4.Igst).Round(2).IndianCurrency() : "0.00", 399, 208, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4A4 != null ? (Part4A4.Sgst).Round(2).IndianCurrency() : "0.00", 469, 208, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4A4 != null ? (Part4A4.Cgst).Round(2).IndianCurrency() : "0.00", 529, 208, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4A4 != null ? (Part4A4.Cess).Round(2).IndianCurrency() : "0.00", 579, 208, 0);

            // Debit note rows were negated earlier. Multiplying by -1 again prints them as
            // positive values on row 4(B)(2) at y 163: an IGST of 50 is stored as -50 and drawn as
            // 50.00.
            var Part4B3 = responseData.Where(o => (o.VoucherGroup == "Debit Note")).GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4B3 != null ? ((-1) * Part4B3.Igst).Round(2).IndianCurrency() : "0.00", 399, 163, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4B3 != null ? ((-1) * Part4B3.Sgst).Round(2).IndianCurrency() : "0.00", 469, 163, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4B3 != null ? ((-1) * Part4B3.Cgst).Round(2).IndianCurrency() : "0.00", 529, 163, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part4B3 != null ? ((-1) * Part4B3.Cess).Round(2).IndianCurrency() : "0.00", 579, 163, 0);

                    // The RCM totals from 3.1(d) are reused here for 4(A)(3), placed at y 253 on
                    // the first line of that two-line row.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Igst).Round(2).IndianCurrency() : "0.00", 399, 253, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Sgst).Round(2).IndianCurrency() : "0.00", 469, 253, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Cgst).Round(2).IndianCurrency() : "0.00", 529, 253, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part1InterStateOutOthers != null ? (Part1InterStateOutOthers.Cess).Round(2).IndianCurrency() : "0.00", 579, 253, 0);

                    // Section 5 grid. Columns split at 400 and 490 for Inter-State and
                    // Intra-State, and three 15-point rows run from y 75 down to 30.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "5.Values of exempt, nil-rated and non-GST inward", 15, 85, 0);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 75, 580, 75);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 60, 580, 60);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 45, 580, 45);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 30, 580, 30);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 75, 15, 30);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 400, 75, 400, 30);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 490, 75, 490, 30);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 75, 580, 30);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Nature of supplies", 20, 63, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Inter-State supplies", 402, 63, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Intra-State supplies", 492, 63, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "From a supplier under composition scheme, Exempt and Nil rated supply", 20, 48, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Non GST supply", 20, 33, 0);
            
            // Inward groups (Purchase, Debit Note, GST Inward) count here when the rate is zero or
            // the supplier is a composition dealer. This bucket keeps only ledgers outside the
            // branch state, and its taxable value goes in the Inter-State column at x 489. Negated
            // debit notes lower the total.
            var Part5C = responseData.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && (o.Gst == 0 || o.RegStatus == "Composition Dealer") && o.StateId != myChangedState).GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    // The value is drawn at y 51, inside the 45 to 60 band of the composition,
                    // exempt and nil-rated row, one line above that row's label.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part5C != null ? (Part5C.Taxable).Round(2).IndianCurrency() : "0.00", 489, 51, 0);
            
            // This uses the same filter restricted to ledgers in the branch state and fills the
            // Intra-State column at x 579. Rows whose StateId equals myChangedState land here and
            // all others land in the inter-state bucket, so no row is counted twice.
            var Part5D = responseData.Where(o => (o.VoucherGroup == "Purchase" || o.VoucherGroup == "Debit Note" || o.VoucherGroup == "GST Inward") && (o.Gst == 0 || o.RegStatus == "Composition Dealer") && o.StateId == myChangedState).GroupBy(o => o.Dummy).Select(o => new ModGstr { Taxable = o.Sum(a => a.Taxable), Cgst = o.Sum(c => c.Cgst), Sgst = o.Sum(s => s.Sgst), Igst = o.Sum(i => i.Igst), Cess = o.Sum(e => e.Cess) }).FirstOrDefault();
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 2, Part5D != null ? (Part5D.Taxable).Round(2).IndianCurrency() : "0.00", 579, 51, 0);

                    // Starts page two. The same content object keeps being used, and everything
                    // drawn after this point appears on the new page, with y coordinates measured
                    // from its bottom again.
                    doc.NewPage();

                    // Section 6.1 grid. The header spans y 795 to 745, and four rows of 15 points
                    // follow down to 685. The short line at y 782 between x 220 and 400 splits the
                    // Paid through ITC heading from its four sub-columns. This table gets only
                    // labels and no amounts.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "6.1 Payment of tax", 15, 805, 0);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 795, 580, 795);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 745, 580, 745);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 730, 580, 730);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 715, 580, 715);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 700, 580, 700);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 685, 580, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 795, 15, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 175, 795, 175, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 220, 795, 220, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 220, 782, 400, 782);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 265, 782, 265, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 310, 782, 310, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 355, 782, 355, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 400, 795, 400, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 445, 795, 445, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 490, 795, 490, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 535, 795, 535, 685);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 795, 580, 685);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Description", 20, 783, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Tax", 177, 785, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "payable", 177, 772, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 1, "Paid through ITC", 310, 785, 0);
                    // The Integrated Tax heading is split across two lines because its column is
                    // only 45 points wide.
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Integrat", 222, 770, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "ed Tax", 222, 757, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Central", 267, 770, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Tax", 267, 757, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "State", 312, 770, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "/UT Tax", 312, 757, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Cess", 357, 770, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Tax paid", 402, 785, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Tax", 447, 785, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "/Cess", 447, 772, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "paid in", 447, 760, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "cash", 447, 748, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Interest", 492, 785, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Late", 538, 785, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Fee", 538, 772, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Integrated Tax", 20, 733, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Central Tax", 20, 718, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "State / UT Tax", 20, 703, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Cess", 20, 688, 0);
                    // The 6.2 TDS/TCS grid has four equal columns of about 141 points and, like
                    // 6.1, receives labels only.
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "6.2 TDS/TCS Credit", 15, 670, 0);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 660, 580, 660);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 645, 580, 645);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 630, 580, 630);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 615, 580, 615);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 15, 660, 15, 615);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 157, 660, 157, 615);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 298, 660, 298, 615);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 439, 660, 439, 615);
                    OblazoPdf.DrawLine(content, "0,0,0", 0.5f, 580, 660, 580, 615);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Details", 20, 648, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Integrated Tax", 160, 648, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "Central Tax", 302, 648, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "State/UT Tax", 443, 648, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "TDS", 20, 633, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "TCS", 20, 618, 0);
                    // The verification and instruction lines are fixed text, placed 15 points
                    // apart with no automatic wrapping. Longer wording has to be split by hand
                    // into more DrawText calls.
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Verification (by Authorised signatory)", 15, 600, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my", 15, 585, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "knowledge and belief and nothing has been concealed there from.", 15, 570, 0);
                    OblazoPdf.DrawText(content, "bold", "", "0,0,0", 10, 0, "Instructions:", 15, 550, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "1) Value of Taxable Supplies = Value of invoices + value of Debit Notes – value of credit notes + same month value of", 15, 535, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "advances received for which invoices have not been issued in the – value of advances adjusted against invoices", 15, 520, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "2) Details of advances as well as adjustment of same against invoices to be adjusted and not shown separately", 15, 505, 0);
                    OblazoPdf.DrawText(content, "", "", "0,0,0", 10, 0, "3) Amendment in any details to be adjusted and not shown separately.", 15, 490, 0);
                    // Stops the writer from closing memoryStream when the document is closed, so
                    // the stream is still open when its bytes are read.
                    writer.CloseStream = false;
                    // Closing the document finishes writing the PDF into the stream. The bytes
                    // must be read after this call, or the output will be incomplete.
                    doc.Close();
                    // Copies the finished PDF out of the stream as a new array, which is the
                    // method's result.
                    byte[] array1 = memoryStream.ToArray();
                    return array1;
                }
    }
}
