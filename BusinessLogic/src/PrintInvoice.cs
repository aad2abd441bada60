/*
 * Builds PDF bytes for one voucher in one of two ways: through a stored DevExpress report layout,
 * or by drawing a narrow receipt with iTextSharp. Both public methods open their own SQL Server
 * connection from the request's connection string and pass it to GetVoucher. GetVoucher runs
 * Dapper queries that gather the voucher's line rows with their joined party, branch and series
 * fields, a tax summary by HSN code, the footer charges in two groups, and the adjustments.
 * GetXtraReport binds only the line rows to the layout. Solmedor also reads the voucher row itself
 * and places every element by hand. The connection lasts only for the call, and the result is
 * returned as a byte array.
 */
using System.Collections.Generic;

using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Net.Http;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using System.Linq;
using BusinessLogic.Models;
using System.Globalization;
using DevExpress.XtraReports.UI;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        private static string ConvertAmount(decimal amount) => Controllers.PrintController.ConvertAmount(amount);

        /// <summary>
        /// Prints the voucher through the report layout Reports\<name>.repx, one detail band per
        /// voucher line. The copy name reaches the layout as the parameter CopyName.
        /// </summary>
        public static byte[] GetXtraReport(string name, string id, HttpRequestMessage Request, string CopyName)
        {
            // Dapper opens a closed connection for each query and closes it again, so the
            // connection is never opened here; the using block disposes it once the PDF bytes have
            // been produced.
            using (IDbConnection cn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The path is relative, so the Reports folder is resolved against the process's
                // current directory, not the assembly's location.
                XtraReport report = XtraReport.FromFile(Path.Combine("Reports", name + ".repx"), true);
                // Only the line rows become the data source, so fields the layout shows once, such
                // as party or branch details, come from rows that repeat them on every line; the
                // HSN summary, footers and adjustments gathered by GetVoucher are not bound to the
                // layout.
                report.DataSource = GetVoucher(id, cn).voucher;
                report.Parameters["CopyName"] = CopyName;
                using (MemoryStream ms = new MemoryStream())
                {
                    // The export writes the whole rendered document into the memory stream, and
                    // ToArray copies it out before both usings dispose the stream and the
                    // connection.
                    report.ExportToPdf(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Runs every query against the same connection with the voucher id as the only parameter
        /// and returns the results together in one PrintFormat. Callers need a voucher with at
        /// least one line row, because the first row is read directly to find the series.
        /// </summary>
        private static PrintFormat GetVoucher(string id, IDbConnection conn)
        {
            PrintFormat _Pf = new PrintFormat();
            // One row per voucher line, ordered by Serial, which sets the order of the report's
            // detail bands and of the receipt's items. All joins are left outer joins, so a line
            // still appears when its item, party, city or state is missing, with those columns
            // null. The Ledgers table is joined under several aliases for different roles:
            // bill-to, ship-to, dispatch-from, transporter, agent, cash party, salesman, and each
            // line's two ledgers. Bill-to and ship-to fields get B and S prefixes so the columns
            // map onto distinct VoucherPrint properties.
            _Pf.voucher = conn.Query<VoucherPrint>("SELECT  VoucherMetas.Serial,  VoucherMetas.SundryAmount,  VoucherMetas.Rate2,  VoucherMetas.TaxCategoryId,  TaxCategories.GST AS MetaTaxCategoryGST,TaxCategories.IsService AS MetaIsService,  VoucherMetas.GridAmount,  VoucherMetas.HSNCode AS MetaHSNCode,  VoucherMetas.BatchNo,  Items.Name AS ItemName,  ItemGroups.Name AS ItemGroup1,Items.Variant,  Items.BoxType,  Items.VariantValue,  Items.BoxQuantity,  Items.ItemCode,  Items.HSNCode,  Items.TransportWeight,  VoucherMetas.Remark,  VoucherMetas.Remark2,VoucherMetas.Remark3,VoucherMetas.Quantity,  VoucherMetas.Weight,  VoucherMetas.MultiWeight AS MetaMultiWeight,  VoucherMetas.BoxQuantity AS MetaBoxQuantity,  VoucherMetas.Rate,VoucherMetas.MRP,  VoucherMetas.Amount, VoucherMetas.Rebate1,  VoucherMetas.Rebate1Nature,  VoucherMetas.Rebate1Amount,  VoucherMetas.Rebate2,  VoucherMetas.Rebate2Nature,VoucherMetas.Rebate2Amount, VoucherMetas.RateOn, VoucherMetas.RatePer,VoucherMetas.RateDis,  VoucherMetas.Rebate3,  VoucherMetas.Rebate3Nature,  VoucherMetas.Rebate3Amount,VoucherMetas.TaxableAmount,Vouchers.Number AS VNumber,Vouchers.FormatedNumber,Vouchers.VoucherDate,Vouchers.EwayBill,  Ledgers.Alias AS BillTo,  Ledgers.GroupId AS BGroupId,Ledgers.ContactPerson AS BContactPerson,LedgerGroups.Name AS BillToGroupName,LedgerGroups.HierarchyId AS BillToGroupHierarchyId,Ledgers.Address1 AS BAddress1,Ledgers.Address2 AS BAddress2,  Ledgers.LicenceNumber AS BLicenceNumber, Cities_6.Name AS BCity,  Ledgers.Pincode AS BPincode,  Ledgers.Code AS BCode,  Ledgers.PAN AS BPAN,States_5.Name AS BState, States_5.GSTCode AS BGSTCode,  Ledgers.GSTIN AS BGSTIN,Ledgers.EmailId AS BEmail,Ledgers.ContactNumber1 AS BMobile,Ledgers.ContactNumber2 AS BMobile2,Ledgers.AdhaarNo AS BAdhaar,Ledgers_1.Alias AS ShipTo, Ledgers_1.Address1 AS SAddress1, Ledgers_1.Address2 AS SAddress2, Ledgers_1.LicenceNumber AS SLicenceNumber, Cities_1.Name AS SCity,Ledgers_1.Pincode AS SPincode, Ledgers_1.PAN AS SPAN,Ledgers_1.EmailId AS SEmail, States_1.Name AS SState, States_1.GSTCode AS SGSTCode, Ledgers_1.GSTIN AS SGSTIN, Ledgers_1.ContactNumber1 AS SMobile,Ledgers_1.ContactNumber2 AS SMobile2, Ledgers_1.AdhaarNo AS SAdhaar,Businesses.Name AS BusinessName,  Businesses.Other1 AS BusinessOther1,  Businesses.LegalName,  Businesses.IEC,Businesses.LicenceNumber,  Branches.Address1 AS BranchAdd1,  Branches.Address2 AS BranchAdd2,Branches.PinCode AS BranchPincode,  Branches.email AS BranchEmail,  Branches.LUTNumber,Branches.ContactNumber AS BranchNum,Branches.Bank1Name,Branches.Bank1Branch,Branches.Bank1IFSC,Branches.Bank1AccountNumber,Branches.Bank2Name,  Branches.Bank2Branch,Branches.Bank2IFSC,Branches.Bank2AccountNumber,Branches.Bank3Name,Branches.Bank3Branch,Branches.Bank3IFSC,Branches.Bank3AccountNumber,Branches.GstNumber AS BranchGSTIN,Cities_2.Name AS BranchCity, States_2.Name AS BranchState, States_2.GSTCode AS BranchGSTCode,  VoucherSeries.Alias AS VoucherSeries,VoucherSeries.A AS VoucherSeriesA,VoucherSeries.B AS VoucherSeriesB,VoucherSeries.AB AS VoucherSeriesAB, VoucherSeries.Id AS SeriesId,  VoucherMetas.IAmt,  VoucherMetas.CAmt, VoucherMetas.SAmt,VoucherMetas.TAmt,VoucherMetas.TDSAmt,VoucherMetas.IPer,VoucherMetas.CPer,VoucherMetas.SPer,VoucherMetas.TPer,Vouchers.RoundOff,Vouchers.Amount AS VAmount,  VoucherMetas.GST AS TaxCategory,  Businesses.CIN AS BusinessCIN,  Businesses.PAN AS BusinessPAN,  Businesses.TAN AS BusinessTAN,Branches.Other1 AS BranchOther1,Branches.Other2 AS BranchOther2,Branches.Other3 AS BranchOther3,  Branches.ContactPerson AS BranchContactPerson,  Vouchers.Narration,Vouchers.Dated AS VDated,  Vouchers.Other1,  Vouchers.Other2,  Vouchers.Other3 AS VRemark2,  Vouchers.Other4 AS VRemark,Vouchers.Other5,  Vouchers.Other6,  Vouchers.Other7, Vouchers.Other8,  Vouchers.Other9,  Vouchers.Other10,  Items.UOM, Ledgers_2.Name AS DispatchFrom, Ledgers_2.GSTIN AS DispatchFromGSTIN, Ledgers_2.Pincode AS DispatchFromPincode,Ledgers_2.Address2 AS DispatchFromAddress2, Ledgers_2.Address1 AS DispatchFromAddress1, States_6.Name AS DispatchFromState, States_6.GSTCode AS DispatchFromStateCode,  Vouchers.TransportVehicleNumber AS VehicleNumber,Vouchers.TransportDocNumber AS DocNumber, Ledgers_3.Name AS TName,Ledgers_3.GSTIN AS TGSTIN,  Vouchers.TransportDocDate AS DocDate, Ledgers_4.Name AS VAgent,  Vouchers.CashCustomerName, Vouchers.CashPartyId,  Vouchers.CashPincode,  Vouchers.CashAddress1,  Vouchers.CashMobile,  Vouchers.CashAddress2, Cities_3.Name AS CashCity, UserInfoes.Name AS EnteredBy,Vouchers.EntryDate,  Vouchers.EntryTime, Ledgers_6.PAN AS CashCustPAN, Ledgers_6.LicenceNumber AS CashLicenceNumber, Ledgers_6.Code AS CashCustomerCode, Ledgers_6.GSTIN AS CashCustGSTIN,States_3.Name AS CashPartyState, States_3.GSTCode AS CashPartyStateGSTCode, Ledgers_7.Name AS TransporterName, Ledgers_7.GSTIN AS TransporterGSTIN,Ledgers_8.Name AS SalesManName,VoucherMetas.Ledger_Id AS MLedgerId,  VoucherMetas.LedgerId2 AS MLedgerId2, Ledgers_9.Name AS M1Name, Ledgers_9.Alias AS M1Alias, Ledgers_9.IsTDS AS M1IsTDS, Ledgers_9.GSTIN AS M1GSTIN, Ledgers_9.Address1 AS M1Address1,Ledgers_9.Address2 AS M1Address2, Ledgers_9.PAN AS M1PAN, Ledgers_9.TAN AS M1TAN, Ledgers_9.Pincode AS M1Pincode,VoucherMetas.ReferenceNumber AS MRef,  Vouchers.ReferenceNumber AS VRef,  VoucherMetas.Dated AS MDated,VoucherSeries.Prefix,  Vouchers.AcknowledgementNumber,  Vouchers.Irn,Vouchers.AcknowledgementDate,  Branches.Name AS BranchName, Cities_4.Name AS DispatchFromCity, Cities_5.Name AS M1City, States_4.Name AS M1State,Ledgers_5.Name AS M2Name,Ledgers_5.Alias AS M2Alias, Ledgers_5.Address1 AS M2Address1, Ledgers_5.PAN AS M2PAN, Ledgers_5.TAN AS M2TAN, Ledgers_5.Pincode AS M2Pincode, Ledgers_5.GSTIN AS M2GSTIN,Ledgers_5.Address2 AS M2Address2,Ledgers_5.IsTDS AS M2IsTDS,(SELECT Name FROM Cities WHERE(Id = Ledgers_5.City_Id)) AS M2City,(SELECT Name FROM States WHERE(Id = Ledgers_5.State_Id)) AS M2State FROM  VoucherMetas LEFT OUTER JOIN Vouchers ON  VoucherMetas.VoucherId =  Vouchers.Id LEFT OUTER JOIN Items ON  VoucherMetas.ItemId =  Items.Id LEFT OUTER JOIN Ledgers ON  Vouchers.Ledger_Id =  Ledgers.Id LEFT OUTER JOIN Cities AS Cities_6 ON  Ledgers.City_Id = Cities_6.Id LEFT OUTER JOIN States AS States_5 ON  Ledgers.State_Id = States_5.Id LEFT OUTER JOIN Ledgers AS Ledgers_1 ON  Vouchers.LedgerId2 = Ledgers_1.Id LEFT OUTER JOIN Cities AS Cities_1 ON Ledgers_1.City_Id = Cities_1.Id LEFT OUTER JOIN States AS States_1 ON Ledgers_1.State_Id = States_1.Id LEFT OUTER JOIN Branches ON  Vouchers.Branch_Id =  Branches.Id LEFT OUTER JOIN Businesses ON  Branches.BusinessId =  Businesses.Id LEFT OUTER JOIN Cities AS Cities_2 ON  Branches.City = Cities_2.Id LEFT OUTER JOIN States AS States_2 ON  Branches.State = States_2.Id LEFT OUTER JOIN VoucherSeries ON  Vouchers.VoucherSeriesId =  VoucherSeries.Id LEFT OUTER JOIN Ledgers AS Ledgers_2 ON  Vouchers.DispatchFrom = Ledgers_2.Id LEFT OUTER JOIN Ledgers AS Ledgers_3 ON  Vouchers.TransporterId = Ledgers_3.Id LEFT OUTER JOIN Ledgers AS Ledgers_4 ON  Vouchers.Agent = Ledgers_4.Id LEFT OUTER JOIN Cities AS Cities_3 ON  Vouchers.CashCity = Cities_3.Id LEFT OUTER JOIN UserInfoes ON Vouchers.EnteredBy =  UserInfoes.Id LEFT OUTER JOIN ItemGroups ON  Items.ItemGroup1 =  ItemGroups.Id LEFT OUTER JOIN LedgerGroups ON  Ledgers.GroupId =  LedgerGroups.Id LEFT OUTER JOIN Ledgers AS Ledgers_6 ON  Vouchers.CashPartyId = Ledgers_6.Id LEFT OUTER JOIN TaxCategories ON  VoucherMetas.TaxCategoryId =  TaxCategories.Id LEFT OUTER JOIN Ledgers AS Ledgers_7 ON  Vouchers.TransporterId = Ledgers_7.Id LEFT OUTER JOIN Ledgers AS Ledgers_8 ON  Vouchers.SalesManId =Ledgers_8.Id LEFT OUTER JOIN Ledgers AS Ledgers_9 ON  VoucherMetas.Ledger_Id = Ledgers_9.Id LEFT OUTER JOIN Cities AS Cities_4 ON Ledgers_2.City_Id = Cities_4.Id LEFT OUTER JOIN Cities AS Cities_5 ON Ledgers_9.City_Id = Cities_5.Id LEFT OUTER JOIN States AS States_4 ON Ledgers_9.State_Id = States_4.Id LEFT OUTER JOIN Ledgers AS Ledgers_5 ON  VoucherMetas.LedgerId2 = Ledgers_5.Id LEFT OUTER JOIN States AS States_6 ON States_6.Id = Ledgers_2.State_Id LEFT OUTER JOIN States AS States_3 ON  Vouchers.CashState = States_3.Id WHERE( Vouchers.Id = @id) ORDER BY  VoucherMetas.Serial", new { id }).ToList();

            // Groups lines by HSN code, GST rate and the three tax percentages together. Two lines
            // with the same HSN code but different CGST/SGST/IGST splits therefore produce
            // separate summary rows, each with its own summed taxes, taxable value, quantity and
            // amount.
            _Pf.hsnSummary = conn.Query<VoucherPrintHSNSummary>("SELECT Items.HSNCode, TaxCategories.GST AS GSTPer, Sum(VoucherMetas.CAmt) AS CGST, Sum(VoucherMetas.SAmt) AS SGST, Sum(VoucherMetas.IAmt) AS IGST, Sum(VoucherMetas.TaxableAmount) AS TaxableAmount,Sum(VoucherMetas.Quantity) AS Quantity, VoucherMetas.CPer AS CGSTPer, VoucherMetas.SPer AS SGSTPer, VoucherMetas.IPer AS IGSTPer, Sum(VoucherMetas.Amount) as Amount FROM(VoucherMetas LEFT JOIN Items ON VoucherMetas.ItemId = Items.Id) LEFT JOIN TaxCategories ON VoucherMetas.TaxCategoryId = TaxCategories.Id WHERE(((VoucherMetas.VoucherId) = @id)) GROUP BY Items.HSNCode, TaxCategories.GST, VoucherMetas.CPer, VoucherMetas.SPer, VoucherMetas.IPer;", new { id }).ToList();


            // The series id is taken from the first line row, since every row of one voucher
            // carries the same series join.
            string serId = _Pf.voucher.FirstOrDefault().SeriesId;
            VoucherSeries objvoucherseries = conn.Query<VoucherSeries>("Select * from VoucherSeries where Id=@serId", new { serId }).FirstOrDefault();
            List<ControlRoom> objcontrol = conn.Query<ControlRoom>("Select * from ControlRooms").ToList();

            // Footer charges whose sundry has EffectSalePurchaseLedger = 1. The literal CatId 20
            // marks each row as belonging to this group; Solmedor prints these rows above the GST
            // lines.
            _Pf.BGST = conn.Query<VoucherPrintFooter>("SELECT VoucherFooters.Name, VoucherFooters.Amount, VoucherFooters.Serial, 20 AS CatId FROM(VoucherFooters LEFT JOIN Sundries ON VoucherFooters.Sundry_Id = Sundries.Id) LEFT JOIN Vouchers ON VoucherFooters.Voucher_Id = Vouchers.Id WHERE(((Sundries.EffectSalePurchaseLedger) = 1) AND((Vouchers.Id) = @id));", new { id }).ToList();
            // Same as the previous query but for EffectSalePurchaseLedger = 0, tagged CatId 40;
            // Solmedor prints these rows below the GST lines. A footer whose sundry is missing
            // matches neither filter, because the left join leaves the flag null.
            _Pf.AGST = conn.Query<VoucherPrintFooter>("SELECT VoucherFooters.Name, VoucherFooters.Amount, VoucherFooters.Serial, 40 AS CatId FROM(VoucherFooters LEFT JOIN Sundries ON VoucherFooters.Sundry_Id = Sundries.Id) LEFT JOIN Vouchers ON VoucherFooters.Voucher_Id = Vouchers.Id WHERE(((Sundries.EffectSalePurchaseLedger) = 0) AND((Vouchers.Id) = @id));", new { id }).ToList();
            // Adjustments recorded against this voucher, each labelled with the series alias of
            // the voucher it belongs to.
            _Pf.VoucherAdjustment = conn.Query<VoucherPrintAdjustment>("SELECT Adjustments.Dated, VoucherSeries.Alias AS VoucherSeries, Adjustments.ReffNo, Adjustments.Amount, Adjustments.RecordNumber, Adjustments.Serial FROM(Adjustments LEFT JOIN Vouchers ON Adjustments.Voucher_Id = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id WHERE(((Adjustments.Voucher_Id) = @id));", new { id }).ToList();

            return _Pf;
        }
        /// <summary>
        /// Renders the voucher as a 150 × 600 (or longer) point receipt and returns the PDF bytes. CopyName is
        /// accepted but not drawn. The voucher row (objV) supplies the bill number, date and
        /// invoice amount. The line rows supply the header text and the items.
        /// </summary>
        public static byte[] Solmedor(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is shared by the direct voucher query and by GetVoucher; both run
            // before any drawing starts.
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The voucher row supplies the values that are not per line. If no voucher has
                // this id, objV is null and the first use of it further down throws.
                Voucher objV = conn.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();

                PrintFormat Frmt = GetVoucher(id, conn);
                // The hi-IN culture sets how amounts are shown: C prints the rupee sign and N
                // prints the number alone, with digits grouped in the Indian style, so 123456.5
                // with N reads 1,23,456.50.
                CultureInfo india = new CultureInfo("hi-IN");
                // PDF coordinates start at the bottom-left corner, so the layout begins near y =
                // 600 and moves down by lowering y. The x positions 5 and 140 are the left and
                // right margins of the 150-point width, and 70 is roughly the centre.
                // Each item takes 45 points, each footer 15 and the GST lines up to 30; the roll
                // grows past 600 when they would run off the bottom.
                float len = System.Math.Max(600, 600 + 45 * Frmt.voucher.Count + 15 * (Frmt.BGST.Count + Frmt.AGST.Count) + 30 - 360);
                // Zero margins on all sides, because every element is placed at absolute
                // coordinates on the direct content.
                Document doc = new Document(new iTextSharp.text.Rectangle(150, len), 0, 0, 0, 0);

                MemoryStream ms = new MemoryStream();
                // The writer must be attached to the document before Open, so the PDF starts
                // streaming into ms as the document opens.
                PdfWriter writer = PdfWriter.GetInstance(doc, ms);
                doc.Open();
                PdfContentByte cb = writer.DirectContent;
                // The layout below is written for a 600-point page, so it is shifted up to stay
                // top-aligned.
                cb.ConcatCtm(1, 0, 0, 1, 0, len - 600);

                // The series alias heads the receipt, followed by the business name, the branch
                // address and the branch GSTIN. All of these are read from the first line row.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 10, PdfContentByte.ALIGN_CENTER, (Frmt.voucher.FirstOrDefault().VoucherSeries ?? ""), 70f, 590f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, PdfContentByte.ALIGN_CENTER, (Frmt.voucher.FirstOrDefault().BusinessName ?? ""), 75, 575f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, PdfContentByte.ALIGN_CENTER, (Frmt.voucher.FirstOrDefault().BranchAdd1 ?? ""), 70, 565f, 0);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, PdfContentByte.ALIGN_CENTER, (Frmt.voucher.FirstOrDefault().BranchAdd2 ?? ""), 70, 555f, 0);
                // The branch GSTIN has no null guard, so a missing value prints as just the label.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, PdfContentByte.ALIGN_CENTER, "GSTIN :" + Frmt.voucher.FirstOrDefault().BranchGSTIN, 70, 545f, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5f, 530f, 140f, 530f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_LEFT, "Bill No.", 5, 520f, 0);
                // The bill number comes from the voucher row rather than the line rows.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, objV.FormatedNumber ?? "", 5, 510f, 0);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_RIGHT, "Date", 140, 520f, 0);
                // The date is printed as day, abbreviated month and four-digit year, right-aligned
                // against the 140 margin.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, Utility.ToDate(objV.VoucherDate).ToString("dd-MMM-yyyy"), 140, 510f, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5f, 507f, 140f, 507f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_CENTER, "Details of Receiver", 70f, 498f, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_CENTER, (Frmt.voucher.FirstOrDefault().BillTo ?? ""), 70f, 489f, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5f, 465f, 140f, 465f);

                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, PdfContentByte.ALIGN_CENTER, "Description of Goods", 70f, 455f, 0);

                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5f, 450f, 140f, 450f);
                // tpos is the running y position for the item block and everything after it. Each
                // item uses 45 points (15 + 10 + 20), so three items move it from 440 to 305.
                // A long item list or many footers take tpos below 0, onto the part the roll grew by.
                var tpos = 440;
                decimal sumtaxable = 0;
                foreach (VoucherPrint Det in Frmt.voucher)
                {
                    // The item name, with the HSN code in brackets when one is present, goes into
                    // a 20-point column box from tpos − 10 to tpos + 10 across the full width.
                    // This lets a long name wrap onto a second centred line instead of running off
                    // the edge.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Det.ItemName + (string.IsNullOrEmpty(Det.HSNCode) ? "" : "(" + Det.HSNCode + ")"), FontFactory.GetFont("Helvetica-Bold", 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black))), 5, tpos - 10, 140f, tpos + 10, 8, PdfContentByte.ALIGN_CENTER);
                    tpos -= 15;
                    // The line reads as quantity, the item's Variant, then @ and the rate, e.g.
                    // "2.00 kg@₹50.00".
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, PdfContentByte.ALIGN_CENTER, string.Format(india, "{0:N}", Det.Quantity) + " " + Det.Variant + "@" + string.Format(india, "{0:C}", Det.Rate), 70, tpos, 0);
                    tpos -= 10;
                    // The line total is computed here as quantity × rate, so it leaves out rebates
                    // and any stored Amount or TaxableAmount for the line.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", Det.Quantity * Det.Rate), 140, tpos, 0);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5f, tpos - 10f, 140f, tpos - 10f);
                    tpos -= 20;
                    // The taxable total is accumulated from the same quantity × rate products as
                    // the item lines. The stored TaxableAmount column is not used, so the printed
                    // total matches the item lines above it.
                    sumtaxable += (Det.Rate * Det.Quantity);
                }
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "Taxable Amt.", 5, tpos, 0);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", sumtaxable), 140, tpos, 0);
                tpos -= 10;
                // Sorting by Serial prints the footers in their entry order, not the query's row
                // order.
                foreach (VoucherPrintFooter Taxdet in Frmt.BGST.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, Taxdet.Name, 5, tpos, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", Taxdet.Amount), 140, tpos, 0);
                    tpos -= 15;
                }
                // Each GST heading appears only when that tax summed over all lines is positive.
                // An intra-state bill therefore usually shows CGST and SGST, and an inter-state
                // bill shows IGST, each taking 10 points.
                if (Frmt.voucher.Sum(o => o.CAmt) > 0)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "CGST", 5, tpos, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", Frmt.voucher.Sum(o => o.CAmt)), 140, tpos, 0);
                    tpos -= 10;
                }
                if (Frmt.voucher.Sum(o => o.SAmt) > 0)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "SGST", 5, tpos, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", Frmt.voucher.Sum(o => o.SAmt)), 140, tpos, 0);
                    tpos -= 10;
                }
                if (Frmt.voucher.Sum(o => o.IAmt) > 0)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "IGST", 5, tpos, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", Frmt.voucher.Sum(o => o.IAmt)), 140, tpos, 0);
                    tpos -= 10;
                }
                // The second footer group follows the GST lines, in Serial order, 15 points apart.
                foreach (VoucherPrintFooter Taxdet in Frmt.AGST.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, Taxdet.Name, 5, tpos, 0);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", Taxdet.Amount), 140, tpos, 0);
                    tpos -= 15;
                }
                // A rule closes the charges block right at the current tpos, before the invoice
                // total.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5, tpos, 140f, tpos);
                tpos -= 10;
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_LEFT, "Inv. Amount", 5, tpos, 0);
                // The invoice amount is the voucher's own stored Amount, not a sum of the values
                // printed above it.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, string.Format(india, "{0:C}", objV.Amount), 140, tpos, 0);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 5f, tpos - 5f, 140f, tpos - 5f);
                // The signature caption sits 50 points below the total. This space is the reason
                // the page-length formula keeps a margin below the last charge line.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, PdfContentByte.ALIGN_RIGHT, "Authorised Signatory", 140f, tpos - 50, 0);

            // With CloseStream false, doc.Close writes the end of the PDF into ms but leaves ms
            // open. The bytes must be read only after Close, or the PDF would be incomplete.
            writer.CloseStream = false;
            doc.Close();

                // ToArray copies the finished document. The stream itself is never disposed inside
                // this method.
                byte[] bytes = ms.ToArray();
                return bytes;
            }
        }
    }
}
