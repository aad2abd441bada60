/*
 * Builds a landscape A4 delivery order PDF for one voucher and returns it as a byte array. It
 * reads the voucher row and a print-format row set over one connection. A fixed frame and header
 * are drawn through the OblazoPdf helpers at absolute positions. The rows are then grouped by
 * their bill-to and ship-to ledger pair, and each pair gets a block with item lines, charge lines
 * and a remark. A y cursor moves down the page and a new page is started when a block will not
 * fit. Running quantity and amount totals feed the footer, which also adds a flowed HTML
 * paragraph.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Dapper;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using System.Web.UI;


namespace BusinessLogic
{
	public static partial class PrintInvoice
	{
		/// <summary>
		/// Request is used only to pick the connection string. The PDF is built in memory, and the
		/// bytes are taken after the document is closed.
		/// </summary>
		public static byte[] DoPdf10(string id, System.Net.Http.HttpRequestMessage Request, string CopyName)
		{
			// The connection stays open for both queries and is disposed only after the bytes have
			// been copied out.
			using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// This row supplies the reference number, date, vehicle number and the Other3,
				// Other4 and Other6 texts. Branch, party and item data come from the print-format
				// rows instead.
				var voucher = db.Query<Models.Voucher>("Select * from Vouchers where Id = @Id", new { Id = id }).FirstOrDefault();
				Models.PrintFormat printformat = GetVoucher(id, db);
				// All "{0:C}" amounts are formatted with this culture, giving the rupee sign and
				// Indian digit grouping. For example, 190000 prints as ₹1,90,000.00.
				CultureInfo India = new CultureInfo("hi-IN");
				// Rotated A4 is 842 by 595 points. The frame drawn from x 30 to 820 and y 60 to
				// 570 fits inside it.
				Document doc = new Document(PageSize.A4.Rotate());
				doc.SetPageSize(PageSize.A4.Rotate());
				MemoryStream memoryStream = new MemoryStream();
				PdfWriter writer = PdfWriter.GetInstance(doc, memoryStream);
				doc.Open();
				// Direct content is drawn at absolute coordinates with the origin at the bottom
				// left, separate from the document's flowed text.
				PdfContentByte cb = writer.DirectContent;
				// The page frame, header and footer, drawn on the first page here and again on each new page.
				void DrawPageHeader()
				{
					// These four lines form the outer border of the page.
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 820, 570);
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 570, 30, 60); 
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 60, 820, 60); 
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 820, 570, 820, 60); 
					// These x positions (90, 270, 460, 515, 615 and 675) are the column dividers
					// of the header band. Each block and the footer repeat them, so moving a
					// column means changing all three sets.
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, 440, 90, 405); 
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 270, 440, 270, 405); 
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, 440, 460, 405);
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, 440, 515, 405);
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 615, 440, 615, 405);
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 675, 440, 675, 405);

					// The band between 440 and 405 holds the column titles. The line at 80 tops
					// the totals strip, whose text sits at y 70 above the border at 60.
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 440, 820, 440);
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 405, 820, 405);
					OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, 80, 820, 80);

					OblazoPdf.DrawLine(cb, "165,42,42", 2, 380, 548, 480, 548);

					// Branch and business details are read from the first print-format row only.
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 8, 3, "Office : " + printformat.voucher.FirstOrDefault().BranchNum, 35, 555, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 8, 3, "Mob. :  " + printformat.voucher.FirstOrDefault().BranchOther1, 35, 545, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 14, 1, "Delivery Order", 430, 550, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 13, 0, "GSTIN : " + printformat.voucher.FirstOrDefault().BranchGSTIN, 190, 543, 0f);

					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 22, 3, printformat.voucher.FirstOrDefault().BusinessName.ToUpper(), 35, 513, 0f);

					OblazoPdf.DrawText(cb, "", "", "165,42,42", 13, 3, "To,", 495, 520, 0f);
					OblazoPdf.DrawText(cb, "", "", "0,0,0", 13, 3, printformat.voucher.FirstOrDefault().BillTo ?? "", 515, 505, 0f);
					OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "SUGAR AGENT", 35, 498, 0f);
					// A null address part is left out. The comma is added only when the second
					// part is present, and the pincode always follows " - ".
					OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, (printformat.voucher.FirstOrDefault().BranchAdd1 != null ? printformat.voucher.FirstOrDefault().BranchAdd1.ToUpper() : "") + (printformat.voucher.FirstOrDefault().BranchAdd2 != null ? "," + printformat.voucher.FirstOrDefault().BranchAdd2.ToUpper() : "") + " - " + printformat.voucher.FirstOrDefault().BranchPincode, 35, 486, 0f);

					OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "No.", 35, 468, 0f);
					OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "Dated : ", 130, 468, 0f);

					OblazoPdf.DrawText(cb, "", "", "165,42,42", 10, 0, "Dear Sir, ", 35, 456, 0f);

					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 10, 0, "Truck No.", 570, 456, 0f);

					// The date is printed as day, abbreviated month and four-digit year.
					OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, voucher.ReferenceNumber.ToString(), 60, 468, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, voucher.VoucherDate.ToDate().ToString("dd-MMM-yyyy"), 170, 468, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, voucher.TransportVehicleNumber ?? "", 630, 456, 0f);

					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 12, 2, "For " + printformat.voucher.FirstOrDefault().BusinessName, 820, 45, 0f);

					#region Header 
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Advice", 56, 425, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "No", 56, 410, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 3, "Bill To Party", 100, 420, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 3, "Ship To Party", 280, 420, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Weight", 485, 425, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "(Qtl)", 485, 410, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Grade", 565, 420, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Rate", 645, 425, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Per Qtls", 645, 410, 0f);
					OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 1, "Amount", 780, 420, 0f);
					#endregion
				}
				// The first page gets its frame here; later pages get theirs inside the loop when
				// a new page is started.
				DrawPageHeader();

				#region Details
				// The y cursor moves down the page. Each item uses 10 points, and each block adds
				// 76 more for the charge lines, the remark strip and a gap. It starts again at 395
				// on each new page.
				int top = 395;
				// bags sums the raw Quantity of every item line across all blocks. amount sums
				// every block's printed total.
				decimal bags = 0;
				decimal amount = 0;
				// Name is reused as a scratch string for each party's address line.
				var Name = "";
				var previousLedgerId = "";
				var previousLedgerId2 = "";
				// HashSet.Add returns false for a pair already present. This stops a second block
				// for a pair whose rows do not sort next to each other.
				var DoneLedgers = new HashSet<Tuple<string, string>>();

				// Rows are sorted by bill-to alias, and a block is drawn only when the (MLedgerId,
				// MLedgerId2) pair differs from the previous row's pair and has not been drawn
				// before. Rows with the same pair
				// that sort next to each other are handled once, by the inner loop below.
				foreach (var meta in printformat.voucher.OrderBy(o => o.M1Alias))
				{
					// Because of short-circuiting, Add runs only when the pair differs from the
					// previous row's pair. A pair equal to the previous one is already in the set
					// anyway.
					if ((previousLedgerId != meta.MLedgerId || previousLedgerId2 != meta.MLedgerId2) && DoneLedgers.Add(Tuple.Create(meta.MLedgerId, meta.MLedgerId2)))
					{
						// A block's remark strip ends 66 points below its last item line. A block
						// whose strip would fall under the totals line at 80 goes to a new page,
						// on which the page's frame, header and footer are drawn again.
						if (top < 395 && top - 10 * printformat.voucher.Count(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2) - 66 < 80)
						{
							doc.NewPage();
							DrawPageHeader();
							top = 395;
						}
						// Only an M1IsTDS value of 1 prints "Yes"; any other value prints "No".
						string tdsStatus = "";
						// Other3 from the voucher row is repeated in the Advice No column at the
						// top of every block.
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, voucher.Other3 ?? "", 32, top, 0f);
						if (meta.M1IsTDS == 1)
						{
							tdsStatus = "Yes";
						}
						else
						{
							tdsStatus = "No";
						}
						// The alias is boxed from x 95 to 265 around the first line. The address
						// takes the next 20 points, and state and GSTIN follow at 40 and 50 below,
						// so party details always use 60 points whatever the item count.
						OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M1Alias, FontFactory.GetFont(FontFactory.HELVETICA, 9, Font.NORMAL, BaseColor.Black))), 95, top - 10, 265, top + 10, 10, 4);
						// String concatenation turns a null part into an empty string. Note that
						// no space is inserted between Address2 and City.
						Name = meta.M1Address1 + " " + meta.M1Address2 + meta.M1City + " " + meta.M1Pincode;
						OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Name, FontFactory.GetFont(FontFactory.HELVETICA, 9, Font.NORMAL, BaseColor.Black))), 95, top - 30, 265, top - 10, 10, 4);

						// A state of "UnClassified" prints as blank.
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M1State.Replace("UnClassified", ""), 95, top - 40, 0f);
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M1GSTIN ?? "", 95, top - 50, 0f);
						// When the buyer and consignee ledgers are the same, the ship-to column
						// shows "Same" instead of repeating the details.
						if (meta.MLedgerId==meta.MLedgerId2)
                        {
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, "  Same", 275, top, 0f);
						}
						else
                        {
							OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(meta.M2Alias, FontFactory.GetFont(FontFactory.HELVETICA, 9, Font.NORMAL, BaseColor.Black))), 275, top - 10, 445, top + 10, 10, 4);
							Name = meta.M2Address1 + " " + meta.M2Address2 + meta.M2City + " " + meta.M2Pincode;
							OblazoPdf.DrawColumnText(cb, new Phrase(new Chunk(Name, FontFactory.GetFont(FontFactory.HELVETICA, 9, Font.NORMAL, BaseColor.Black))), 275, top - 30, 445, top - 10, 10, 4);
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M2State.Replace("UnClassified", ""), 275, top - 40, 0f);
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 3, meta.M2GSTIN ?? "", 275, top - 50, 0f);
						}

						// i counts the item lines, so the block's dividers can later be drawn back
						// up to its first line.
						int i = 0;

						
						// This matches rows on the ledger ids, so every item line for this buyer
						// and consignee is listed under the one block.
						foreach (var S in printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2))
						{
							// Quantity and rate are shown rounded, but the line amount uses the
							// unrounded product. For example, 50 quintals at 3800 shows
							// ₹1,90,000.00.
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, S.Quantity.Round(0).ToString(), 505, top, 0f);
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, S.ItemName, 565, top, 0f);
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, S.Rate.Round(0).ToString(), 665, top, 0f);
							OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", S.Quantity * S.Rate), 814, top, 0f);
							bags += S.Quantity;

							top = top - 10;
							i++;
						}

						// top now sits one line below the last item, so the remark lands in the
						// strip between the lines at 52 and 66 below it. The remark text comes
						// from the first row of the pair and is added in brackets only when it is
						// not blank.
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 0, "REMARK : Status Under Sec. 194(Q) - " + tdsStatus + (!string.IsNullOrWhiteSpace(printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).FirstOrDefault().Remark) ? " ( " + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).FirstOrDefault().Remark + " )" : ""), 50, top - 62, 0f);
						// The Penalty row shows the sum of Rebate2Amount and the Insurance row
						// shows the sum of Rebate1Amount.
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Penalty", 750, top - 10, 0f);
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Insurance", 750, top - 20, 0f);
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "GST", 750, top - 30, 0f);
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "TCS", 750, top - 40, 0f);
						OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, "Total", 750, top - 50, 0f);

						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount)), 814, top - 10, 0f);
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount)), 814, top - 20, 0f);
						// This comparison uses the first row only, so every block shows the same
						// kind of tax. When the branch GST code differs from BGSTCode, the IAmt
						// sum is shown; otherwise CAmt plus SAmt is shown.
						if (printformat.voucher.FirstOrDefault().BranchGSTCode != printformat.voucher.FirstOrDefault().BGSTCode)
						{
							OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)), 814, top - 30, 0f);
						}
						else
                        {
							OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt)+ printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt)), 814, top - 30, 0f);
						}
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)), 814, top - 40, 0f);
						// The block total is the item value plus Rebate2Amount, Rebate1Amount,
						// TAmt, IAmt, SAmt and CAmt. All three tax sums are added whichever one
						// the GST line displayed.
						OblazoPdf.DrawText(cb, "", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity*o.Rate) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt)+ printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt)+ printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt)+ printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt)), 814, top - 50, 0f);
						// The same block total is added to the grand total shown in the footer.
						amount += printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Quantity * o.Rate) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate2Amount) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.Rebate1Amount) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.TAmt) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.IAmt) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.SAmt) + printformat.voucher.Where(o => o.MLedgerId == meta.MLedgerId && o.MLedgerId2 == meta.MLedgerId2).Sum(o => o.CAmt);

						// These two lines enclose the remark strip.
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, top - 52, 820, top - 52);
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 30, top - 66, 820, top - 66);
						// top + 10 + 10 * i is the top of the block's first item line. For
						// example, a block started at 395 with 3 items has top at 365, so its
						// dividers run from 405 down to 313.
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, top + 10 + 10 * i, 90, top - 52);
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 270, top + 10 + 10 * i, 270, top - 52);
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, top + 10 + 10 * i, 460, top - 52);
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, top + 10 + 10 * i, 515, top - 52);
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 615, top + 10 + 10 * i, 615, top - 52);
						OblazoPdf.DrawLine(cb, "0,0,0", 1, 675, top + 10 + 10 * i, 675, top - 52);
						// After this step the next block's dividers begin at top + 10. That equals
						// this block's strip bottom at 66 below the old top, so the columns join
						// up.
						top = top - 76;
						previousLedgerId = meta.MLedgerId;
						previousLedgerId2 = meta.MLedgerId2;
					}
				}
				#endregion

				#region Footer
				// The footer dividers run from the last strip's bottom down to the border at 60,
				// on the last page only.
				OblazoPdf.DrawLine(cb, "0,0,0", 1, 90, top + 10, 90, 60);
				OblazoPdf.DrawLine(cb, "0,0,0", 1, 270, top + 10, 270, 60);
				OblazoPdf.DrawLine(cb, "0,0,0", 1, 460, top + 10, 460, 60);
				OblazoPdf.DrawLine(cb, "0,0,0", 1, 515, top + 10, 515, 60);
				OblazoPdf.DrawLine(cb, "0,0,0", 1, 615, top + 10, 615, 60);
				OblazoPdf.DrawLine(cb, "0,0,0", 1, 675, top + 10, 675, 60);

				// The totals sit at y 70, between the lines at 80 and 60.
				OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 1, bags.Round(0).ToString(), 490, 70, 0f);
				OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 9, 2, string.Format(India, "{0:C}", amount), 814, 70, 0f);
				OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 1, "Total", 435, 70, 0f);
				OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 11, 0, voucher.Other4 ?? "", 35, 45, 0f);
				var advice = new StringBuilder();
				// The total quantity is turned into words with "Only" removed, so the sentence can
				// continue with "Quintal".
				var amountinword = ConvertAmount(bags).Replace("Only", "");
				// This paragraph goes into the document's text flow, not the direct content. Its
				// position on the last page comes from the document's top margin and the leading
				// line breaks, not from the y cursor.
				advice.Append("<br/><br/><br/><br/><br/><br/><p style=font-size:10px;color:brown;>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Please arrange to deliver at factory gate <b style=font-size:11px;color:black>" + amountinword + "</b>Quintal Sugar Dry & Fresh under advice to us as Under:</p>");
				var advicestring = new StringReader(advice.ToString());

				// create the HTML worker and use our HTML stringreader as input
				HtmlWorker htmlW = new HtmlWorker(doc);
				htmlW.Parse(advicestring);

				// The jurisdiction city is taken from the first row.
				OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 0, "All Disputes Subject to " + printformat.voucher.FirstOrDefault().BranchCity + " Jurisdiction only", 35, 50, 0f);
				OblazoPdf.DrawText(cb, "Bold", "", "165,42,42", 9, 0, "Transport to be arranged by buyer.", 35, 40, 0f);
				// A null Other6 leaves just the label, since concatenation treats null as empty.
				OblazoPdf.DrawText(cb, "Bold", "", "0,0,0", 13, 0, "Lifting Upto: " + voucher.Other6, 35, 25, 0f);
				#endregion

				// This keeps memoryStream open when the writer closes. Closing the document
				// completes the PDF, so the bytes are read only after doc.Close().
				writer.CloseStream = false;
				doc.Close();
				byte[] bytes = memoryStream.ToArray();
				return bytes;
			}
		}
	}
}
