/*
 * Builds one A5 invoice PDF for a voucher id and returns its bytes. It reads the raw Vouchers row
 * and a GetVoucher result from the database that the request selects. It then draws every value at
 * fixed coordinates on the writer's direct content. The first page gets a header with the previous
 * balance, due date and addresses. Item rows move down the page, and when space runs out a new
 * page starts with the header drawn again. Only the last page gets the HSN tax summary, a
 * right-hand stack of charges, taxes and rebates, and a footer with totals and entry details; y
 * grows upward from the page's bottom-left corner.
 */
using System.Data;
using System.Data.SqlClient;
using System.IO;
using BusinessLogic.Models;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Linq;
using System.Net.Http;
using System.Globalization;

namespace BusinessLogic
{
    public static partial class PrintInvoice
    {
        /// <summary>
        /// Returns the finished PDF as a byte array built entirely in memory. id selects the
        /// voucher, and Request supplies the connection string through
        /// Utility.GetDbConnectionString.
        /// </summary>
        public static byte[] CPS(string id, HttpRequestMessage Request, string CopyName)
        {
            // The connection is disposed when the method returns. Dapper opens a closed connection
            // for each query and closes it again, so no explicit Open is needed.
            using (IDbConnection _dbConnection = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // voucher is the raw Vouchers row and supplies the ledger, NumId, round-off, net
                // amount and footer ids. dtVoucher holds the per-item rows plus the hsnSummary,
                // BGST and AGST lists. Header fields such as addresses are read from the first
                // item row through FirstOrDefault, so dtVoucher.voucher must hold at least one row
                // for the header to draw.
                var voucher = _dbConnection.Query<Voucher>("Select * from Vouchers where Id = @id", new { id }).FirstOrDefault();
                var dtVoucher = GetVoucher(id, _dbConnection);

                var cInfo = new CultureInfo("hi-IN");
                // PageSize.A5 is 420 by 595 points. Everything below is drawn at absolute
                // positions on DirectContent, so the 15-point margins do not shift any of it.
                Document document = new Document(PageSize.A5,15f, 15f, 15f, 15f);
                MemoryStream memoryStream = new MemoryStream();
                // GetInstance binds the writer to memoryStream before Open, and the document must
                // be open before anything can be drawn on DirectContent.
                PdfWriter writer = PdfWriter.GetInstance(document, memoryStream);
                document.Open();
                // BillTo and ShipTo are rebuilt from the voucher fields each time a header is
                // drawn, so later pages show the same joined addresses.
                string ShipTo = ""; string BillTo = "";
                // The same cb is used after document.NewPage, and from then on it draws on the new
                // page.
                PdfContentByte cb = writer.DirectContent;
                // CopyCountY stays 0 in this method, so each 581 - CopyCountY - n position is just
                // 581 - n. For example, the Cash/Credit label lands at y 545.
                var CopyCountY = 0;
                decimal PreBalance = 0;
                    OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, dtVoucher.voucher.FirstOrDefault().VoucherSeries ?? "", 385, 588);
                // The previous balance adds two sums for the ledger. The first covers opening
                // entries with no voucher. The second covers entries from vouchers with Status
                // above 0 and a NumId below this voucher's. When VoucherSeriesA is 1, both sums
                // count only AccountsBooks rows with A = 1. Example: an opening 500 plus earlier
                // posted entries of 1200 and -300 gives 1400.
                if (dtVoucher.voucher.FirstOrDefault().VoucherSeriesA == 1)
                {
                    // For rows whose VoucherId is null the left join finds no voucher, so only the
                    // ledger and A filters decide what is summed.
                    PreBalance = _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on  Vouchers.Id = AccountsBooks.VoucherId where AccountsBooks.Ledger_Id = @LedgerId and AccountsBooks.A = 1 and  AccountsBooks.VoucherId is null", new { LedgerId = voucher.Ledger_Id });
                    // Because the WHERE clause tests Vouchers.Status and NumId, which are null for
                    // unmatched rows, this left join keeps only entries that belong to a voucher.
                    PreBalance = PreBalance + _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on Vouchers.Id = AccountsBooks.VoucherId  where AccountsBooks.Ledger_Id = @LedgerId and AccountsBooks.A = 1 and (Vouchers.Status > 0 and  Vouchers.NumId < @NumId)", new { LedgerId = voucher.Ledger_Id, NumId = voucher.NumId });
                }
                else
                {
                    PreBalance = _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on  Vouchers.Id = AccountsBooks.VoucherId where AccountsBooks.Ledger_Id = @LedgerId and  AccountsBooks.VoucherId is null", new { LedgerId = voucher.Ledger_Id });
                    // Same pair of sums as above, without the A = 1 restriction.
                    PreBalance = PreBalance + _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on Vouchers.Id = AccountsBooks.VoucherId  where AccountsBooks.Ledger_Id = @LedgerId and (Vouchers.Status > 0  and Vouchers.NumId < @NumId)", new { LedgerId = voucher.Ledger_Id, NumId = voucher.NumId });
                }
                // A bill-to group hierarchy that contains MHO16 prints Cash, and any other value
                // prints Credit. The same test decides whether the previous balance is shown and
                // which address layout is used.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, dtVoucher.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16") ? "Cash" : "Credit", 195, 581 - CopyCountY - 36);
                if (!dtVoucher.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                {
                    // The previous balance prints only on Credit invoices, formatted by the
                    // IndianCurrency extension.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, PreBalance.IndianCurrency(), 195, 581 - CopyCountY - 53);
                }
                // If no new adjustment exists for this voucher, _DueDate stays empty and the
                // due-date slot prints blank.
                var _DueDate = "";

                // The count runs first, so DueDate is read only when at least one Adjustments row
                // with IsNew = 1 exists. DueDate is stored as an int and turned into a date by
                // Utility.ToDate.
                if (_dbConnection.ExecuteScalar<int>("Select count(*) from Adjustments where Voucher_Id = @id and IsNew = 1", new { id }) > 0)
                {
                    _DueDate = Utility.ToDate(_dbConnection.ExecuteScalar<int>("Select top 1 DueDate from Adjustments where Voucher_Id = @id and IsNew = 1", new { id })).ToString("dd-MMM-yyyy");
                }
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, _DueDate, 195, 581 - CopyCountY - 70);
                // The left header column at x 65 stacks, from y 541 down to 504, the literal No,
                // the formatted number, the voucher date, the branch state and the branch GST
                // code.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, "No", 65, 581 - CopyCountY - 40);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().FormatedNumber ?? "", 65, 581 - CopyCountY - 51);
                // VoucherDate is an int converted by Utility.ToDate and printed without a leading
                // zero on the day, for example 5-Mar-2024.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, Utility.ToDate(dtVoucher.voucher.FirstOrDefault().VoucherDate).ToString("d-MMM-yyyy"), 65, 581 - CopyCountY - 61);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BranchState, 65, 581 - CopyCountY - 69);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BranchGSTCode, 65, 581 - CopyCountY - 77);
                // Three address layouts follow. Credit invoices print bill-to and ship-to blocks
                // from the B and S fields. Cash invoices with a cash customer name keep bill-to
                // and replace ship-to with the cash customer's name, address and mobile. Cash
                // invoices without that name use the same B and S layout as credit.
                if (!dtVoucher.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                {
                    // Each address joins Address1, Address2 and City with single spaces and is
                    // printed upper-cased.
                    BillTo = dtVoucher.voucher.FirstOrDefault().BAddress1 + " " + dtVoucher.voucher.FirstOrDefault().BAddress2 + " " + dtVoucher.voucher.FirstOrDefault().BCity;
                    ShipTo = dtVoucher.voucher.FirstOrDefault().SAddress1 + " " + dtVoucher.voucher.FirstOrDefault().SAddress2 + " " + dtVoucher.voucher.FirstOrDefault().SCity;
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BillTo ?? "", 60, 581 - CopyCountY - 106);
                    // The bill-to address is drawn as column text in a box spanning x 60 to 205
                    // and y 461 to 475. Long addresses wrap there instead of running into the
                    // ship-to column at x 250.
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 60, 475, 205, 581 - CopyCountY - 120, 7, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BMobile ?? "", 60, 581 - CopyCountY - 123);
                    // The bill-to code is drawn with alignment value 2 and ends at x 205, on the
                    // same line as the mobile number.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, dtVoucher.voucher.FirstOrDefault().BCode ?? "", 205, 581 - CopyCountY - 123);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTIN ?? "", 60, 581 - CopyCountY - 133);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BState ?? "", 60, 581 - CopyCountY - 145);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTCode ?? "", 175, 581 - CopyCountY - 145);
                    // The ship-to block mirrors bill-to, shifted to x 250, with its GST code at x
                    // 370.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().ShipTo ?? "", 250, 581 - CopyCountY - 106);
                    OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 250, 475, 405, 581 - CopyCountY - 120, 7, 4);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SMobile ?? "", 250, 581 - CopyCountY - 123);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTIN ?? "", 250, 581 - CopyCountY - 133);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SState ?? "", 250, 581 - CopyCountY - 145);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTCode ?? "", 370, 581 - CopyCountY - 145);
                }
                else
                {
                    // Only the cash customer name decides this layout. Whitespace-only names count
                    // as missing and fall to the regular B and S layout.
                    if (!string.IsNullOrWhiteSpace(dtVoucher.voucher.FirstOrDefault().CashCustomerName))
                    {
                        BillTo = dtVoucher.voucher.FirstOrDefault().BAddress1 + " " + dtVoucher.voucher.FirstOrDefault().BAddress2 + " " + dtVoucher.voucher.FirstOrDefault().BCity;
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BillTo ?? "", 60, 581 - CopyCountY - 106);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 60, 475, 205, 581 - CopyCountY - 120, 7, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BMobile ?? "", 60, 581 - CopyCountY - 123);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, dtVoucher.voucher.FirstOrDefault().BCode ?? "", 205, 581 - CopyCountY - 123);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTIN ?? "", 60, 581 - CopyCountY - 133);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BState ?? "", 60, 581 - CopyCountY - 145);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTCode ?? "", 175, 581 - CopyCountY - 145);
                        // The ship-to address on a cash invoice comes from CashAddress1,
                        // CashAddress2 and CashCity instead of the S fields.
                        ShipTo = dtVoucher.voucher.FirstOrDefault().CashAddress1 + " " + dtVoucher.voucher.FirstOrDefault().CashAddress2 + " " + dtVoucher.voucher.FirstOrDefault().CashCity;
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashCustomerName ?? "", 250, 581 - CopyCountY - 106);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 250, 475, 405, 581 - CopyCountY - 120, 7, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashMobile ?? "", 250, 581 - CopyCountY - 123);
                        // The cash customer's GSTIN, state and state GST code print only when
                        // CashPartyId is set. Otherwise those three slots stay blank.
                        if (dtVoucher.voucher.FirstOrDefault().CashPartyId != null)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashCustGSTIN ?? "", 250, 581 - CopyCountY - 133);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashPartyState ?? "", 250, 581 - CopyCountY - 145);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 370, 581 - CopyCountY - 145);
                        }
                    }
                    else
                    {
                        BillTo = dtVoucher.voucher.FirstOrDefault().BAddress1 + " " + dtVoucher.voucher.FirstOrDefault().BAddress2 + " " + dtVoucher.voucher.FirstOrDefault().BCity;
                        ShipTo = dtVoucher.voucher.FirstOrDefault().SAddress1 + " " + dtVoucher.voucher.FirstOrDefault().SAddress2 + " " + dtVoucher.voucher.FirstOrDefault().SCity;
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BillTo ?? "", 60, 581 - CopyCountY - 106);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 60, 475, 205, 581 - CopyCountY - 120, 7, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BMobile ?? "", 60, 581 - CopyCountY - 123);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, dtVoucher.voucher.FirstOrDefault().BCode ?? "", 205, 581 - CopyCountY - 123);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTIN ?? "", 60, 581 - CopyCountY - 133);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BState ?? "", 60, 581 - CopyCountY - 145);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTCode ?? "", 175, 581 - CopyCountY - 145);

                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().ShipTo ?? "", 250, 581 - CopyCountY - 106);
                        OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 250, 475, 405, 581 - CopyCountY - 120, 7, 4);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SMobile ?? "", 250, 581 - CopyCountY - 123);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTIN ?? "", 250, 581 - CopyCountY - 133);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SState ?? "", 250, 581 - CopyCountY - 145);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTCode ?? "", 370, 581 - CopyCountY - 145);
                    }
                }
                // Item rows start at y 395 and move down. i is the printed serial number, counting
                // 1, 2, 3 in Serial order. TotaMRP collects the saving shown in the footer.
                int Y = 395;
                int i = 1;
                decimal TotaMRP = 0;

                // Rows are sorted by Serial, so numbering and page breaks follow that order rather
                // than the order GetVoucher returned.
                foreach (var item in dtVoucher.voucher.OrderBy(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, Convert.ToString(i), 15, Y);
                    var sOffer ="";
                    // The offer column shows Rebate1 to two places only when it is positive. Zero
                    // or negative values leave it blank.
                    if (item.Rebate1 > 0)
                    {
                        sOffer = item.Rebate1.Round(2).ToString();
                    }
                    else
                    {
                        sOffer = "";
                    }
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, sOffer, 210, Y);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 1, item.HSNCode ?? "", 230, Y);
                    // Quantity is printed to three decimal places, while rates and amounts use
                    // two.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, item.Quantity.Round(3).ToString(), 278, Y);
                    // The GST rate prints only for items with a tax category, rounded to a whole
                    // number.
                    if (item.TaxCategoryId != null)
                    {
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, item.MetaTaxCategoryGST.Round(0).ToString(), 295, Y);
                    }
                    // The printed rate is Rate minus Rebate3, each rounded to two places first.
                    // Example: Rate 10.456 and Rebate3 0.50 print 9.96.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, (item.Rate.Round(2) - item.Rebate3.Round(2)).ToString(), 330, Y);
                    // MRP is printed with plain ToString, not IndianCurrency, so it carries no
                    // digit grouping from that extension.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, item.MRP.Round(2).ToString(), 365, Y);
                    // The line amount is the same net rate times Quantity, rounded to two places.
                    // Example: 9.96 × 3 = 29.88.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, ((item.Rate.Round(2) - item.Rebate3.Round(2)) * item.Quantity).Round(2).IndianCurrency(), 405 , Y);
                    // Builds ItemName, then a space and Remark when Remark is not null, then the
                    // Variant in brackets. Example: Soap with no Remark and Variant 100g gives
                    // "Soap (100g)", which is 11 characters.
                    string itemHindiNameWithVariant = item.ItemName + (item.Remark != null ? " " + item.Remark : "") + " (" + item.Variant + ")";
                    // When Remark2 has text, it is printed in place of the name built above.
                    if (!string.IsNullOrEmpty(item.Remark2))
                    {
                        // Text shorter than 46 characters goes on one line at x 30 and uses 10
                        // points. Longer text wraps in a box from x 30 to 190, spanning Y - 15 to
                        // Y + 7, and uses 20 points.
                        if (item.Remark2.Length < 46)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, item.Remark2, 30, Y);
                            Y -= 10;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(item.Remark2, FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 30, Y - 15, 190, Y + 7, 7, 4);
                            Y -= 20;
                        }
                    }
                    else
                    {
                        // Same 46-character choice as for Remark2, applied to the built item name.
                        if (itemHindiNameWithVariant.Length < 46)
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, itemHindiNameWithVariant, 30, Y);
                            Y -= 10;
                        }
                        else
                        {
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(itemHindiNameWithVariant, FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 30, Y - 15, 190, Y + 7, 7, 4);
                            Y -= 20;
                        }
                    }
                    // The saving per item is (MRP − (Rate − Rebate3)) × Quantity, unrounded, and
                    // it counts only when MRP is positive. Example: MRP 12, Rate 10, Rebate3 0.5
                    // and Quantity 2 give 24 − 19 = 5. A net rate above MRP makes the term
                    // negative and lowers the total.
                    if (item.MRP > 0)
                    {
                        TotaMRP += (item.MRP * item.Quantity) - ((item.Rate - item.Rebate3) * item.Quantity);
                    }

                    i++;
                    // The break is tested after a row is drawn, so every row starts at Y 215 or
                    // higher. From 395, eighteen one-line rows end at exactly 215 and stay on the
                    // page. The nineteenth brings Y to 205 and starts a new page. With two-line
                    // rows, the tenth row reaches 195 and starts a new page.
                    if (Y < 215)
                    {
                        // After NewPage, Y goes back to 395 and the whole header block is drawn
                        // again with the same values before the next item row.
                        document.NewPage();
                        Y = 395;
                        OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, dtVoucher.voucher.FirstOrDefault().VoucherSeries ?? "", 385, 588 - CopyCountY);

                        // The previous-balance queries run again for every new page. Their inputs
                        // do not change, so each page shows the same balance.
                        if (dtVoucher.voucher.FirstOrDefault().VoucherSeriesA == 1)
                        {
                            PreBalance = _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on  Vouchers.Id = AccountsBooks.VoucherId where AccountsBooks.Ledger_Id = @LedgerId and AccountsBooks.A = 1 and  AccountsBooks.VoucherId is null", new { LedgerId = voucher.Ledger_Id });
                            PreBalance = PreBalance + _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on Vouchers.Id = AccountsBooks.VoucherId  where AccountsBooks.Ledger_Id = @LedgerId and AccountsBooks.A = 1 and (Vouchers.Status > 0 and  Vouchers.NumId < @NumId)", new { LedgerId = voucher.Ledger_Id, NumId = voucher.NumId });
                        }
                        else
                        {
                            PreBalance = _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on  Vouchers.Id = AccountsBooks.VoucherId where AccountsBooks.Ledger_Id = @LedgerId and  AccountsBooks.VoucherId is null", new { LedgerId = voucher.Ledger_Id });
                            PreBalance = PreBalance + _dbConnection.ExecuteScalar<decimal>("Select Sum(AccountsBooks.Amount) as Amt from AccountsBooks left join Vouchers on Vouchers.Id = AccountsBooks.VoucherId  where AccountsBooks.Ledger_Id = @LedgerId and (Vouchers.Status > 0  and Vouchers.NumId < @NumId)", new { LedgerId = voucher.Ledger_Id, NumId = voucher.NumId });
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, dtVoucher.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16") ? "Cash" : "Credit", 195, 581 - CopyCountY - 36);
                        if (!dtVoucher.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                        {
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, PreBalance.IndianCurrency(), 195, 581 - CopyCountY - 53);
                        }

                        // If this lookup finds nothing, _DueDate keeps the value set for the first
                        // page.
                        if (_dbConnection.ExecuteScalar<int>("Select count(*) from Adjustments where Voucher_Id = @id and IsNew = 1", new { id }) > 0)
                        {
                            _DueDate = Utility.ToDate(_dbConnection.ExecuteScalar<int>("Select top 1 DueDate from Adjustments where Voucher_Id = @id and IsNew = 1", new { id })).ToString("dd-MMM-yyyy");
                        }
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, _DueDate, 195, 581 - CopyCountY - 70);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, "No", 65, 581 - CopyCountY - 40);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().FormatedNumber ?? "", 65, 581 - CopyCountY - 51);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, Utility.ToDate(dtVoucher.voucher.FirstOrDefault().VoucherDate).ToString("d-MMM-yyyy"), 65, 581 - CopyCountY - 61);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BranchState, 65, 581 - CopyCountY - 69);
                        OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BranchGSTCode, 65, 581 - CopyCountY - 77);
                        // Same three-way address choice as on the first page, drawn at the same
                        // positions.
                        if (!dtVoucher.voucher.FirstOrDefault().BillToGroupHierarchyId.Contains("MHO16"))
                        {
                            BillTo = dtVoucher.voucher.FirstOrDefault().BAddress1 + " " + dtVoucher.voucher.FirstOrDefault().BAddress2 + " " + dtVoucher.voucher.FirstOrDefault().BCity;
                            ShipTo = dtVoucher.voucher.FirstOrDefault().SAddress1 + " " + dtVoucher.voucher.FirstOrDefault().SAddress2 + " " + dtVoucher.voucher.FirstOrDefault().SCity;
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BillTo ?? "", 60, 581 - CopyCountY - 106);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 60, 475, 205, 581 - CopyCountY - 120, 7, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BMobile ?? "", 60, 581 - CopyCountY - 123);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, dtVoucher.voucher.FirstOrDefault().BCode ?? "", 205, 581 - CopyCountY - 123);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTIN ?? "", 60, 581 - CopyCountY - 133);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BState ?? "", 60, 581 - CopyCountY - 145);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTCode ?? "", 175, 581 - CopyCountY - 145);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().ShipTo ?? "", 250, 581 - CopyCountY - 106);
                            OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 250, 475, 405, 581 - CopyCountY - 120, 7, 4);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SMobile ?? "", 250, 581 - CopyCountY - 123);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTIN ?? "", 250, 581 - CopyCountY - 133);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SState ?? "", 250, 581 - CopyCountY - 145);
                            OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTCode ?? "", 370, 581 - CopyCountY - 145);
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(dtVoucher.voucher.FirstOrDefault().CashCustomerName))
                            {
                                BillTo = dtVoucher.voucher.FirstOrDefault().BAddress1 + " " + dtVoucher.voucher.FirstOrDefault().BAddress2 + " " + dtVoucher.voucher.FirstOrDefault().BCity;
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BillTo ?? "", 60, 581 - CopyCountY - 106);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 60, 475, 205, 581 - CopyCountY - 120, 7, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BMobile ?? "", 60, 581 - CopyCountY - 123);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, dtVoucher.voucher.FirstOrDefault().BCode ?? "", 205, 581 - CopyCountY - 123);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTIN ?? "", 60, 581 - CopyCountY - 133);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BState ?? "", 60, 581 - CopyCountY - 145);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTCode ?? "", 175, 581 - CopyCountY - 145);
                                ShipTo = dtVoucher.voucher.FirstOrDefault().CashAddress1 + " " + dtVoucher.voucher.FirstOrDefault().CashAddress2 + " " + dtVoucher.voucher.FirstOrDefault().CashCity;
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashCustomerName ?? "", 250, 581 - CopyCountY - 106);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 250, 475, 405, 581 - CopyCountY - 120, 7, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashMobile ?? "", 250, 581 - CopyCountY - 123);
                                if (dtVoucher.voucher.FirstOrDefault().CashPartyId != null)
                                {
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashCustGSTIN ?? "", 250, 581 - CopyCountY - 133);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashPartyState ?? "", 250, 581 - CopyCountY - 145);
                                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().CashPartyStateGSTCode ?? "", 370, 581 - CopyCountY - 145);
                                }
                            }
                            else
                            {
                                BillTo = dtVoucher.voucher.FirstOrDefault().BAddress1 + " " + dtVoucher.voucher.FirstOrDefault().BAddress2 + " " + dtVoucher.voucher.FirstOrDefault().BCity;
                                ShipTo = dtVoucher.voucher.FirstOrDefault().SAddress1 + " " + dtVoucher.voucher.FirstOrDefault().SAddress2 + " " + dtVoucher.voucher.FirstOrDefault().SCity;
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BillTo ?? "", 60, 581 - CopyCountY - 106);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(BillTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 60, 475, 205, 581 - CopyCountY - 120, 7, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BMobile ?? "", 60, 581 - CopyCountY - 123);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 2, dtVoucher.voucher.FirstOrDefault().BCode ?? "", 205, 581 - CopyCountY - 123);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTIN ?? "", 60, 581 - CopyCountY - 133);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BState ?? "", 60, 581 - CopyCountY - 145);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().BGSTCode ?? "", 175, 581 - CopyCountY - 145);

                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().ShipTo ?? "", 250, 581 - CopyCountY - 106);
                                OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(ShipTo.ToUpper(), FontFactory.GetFont(FontFactory.HELVETICA, 6, Font.NORMAL, BaseColor.Black))), 250, 475, 405, 581 - CopyCountY - 120, 7, 4);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SMobile ?? "", 250, 581 - CopyCountY - 123);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTIN ?? "", 250, 581 - CopyCountY - 133);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SState ?? "", 250, 581 - CopyCountY - 145);
                                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SGSTCode ?? "", 370, 581 - CopyCountY - 145);
                            }
                        }
                    }
                }
                // The HSN summary is drawn once, after all items, so it appears only on the last
                // page. Its rows grow upward from y 96 in steps of 8. Example: three HSN rows
                // print at 96, 104 and 112, and printCopyY ends at 120.
                var printCopyY = 96;
                foreach (var item in dtVoucher.hsnSummary)
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, item.HSNCode, 25, printCopyY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, item.GSTPer.Round(0).ToString(), 60, printCopyY);
                    // Taxable, CGST, SGST and amount are rounded to two places and end at x 95,
                    // 125, 155 and 185.
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, item.TaxableAmount.Round(2).IndianCurrency(), 95, printCopyY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, item.CGST.Round(2).IndianCurrency(), 125, printCopyY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, item.SGST.Round(2).IndianCurrency(), 155, printCopyY);
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, item.Amount.Round(2).IndianCurrency(), 185, printCopyY);
                    printCopyY += 8;
                }
                // Headings sit just above the last data row. In the three-row example, HSN prints
                // at 130, Code at 123 and the other headings at 126.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 1, "HSN", 36, printCopyY + 10);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 1, "Code", 36, printCopyY + 3);
                // GST% is drawn at a smaller 5-point size with an extra trailing argument of 90,
                // to fit the narrow column between the lines at x 51 and 62.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 5, 2, "GST%", 58, printCopyY + 15, 90);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "Taxable", 94, printCopyY + 6);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "CGST", 125, printCopyY + 6);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "SGST", 155, printCopyY + 6);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 2, "Amount", 185, printCopyY + 6);
                // The horizontal rule at printCopyY divides headings from data. The vertical
                // dividers run from y 95 to printCopyY + 15, so they lengthen as HSN rows are
                // added.
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 25, printCopyY, 187, printCopyY);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 51, 95, 51, printCopyY + 15);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 62, 95, 62, printCopyY + 15);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 97, 95, 97, printCopyY + 15);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 127, 95, 127, printCopyY + 15);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 157, 95, 157, printCopyY + 15);
                OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 187, 95, 187, printCopyY + 15);
                Decimal RSROATotal = 0;
                // The right-hand stack grows upward from y 118 in 9-point steps. It holds the BGST
                // rows, then three tax slots, then the AGST rows, with the rebate rows and totals
                // on top.
                var printCopyBGST = 118;
                // Sorting by Serial in descending order while y increases puts the lowest Serial
                // at the top of the group. Example: Serials 1 and 2 print Serial 2 at y 118 and
                // Serial 1 at y 127.
                foreach (var item in dtVoucher.BGST.OrderByDescending(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, item.Name, 285, printCopyBGST);
                    // Charge amounts are formatted with ToString("0.00") rather than
                    // IndianCurrency.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.Amount).ToString("0.00"), 405, printCopyBGST);
                    printCopyBGST += 9;
                }

                // Taxable Amount occupies the third tax slot. Example: two BGST rows leave
                // printCopyBGST at 136, so SGST prints at 136, CGST or IGST at 145, and Taxable
                // Amount at 154.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Taxable Amount", 285, printCopyBGST + 18);
                 // Totals here are rounded with MidpointRounding.AwayFromZero, so 2.345 becomes
                 // 2.35.
                 OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o=>o.TaxableAmount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST + 18);
                // If the bill-to party's GST code differs from the branch's, a single IGST row is
                // printed at +9 and the +0 slot stays empty. Otherwise CGST prints at +9 and SGST
                // at +0.
                if (dtVoucher.voucher.FirstOrDefault().BGSTCode != dtVoucher.voucher.FirstOrDefault().BranchGSTCode)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "IGST", 285, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.IAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST + 9);
                }
                else
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "CGST", 285, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.CAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "SGST", 285, printCopyBGST);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.SAmt), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST);

                }
                // Moving up 27 points skips the three tax slots at +0, +9 and +18. In the example
                // above, the AGST rows start at 163.
                printCopyBGST += 27;
                foreach (var item in dtVoucher.AGST.OrderByDescending(o => o.Serial))
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, item.Name, 285, printCopyBGST);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, (item.Amount).ToString("0.00"), 405, printCopyBGST);
                    printCopyBGST += 9;
                }
                // This layout with all three rebate rows applies when both the Rebate1 and Rebate2
                // totals are non-zero. Any other mix falls to the first single-rebate branch that
                // matches, in the order Rebate1, Rebate2, Rebate3.
                if (dtVoucher.voucher.Sum(o => o.Rebate1Amount) != 0 && dtVoucher.voucher.Sum(o => o.Rebate2Amount) != 0)
                {
                    // In this layout, Discount, Q.D. and Rebate take +0, +9 and +18. A rule at +27
                    // closes them, and the total quantity and gross line total print above it at
                    // +30.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => o.Quantity).Round(1).ToString(), 270, printCopyBGST + 30);
                    // The gross total adds each item's (rounded Rate − rounded Rebate3) × Quantity
                    // and rounds only the sum. It can therefore differ by 0.01 from adding the
                    // printed line amounts.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2).IndianCurrency(), 405, printCopyBGST + 30);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285, printCopyBGST + 27, 405, printCopyBGST + 27);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Rebate", 285, printCopyBGST + 18);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST + 18);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Q.D.", 285, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.Rebate2Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Discount", 285, printCopyBGST);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.Rebate3Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST);
                    // Adds the BGST and AGST totals, the round-off and the gross line total, plus
                    // each rebate amount multiplied by its Nature field.
                    RSROATotal = ((dtVoucher.BGST.Sum(o => o.Amount) + dtVoucher.AGST.Sum(o => o.Amount)).Round(2) + voucher.RoundOff.Round(2) + dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2) + dtVoucher.voucher.Sum(o => (o.Rebate1Amount * o.Rebate1Nature)) + dtVoucher.voucher.Sum(o => o.Rebate2Amount * o.Rebate2Nature));

                }
                else if (dtVoucher.voucher.Sum(o => o.Rebate1Amount) != 0)
                {
                    // In a one-rebate layout the rebate row is at +0, the rule at +9 and the
                    // quantity and gross totals at +11.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => o.Quantity).Round(1).ToString(), 270, printCopyBGST + 11);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2).IndianCurrency(), 405, printCopyBGST + 11);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285, printCopyBGST + 9, 405, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Rebate", 285, printCopyBGST);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.Rebate1Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST);
                    // Same sum as the three-row case, with only the Rebate1 term.
                    RSROATotal = ((dtVoucher.BGST.Sum(o => o.Amount) + dtVoucher.AGST.Sum(o => o.Amount)).Round(2) + voucher.RoundOff.Round(2) + dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2) + dtVoucher.voucher.Sum(o => (o.Rebate1Amount * o.Rebate1Nature)));
                }
                else if (dtVoucher.voucher.Sum(o => o.Rebate2Amount) != 0)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => o.Quantity).Round(1).ToString(), 270, printCopyBGST + 11);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2).IndianCurrency(), 405, printCopyBGST + 11);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285, printCopyBGST + 9, 405, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Q.D.", 285, printCopyBGST);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.Rebate2Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST);
                    RSROATotal = ((dtVoucher.BGST.Sum(o => o.Amount) + dtVoucher.AGST.Sum(o => o.Amount)).Round(2) + voucher.RoundOff.Round(2) + dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2) + dtVoucher.voucher.Sum(o => o.Rebate2Amount * o.Rebate2Nature));
                }
                else if (dtVoucher.voucher.Sum(o => o.Rebate3Amount) != 0)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => o.Quantity).Round(1).ToString(), 270, printCopyBGST + 11);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2).IndianCurrency(), 405, printCopyBGST + 11);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285, printCopyBGST + 9, 405, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Discount", 285, printCopyBGST);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, Math.Round(dtVoucher.voucher.Sum(o => o.Rebate3Amount), 2, MidpointRounding.AwayFromZero).IndianCurrency(), 405, printCopyBGST);
                    RSROATotal = ((dtVoucher.BGST.Sum(o => o.Amount) + dtVoucher.AGST.Sum(o => o.Amount)).Round(2) + voucher.RoundOff.Round(2) + dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2) + dtVoucher.voucher.Sum(o => o.Rebate2Amount * o.Rebate2Nature));
                }
                else
                {
                    // With no rebates, the rule is drawn at +0 and the quantity and gross totals
                    // sit at +9.
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => o.Quantity).Round(1).ToString(), 270, printCopyBGST + 9);
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 7, 2, dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2).IndianCurrency(), 405, printCopyBGST + 9);
                    OblazoPdf.DrawLine(cb, "0,0,0", 0.5f, 285, printCopyBGST, 405, printCopyBGST);
                    // With no rebates, the total is only charges, taxes from BGST and AGST,
                    // round-off and the gross line total.
                    RSROATotal = ((dtVoucher.BGST.Sum(o => o.Amount) + dtVoucher.AGST.Sum(o => o.Amount)).Round(2) + voucher.RoundOff.Round(2) + dtVoucher.voucher.Sum(o => ((o.Rate.Round(2) - o.Rebate3.Round(2)) * o.Quantity)).Round(2));
                }
                // The footer uses fixed positions. Round Off at y 109 and Net Total at y 100 sit
                // just below the stack's start at 118. The amount in words and the saving share y
                // 72.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 0, "Round Off", 285, 581 - CopyCountY - 472);
                // Round-off and net total are taken from the Vouchers row rather than recalculated
                // from the figures drawn above.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 8, 2, voucher.RoundOff.Round(2).ToString(), 405, 581 - CopyCountY - 472);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 0, "Net Total", 285, 581 - CopyCountY - 481);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 8, 2, voucher.Amount.IndianCurrency(), 405, 581 - CopyCountY - 481);
                // ConvertAmount turns the net amount into the words line, which starts at x 86.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 6, 0, ConvertAmount(voucher.Amount), 86, 581 - CopyCountY - 509);
                // The saving is the TotaMRP total built during the item loop, formatted by
                // IndianCurrency.
                OblazoPdf.DrawText(cb, "bold", "", "0,0,0", 8, 2, "Saving : " + TotaMRP.IndianCurrency(), 410, 581 - CopyCountY - 509);

                // Transporter, vehicle number, narration, entered-by and salesman print down the
                // left at x 65, from y 56 to 15. The transporter and salesman names print only
                // when their ids are set on the Vouchers row.
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, voucher.TransporterId != null ? dtVoucher.voucher.FirstOrDefault().TransporterName : "", 65, 581 - CopyCountY - 525);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, voucher.TransportVehicleNumber ?? "", 65, 581 - CopyCountY - 535);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, voucher.Narration ?? "", 65, 581 - CopyCountY - 546);
                OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().EnteredBy, 65, 581 - CopyCountY - 556);
                if (voucher.SalesManId != null)
                {
                    OblazoPdf.DrawText(cb, "", "", "0,0,0", 6, 0, dtVoucher.voucher.FirstOrDefault().SalesManName ?? "", 65, 581 - CopyCountY - 566);
                }
                // Entry date and time are stored as ints, and a value of 0 or less prints blank
                // instead of being converted. Both share the bottom line at y 5.
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, voucher.EntryDate > 0 ? Utility.ToDate(voucher.EntryDate).ToString("dd-MMM-yyyy") : "", 40, 581 - CopyCountY - 576);
                OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 1, voucher.EntryTime > 0 ? Utility.ToTime(voucher.EntryTime).ToString("HH:mm:ss") : "", 140, 581 - CopyCountY - 576);
                // The agent label is added only when VAgent is non-empty, at x 165 on that bottom
                // line.
                if (!string.IsNullOrEmpty(dtVoucher.voucher.FirstOrDefault().VAgent))
                {
                    OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 7, 0, "Agent : " + dtVoucher.voucher.FirstOrDefault().VAgent, 165, 581 - CopyCountY - 576);
                }
                // Setting CloseStream to false keeps memoryStream open when document.Close
                // finishes writing the PDF. Close must run before ToArray so the copied bytes
                // include the completed file.
                writer.CloseStream = false;
                document.Close();
                byte[] bytes = memoryStream.ToArray();
                return bytes;
            }
        }
    }
}
