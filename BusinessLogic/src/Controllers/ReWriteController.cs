/*
 * Serves one GET endpoint that dispatches by report name to maintenance routines and lookups over
 * an accounting database, queried through Dapper. GetReports reads each routine's arguments from
 * request headers and calls the matching method; each routine that touches the database opens its
 * own SqlConnection from Utility.GetDbConnectionString(Request) and returns an
 * HttpResponseMessage. AccountBook, Adjustment and UpdateLedgerBalance delete derived rows and
 * write them again through Utility helpers, while the remark and due-date routines copy values
 * from reference adjustments (IsNew 1) onto the entries that adjust them (IsNew 0). The lookups
 * check for duplicates and read stock, balances and rates, returning JSON. Mode names are mapped
 * to the book flag columns A, B or AB and checked by IsBookColumn before being placed into SQL
 * text.
 */
using BusinessLogic.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Http;
using System.Web.Http.Cors;
using Newtonsoft.Json;

namespace BusinessLogic.Controllers
{
	[EnableCorsAttribute("*", "*", "*")]
	public partial class ReWriteController : ApiController
	{
		/// <summary>
		/// Routes the report name in id to one routine. HttpHeaders.GetValues throws
		/// InvalidOperationException when a header is absent, so each case needs all its headers
		/// present, except the due-days case, which checks first. Names that share a case label run
		/// the same method. An unknown name gets a 204 NoContent response rather than an error
		/// status.
		/// </summary>
		[HttpGet]
		public HttpResponseMessage GetReports(string id)
		{
			switch (id)
			{
				case "AccountBook":
					return AccountBook();
				case "Adjustment":
					return Adjustment();
				case "DebitCreditLedger":
					return DebitCreditLedger();
				case "ItemLastPurRate":
					// Only the first value of a repeated header is used; every header read in this
					// switch follows the same pattern.
					var itemId = Request.Headers.GetValues("ItemId").FirstOrDefault();
					var mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					return LastPurRate(itemId, mode1);
				case "ItemStock":
					itemId = Request.Headers.GetValues("ItemId").FirstOrDefault();
					mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					var batchNo = Request.Headers.GetValues("BatchNo").FirstOrDefault();
					return ItemStock(itemId, batchNo, mode1);
				case "LedgerBalance":
					var ledgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
					mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					return LedgerBal(ledgerId, mode1);
				case "SameSupplyVoucher":
					var billTo = Request.Headers.GetValues("BillTo").FirstOrDefault();
					var voucherId = Request.Headers.GetValues("VoucherId").FirstOrDefault();
					var invoiceNo = Request.Headers.GetValues("InvoiceNo").FirstOrDefault();
					var type = Request.Headers.GetValues("Type").FirstOrDefault();
					// MyDate must be an integer, or int.Parse throws FormatException; it is
					// compared directly with Vouchers.VoucherDate, so it must use that column's
					// integer encoding.
					var Date = int.Parse(Request.Headers.GetValues("MyDate").FirstOrDefault());
					return SameSupplyVoucher(billTo, invoiceNo, type, voucherId, Date);
				case "SamePurchaseReffNo":
					billTo = Request.Headers.GetValues("BillTo").FirstOrDefault();
					invoiceNo = Request.Headers.GetValues("InvoiceNo").FirstOrDefault();
					return SamePurReffNo(billTo, invoiceNo);
				case "TDSBroughtDown":
					type = Request.Headers.GetValues("Type").FirstOrDefault();
					billTo = Request.Headers.GetValues("BillTo").FirstOrDefault();
					var tDSHead = Request.Headers.GetValues("TDSHead").FirstOrDefault();
					return TDSBroughtDown(type, billTo, tDSHead);
				case "MenuTableUpdate":
					return MenuTableUpdate();
				case "DistinctGodownId":
					mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					return DistinctGodownId(mode1);
				case "DistinctNarration":
					mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					return DistinctNarration(mode1);
				case "UpdateLedgerBalance":
					mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					return UpdateLedgerBalance(mode1);
				case "AdjustmentRemarkDrareZa":
				case "AdjustmentRemarkVeldariaJi":
					var reffNo = Request.Headers.GetValues("ReffNo").FirstOrDefault();
					ledgerId = Request.Headers.GetValues("LedgerId").FirstOrDefault();
					// Dated is parsed the same way and matched exactly against Adjustments.Dated.
					var dated = int.Parse(Request.Headers.GetValues("Dated").FirstOrDefault());
					return AdjustmentRemarkDrareZa(reffNo, ledgerId, dated);
				case "ItemBatchNo":
					var isEdit = Request.Headers.GetValues("IsEdit").FirstOrDefault();
					var mode2 = Request.Headers.GetValues("Mode").FirstOrDefault();
					// IsEdit is compared with "Y" only; any other value, lowercase included,
					// filters out zero-quantity batches.
					return ItemBatchNo(isEdit, mode2);
				case "DrareZa":
				case "VeldariaJi":
					mode1 = Request.Headers.GetValues("Mode").FirstOrDefault();
					return DrareZa(mode1);
				case "DrareZaDueDays":
				case "VeldariaJiDueDays":
					// Unlike the other cases, a missing Mode header is tolerated here and falls
					// back to Business, which maps to book column A.
					mode1 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
					return DrareZaDueDays(mode1);
				default:
					return Request.CreateResponse(HttpStatusCode.NoContent, $"{id} report does not exist.");
			}
		}

		/// <summary>
		/// Rebuilds AccountsBooks and StocksBooks from scratch: both are emptied, rows are
		/// regenerated from ledger opening balances and from every voucher, and then inserted one
		/// at a time. Each Execute runs on its own with no enclosing transaction, so the tables
		/// stay empty from the deletes until the inserts run. Every generated row is held in memory
		/// before the first insert.
		/// </summary>
		public HttpResponseMessage AccountBook()
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				cnn.Execute($"Delete from AccountsBooks");
				cnn.Execute($"Delete from StocksBooks");

				// Only ledgers with a nonzero opening in either book get opening postings; the
				// final true asks Dapper to buffer the whole result in memory.
				var ledgers = cnn.Query<Ledger>($"Select * from Ledgers where BalanceA <> 0 or BalanceB <> 0", param: null, null, true).ToList();
				var accountsBooks = new List<AccountsBook>();
				foreach (var led in ledgers)
				{
					accountsBooks.AddRange(Utility.WriteAccountBookOpening(cnn, led));
				}


				// All vouchers are replayed regardless of Status; the report queries in this class
				// filter on Vouchers.Status themselves.
				var vouchers = cnn.Query<Voucher>($"Select * from Vouchers", param: null, null, true).ToList();
				var stocksBooks = new List<StocksBook>();
				foreach (var voucher in vouchers)
				{
					// The series, its group, the item lines and the footers are attached to the
					// voucher before the Utility writers run, because WriteStockBook receives only
					// the voucher and no connection. Each voucher costs four extra queries. The
					// next statement reads VoucherSeriesNav, so every voucher must point to an
					// existing series.
					voucher.VoucherSeriesNav = cnn.Query<VoucherSeries>($"Select * from VoucherSeries where Id = @Id", new { Id = voucher.VoucherSeriesId }, null, true)
						.FirstOrDefault();
					voucher.VoucherSeriesNav.VoucherGroupNav = cnn.Query<VoucherGroup>($"Select * from VoucherGroups where Id = @Id",
						new { Id = voucher.VoucherSeriesNav.VoucherGroupId }, null, true).FirstOrDefault();

					// Item lines link to the voucher by VoucherId, footers by Voucher_Id; the two
					// tables name the column differently.
					voucher.Metas = cnn.Query<VoucherMeta>($"Select * from VoucherMetas where VoucherId=@Id", new { voucher.Id }, null, true).ToList();
					voucher.Footers = cnn.Query<VoucherFooter>($"Select * from VoucherFooters where Voucher_Id=@Id", new { voucher.Id }, null, true).ToList();

					accountsBooks.AddRange(Utility.WriteAccountBook(cnn, voucher));
					stocksBooks.AddRange(Utility.WriteStockBook(voucher));
				}
				foreach (var A in accountsBooks)
				{
					// Dapper binds each @name to the same-named property of the row object, so
					// renaming a model property breaks this insert.
					cnn.Execute($"Insert into AccountsBooks(A,AB,Amount,B,Dated,Id,Ledger_Id,Narration,OppositeLedger_Id,ReferenceNumber,Serial,VoucherId) values (@A,@AB,@Amount,@B,@Dated,@Id,@Ledger_Id,@Narration,@OppositeLedger_Id,@ReferenceNumber,@Serial,@VoucherId)", A);
				}
				foreach (var s in stocksBooks)
				{
					cnn.Execute($"Insert into StocksBooks(A,AB,Amount,B,GodownId,Id,ItemId,Quantity,Remark1,Remark2,Remark3,Remark4,Remark5,Serial,VoucherId,Weight) values (@A,@AB,@Amount,@B,@GodownId,@Id,@ItemId,@Quantity,@Remark1,@Remark2,@Remark3,@Remark4,@Remark5,@Serial,@VoucherId,@Weight)", s);
				}
			}
			return Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
		}
		/// <summary>
		/// Regenerates the opening adjustment rows (Voucher_Id null) for ledgers that keep balance
		/// adjustment and have a nonzero opening; rows made by vouchers are left alone. Ledgers
		/// whose two balances are both zero are not visited, so any opening rows they already have
		/// stay in place.
		/// </summary>
		public HttpResponseMessage Adjustment()
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var ledgers = cnn.Query<Ledger>($"Select * from Ledgers where MaintainBalanceAdjustment = 1 and (BalanceA <> 0 or BalanceB <> 0)", param: null, null, true).ToList();
				var adjustments = new List<Adjustment>();
				
				foreach (var led in ledgers)
				{
					// Deleting per ledger before generating makes the step repeatable: running it
					// twice leaves one set of opening rows, not two. The inserts wait until every
					// ledger has been processed.
					cnn.Execute("Delete from Adjustments where LedgerId = @Id and Voucher_Id is null", new { led.Id });
					adjustments.AddRange(Utility.WriteAdjustmentOpening(cnn, led));
				}

				foreach (var A in adjustments)
				{
					cnn.Execute($"Insert into Adjustments(A,AB,Amount,B,Dated,DueDate,Id,IsNew,LedgerId,RecordNumber,ReffNo,Remark,Serial,Voucher_Id) values (@A,@AB,@Amount,@B,@Dated,@DueDate,@Id,@IsNew,@LedgerId,@RecordNumber,@ReffNo,@Remark,@Serial,@Voucher_Id)", A);
				}
			}
			return Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
		}
		/// <summary>
		/// Rewrites the stored display and filter clauses of menu buttons by plain string
		/// replacement, renaming field tokens to column aliases and turning OData-style operators
		/// into SQL operators. Master and Transaction buttons use different token maps, and buttons
		/// of any other Nature are untouched. Changed clauses are written back one button at a
		/// time.
		/// </summary>
		public HttpResponseMessage MenuTableUpdate()
		{
			
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var menub = cnn.Query<MenuButton>($"Select * from MenuButtons").ToList();

				foreach (var menu in menub.Where(o => o.Nature == "Master"))
				{
					if (!String.IsNullOrEmpty(menu.DisplayClause))
					{
						// Each Replace works on the result of the previous one, so a token must be
						// handled before any shorter token it contains: ItemVariantV comes before
						// ItemV, and LedgerGroupV and ItemGroupV come before GroupV. Otherwise
						// ItemVariantV would turn into ItemsNameariantV.
						menu.DisplayClause = menu.DisplayClause.Replace("BranchV", "BranchesName");
						menu.DisplayClause = menu.DisplayClause.Replace("EnteredByV", "UserInfoesName");
						menu.DisplayClause = menu.DisplayClause.Replace("LedgerGroupV", "LedgerGroupsName");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemGroupV", "ItemGroupsName");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemVariantV", "ItemsVariant");
						menu.DisplayClause = menu.DisplayClause.Replace("GroupV", "LedgerGroupsName");
						menu.DisplayClause = menu.DisplayClause.Replace("CityV", "CitiesName");
						menu.DisplayClause = menu.DisplayClause.Replace("StateV", "StatesName");
						menu.DisplayClause = menu.DisplayClause.Replace("LedgerClubV", "LedgerClubsName");
						menu.DisplayClause = menu.DisplayClause.Replace("PaymentCollectorV", "PaymentCollectorName");
						menu.DisplayClause = menu.DisplayClause.Replace("HierarchyId", "LedgerGroupsHierarchyId");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemGroup1V", "ItemGroupsName");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemGroup2V", "ItemGroup2Name");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemGroup3V", "ItemGroup3Name");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemGroup4V", "ItemGroup4Name");
						// Every GST occurrence gets the TaxCategories prefix; the fixed button Ids
						// near the end of this method have that prefix stripped again.
						menu.DisplayClause = menu.DisplayClause.Replace("GST", "TaxCategoriesGST");
						menu.DisplayClause = menu.DisplayClause.Replace("LedgerV", "LedgersName");
						menu.DisplayClause = menu.DisplayClause.Replace("ItemV", "ItemsName");
						// Possessive suffixes are dropped, and any remaining single quotes in the
						// display text become double quotes.
						menu.DisplayClause = menu.DisplayClause.Replace("`s", "");
						menu.DisplayClause = menu.DisplayClause.Replace("'s", "");
						menu.DisplayClause = menu.DisplayClause.Replace("'", "\"");
						cnn.Execute($"Update MenuButtons set DisplayClause = @DisplayClause where Id = @Id", new { menu.DisplayClause, menu.Id });
					}
					if (!String.IsNullOrEmpty(menu.WhereClause))
					{
						// Single quotes become double quotes first, so the later steps see only
						// double-quoted literals.
						menu.WhereClause = menu.WhereClause.Replace("'", "\"");

						// Operators match only with a space on each side, so letters inside a
						// field name are left alone, and an operator at the very start or end of
						// the clause is not converted. Example: Status eq 1 becomes Status = 1.
						menu.WhereClause = menu.WhereClause.Replace(" eq ", " = ");
						menu.WhereClause = menu.WhereClause.Replace(" ne ", " != ");
						menu.WhereClause = menu.WhereClause.Replace(" gt ", " > ");
						menu.WhereClause = menu.WhereClause.Replace(" ge ", " >= ");
						menu.WhereClause = menu.WhereClause.Replace(" lt ", " < ");
						menu.WhereClause = menu.WhereClause.Replace(" le ", " <= ");
						menu.WhereClause = menu.WhereClause.Replace(" not ", " NOT ");
						menu.WhereClause = menu.WhereClause.Replace(" add ", " + ");
						menu.WhereClause = menu.WhereClause.Replace(" sub ", " - ");
						menu.WhereClause = menu.WhereClause.Replace(" mul ", " * ");
						menu.WhereClause = menu.WhereClause.Replace(" div ", " / ");
						menu.WhereClause = menu.WhereClause.Replace(" mod ", " % ");
						// Bare IsSystem is qualified with the LedgerGroups table name.
						menu.WhereClause = menu.WhereClause.Replace("IsSystem", "LedgerGroups.IsSystem");
						menu.WhereClause = menu.WhereClause.Replace("'", "''");
						cnn.Execute($"Update MenuButtons set WhereClause = @WhereClause where Id = @Id", new { menu.WhereClause, menu.Id });
					}
				}
					
				// Transaction buttons use their own token map: LedgerV becomes BillToName here,
				// where master buttons get LedgersName. Unlike the master loop, the display text
				// keeps its single quotes.
				foreach (var menu in menub.Where(o => o.Nature == "Transaction"))
				{
					if (!String.IsNullOrEmpty(menu.DisplayClause))
					{
						menu.DisplayClause = menu.DisplayClause.Replace("VoucherGroupV", "VoucherGroupsName");
						menu.DisplayClause = menu.DisplayClause.Replace("VoucherSeriesV", "VoucherSeriesName");
						menu.DisplayClause = menu.DisplayClause.Replace("LedgerV", "BillToName");
						menu.DisplayClause = menu.DisplayClause.Replace("Ledger2V", "ShipToName");
						menu.DisplayClause = menu.DisplayClause.Replace("BranchV", "BranchesName");
						menu.DisplayClause = menu.DisplayClause.Replace("EnteredByV", "UserInfoesName");
						menu.DisplayClause = menu.DisplayClause.Replace("AgentV", "AgentName");
						menu.DisplayClause = menu.DisplayClause.Replace("Ledger1CityV", "BillToCity");
						menu.DisplayClause = menu.DisplayClause.Replace("`s", "");
						menu.DisplayClause = menu.DisplayClause.Replace("'s", "");
						cnn.Execute($"Update MenuButtons set DisplayClause = @DisplayClause where Id = @Id", new { menu.DisplayClause, menu.Id });
					}

					if (!String.IsNullOrEmpty(menu.WhereClause))
					{
						menu.WhereClause = menu.WhereClause.Replace("'", "\"");

						menu.WhereClause = menu.WhereClause.Replace(" eq ", " = ");
						menu.WhereClause = menu.WhereClause.Replace(" ne ", " != ");
						menu.WhereClause = menu.WhereClause.Replace(" gt ", " > ");
						menu.WhereClause = menu.WhereClause.Replace(" ge ", " >= ");
						menu.WhereClause = menu.WhereClause.Replace(" lt ", " < ");
						menu.WhereClause = menu.WhereClause.Replace(" le ", " <= ");
						menu.WhereClause = menu.WhereClause.Replace(" not ", " NOT ");
						menu.WhereClause = menu.WhereClause.Replace(" add ", " + ");
						menu.WhereClause = menu.WhereClause.Replace(" sub ", " - ");
						menu.WhereClause = menu.WhereClause.Replace(" mul ", " * ");
						menu.WhereClause = menu.WhereClause.Replace(" div ", " / ");
						menu.WhereClause = menu.WhereClause.Replace(" mod ", " % ");

						// Navigation paths from the object model are replaced with table-qualified
						// columns. The longer VoucherSeriesNav.VoucherGroupNav.Name path is
						// handled first; any new path that is a prefix of another must follow the
						// same order.
						menu.WhereClause = menu.WhereClause.Replace("VoucherSeriesNav.VoucherGroupNav.Name", "VoucherGroups.Name");
						menu.WhereClause = menu.WhereClause.Replace("VoucherSeriesNav.Status", "VoucherSeries.Status");
						// Every standalone 1 is wrapped in double quotes, so Status = 1 becomes
						// Status = "1". The \b boundaries leave digits inside longer numbers such
						// as 10 or 21 unchanged.
						menu.WhereClause = Regex.Replace(menu.WhereClause, @"\b1\b", "\"1\"");
						cnn.Execute($"Update MenuButtons set WhereClause = @WhereClause where Id = @Id", new { menu.WhereClause, menu.Id });
					}
				}

				// For these fixed button Ids, the SQL Replace removes the TaxCategories prefix
				// added above, leaving plain GST.
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO1' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO4' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO5' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO6' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO7' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO8' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = Replace(DisplayClause,'TaxCategories','') where Id = 'MHO9' ");


				// These two buttons get fixed display and order-by text, which overwrites whatever
				// the loops above produced for them.
				cnn.Execute($"Update MenuButtons set DisplayClause = 'LedgersName as Ledger, LedgerGroupsName as Ledger Group , ItemsName as Item ,ItemsVariant as Variant, LedgerGroupsName as Item Group' , orderbyclause = 'Ledgers.Name' where Id = 'MHO61' ");
				cnn.Execute($"Update MenuButtons set DisplayClause = 'ItemsName as Item Name, ItemsVariant as Variant' , orderbyclause = 'Items.Name' where Id = 'MHO104' ");

			}

			var r = Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
			return r;
		}

		/// <summary>
		/// Fills the Remark of voucher-made adjustments (Voucher_Id not null) from ledger names,
		/// then copies those remarks onto the entries that adjust them. Vouchers and ledgers are
		/// loaded once and searched in memory.
		/// </summary>
		public HttpResponseMessage DebitCreditLedger()
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var ad = cnn.Query<Adjustment>($"Select * from Adjustments where Voucher_Id is not null", param: null, null, true).ToList();
				var vouchers = cnn.Query<Voucher>($"Select * from Vouchers", param: null, null, true).ToList();
				var ledgers = cnn.Query<Ledger>($"Select * from Ledgers", param: null, null, true).ToList();
				foreach (var a in ad.Where(o => o.IsNew == 1))
				{
					// RecordNumber 1 takes the name of the voucher's LedgerId2 ledger, but only
					// when that id is set; RecordNumber 2 takes the name of the voucher's
					// Ledger_Id ledger. A row with any other RecordNumber keeps its remark but is
					// still written back.
					if (a.RecordNumber == 1)
					{
						if (!String.IsNullOrEmpty(vouchers.Where(r => r.Id == a.Voucher_Id).FirstOrDefault().LedgerId2))
						{
							a.Remark = ledgers.Where(o => o.Id == vouchers.Where(r => r.Id == a.Voucher_Id).FirstOrDefault().LedgerId2).FirstOrDefault().Name;
						}
					}
					if (a.RecordNumber == 2)
					{
						a.Remark = ledgers.Where(o => o.Id == vouchers.Where(r => r.Id == a.Voucher_Id).FirstOrDefault().Ledger_Id).FirstOrDefault().Name;
					}

					cnn.Execute($"Update Adjustments set Remark=@Remark where Id = @Id", a);
				}

				// This loop must run after the first one, because it reads the Remark values the
				// first loop set on the same in-memory objects. A match needs the same ReffNo,
				// LedgerId and Dated. Without a match the entry's own remark is written back
				// unchanged; when several match, the first in list order wins.
				foreach (var a in ad.Where(o => o.IsNew == 0))
				{
					if (ad.Count(o => o.IsNew == 1 && o.ReffNo == a.ReffNo && o.LedgerId == a.LedgerId && o.Dated == a.Dated) > 0)
					{
						a.Remark = ad.Where(o => o.IsNew == 1 && o.ReffNo == a.ReffNo && o.LedgerId == a.LedgerId && o.Dated == a.Dated).FirstOrDefault().Remark;
					}
					cnn.Execute($"Update Adjustments set Remark=@Remark where Id = @Id", a);
				}
			}
			return Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
		}

		/// <summary>
		/// Returns an item's latest purchase rate as text. It takes the newest line in group MHO2
		/// whose series is flagged for the mode and computes TaxableAmount / Quantity, rounded to
		/// two places; for example, 1250.50 over 10 units gives "125.05". No matching line, or a
		/// zero quantity on the newest line, gives an empty string.
		/// </summary>
		public HttpResponseMessage LastPurRate(string Id, string Mode)
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// Business, Personal and Mix map to the flag columns A, B and AB, and a value
				// already in column form passes through unchanged. A column name cannot be a SQL
				// parameter, so it is concatenated into the query text and must pass IsBookColumn
				// first.
				Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
				if (!IsBookColumn(Mode))
				{
					return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
				}

				// Purchases that share a VoucherDate have no defined order, so any one of them may
				// be taken as the newest.
				var res = cnn.Query<VoucherMeta>($"SELECT Vouchers.VoucherDate, VoucherMetas.ItemId, VoucherMetas.Quantity, VoucherMetas.TaxableAmount FROM(VoucherMetas LEFT JOIN Vouchers ON VoucherMetas.VoucherId = Vouchers.Id) LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id " +
				$" WHERE VoucherSeries.VoucherGroupId = 'MHO2' AND VoucherMetas.ItemId = @Id and VoucherSeries." + Mode + " = 1 " +
				$" ORDER BY Vouchers.VoucherDate DESC; ", new { Id }, null, true).ToList();

				if (res.Count > 0)
				{
					string StockLastPurRate = "";
					// A zero quantity would make the division fail, so that case returns the empty
					// rate instead.
					if (res.FirstOrDefault().Quantity != 0)
					{
						StockLastPurRate = (res.FirstOrDefault().TaxableAmount / res.FirstOrDefault().Quantity).Round(2).ToString();
						return Request.CreateResponse(HttpStatusCode.OK, new { StockLastPurRate });
					}
					return Request.CreateResponse(HttpStatusCode.OK, new { StockLastPurRate });
				}
				return Request.CreateResponse(HttpStatusCode.OK, new { StockLastPurRate = "" });
			}
		}

		/// <summary>
		/// Returns one item's closing quantity and weight for the mode, summed over stock rows of
		/// vouchers with Status above 0, optionally for a single batch.
		/// </summary>
		public HttpResponseMessage ItemStock(string Id, string BatchNo, string Mode)
		{
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
			if (!IsBookColumn(Mode))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
			}


			ModReportItem Report = new ModReportItem();


			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				Report.Id = Id;
				var AND = "";
				// The batch condition carries its own trailing and, so it can be prepended to the
				// fixed WHERE text; the value itself still goes in as @BatchNo.
				if (!String.IsNullOrEmpty(BatchNo))
				{
					AND = AND + "StocksBooks.BatchNo = @BatchNo and ";
				}
				// Although the join is LEFT OUTER, Vouchers.Status > 0 is not true for rows with
				// no matching voucher, so stock rows without a voucher are left out of the totals.
				var Stock = cnn.Query<ModReportItem>($"SELECT StocksBooks.ItemId as Id, SUM(StocksBooks.Quantity) AS ClosingQty, SUM(StocksBooks.Weight) AS ClosingWht FROM " +
				$"  StocksBooks LEFT OUTER JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id WHERE " + AND + $" (Vouchers.Status > 0) AND(StocksBooks.{Mode} = 1) and StocksBooks.ItemId = @Id" +
				$" GROUP BY StocksBooks.ItemId", new { Id, BatchNo }, null, true).ToList();

				// With no matching rows the totals stay at their defaults, and the serializer
				// below drops any property that is null.
				if (Stock.Where(o => o.Id == Report.Id).Count() > 0)
				{
					Report.ClosingQty = Stock.Where(o => o.Id == Report.Id).FirstOrDefault().ClosingQty;
					Report.ClosingWht = Stock.Where(o => o.Id == Report.Id).FirstOrDefault().ClosingWht;
				}
			}


			// Indented output with nulls ignored; the other JSON replies in this class use the
			// default settings.
			var jsonString = JsonConvert.SerializeObject(Report, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			});

			var r = Request.CreateResponse(HttpStatusCode.OK);
			r.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
			return r;
		}

		/// <summary>
		/// Returns one active ledger (Status 1) with its details and its Balance for the mode, or
		/// the JSON text null when no such ledger exists.
		/// </summary>
		public HttpResponseMessage LedgerBal(string Id, string Mode)
		{

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// The same filter text goes into both UNION branches and uses @Id, so the id stays
				// a parameter.
				var where = "Ledgers.Id = @Id and Ledgers.Status = 1";
				Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
				if (!IsBookColumn(Mode))
				{
					return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
				}

				var Led = new VMLedger();
				// The first UNION branch yields the ledger with Balance 0, so a ledger with no
				// postings in the mode still appears. The second sums its AccountsBooks amounts
				// where the mode flag is 1 and the voucher has Status above 0 or no joined voucher
				// at all. The outer query groups both branches and adds them: an opening of 500
				// and postings of -200 give 0 + 300 = 300. The iif calls turn null text columns
				// into empty strings.
				Led = cnn.Query<VMLedger>($"SELECT UN.Id,iif(UN.Agent is null,'',UN.Agent) as Agent,UN.Pincode, UN.HierarchyId, UN.MaintainBalanceAdjustment, iif(UN.Under is null,'',UN.Under) as Under, iif(UN.Name is null,'',UN.Name) as Name, iif(UN.GroupId is null,'',UN.GroupId) as GroupId, iif(UN.Alias is null,'',UN.Alias) as Alias, iif(UN.Address1 is null,'',UN.Address1) as Address1, " +
					$"iif(UN.Address2 is null,'',UN.Address2) as Address2 , iif(UN.ContactNumber1 is null,'',UN.ContactNumber1) as ContactNumber1, iif(UN.ContactNumber2 is null,'',UN.ContactNumber2) as ContactNumber2," +
					$"iif(UN.GSTIN is null,'',UN.GSTIN) as GSTIN, Sum(UN.Balance) AS Balance, iif(UN.TransporterId is null,'',UN.TransporterId) as TransporterId,iif(UN.City is null,'',UN.City) as City, iif(UN.State is null,'',UN.State) as State,iif(UN.State_Id is null,'',UN.State_Id) as State_Id," +
					$"iif(UN.Code is null,'',UN.Code) as Code, iif(UN.DefaultRebate is null,'',UN.DefaultRebate) as DefaultRebate, iif(UN.DefaultRebat2 is null,'',UN.DefaultRebat2) as DefaultRebat2, iif(UN.DefaultRebat3 is null,'',UN.DefaultRebat3) as DefaultRebat3, iif(UN.AgentName is null,'',UN.AgentName) as AgentName, " +
					$"iif(UN.SalesManId is null,'',UN.SalesManId) as SalesManId, iif(UN.RateApplicable is null,'',UN.RateApplicable) as RateApplicable, iif(UN.RateApplicable2 is null,'',UN.RateApplicable2) as RateApplicable2, iif(UN.IsTDS is null,'',UN.IsTDS) as IsTDS,iif(UN.AllowPS is null,'',UN.AllowPS) as AllowPS,UN.Status " +
					$"FROM(SELECT Ledgers.Id, Ledgers.Agent,Ledgers.Pincode,LedgerGroups.HierarchyId, LedgerGroups.Name AS Under, Ledgers.Name, Ledgers.MaintainBalanceAdjustment , Ledgers.GroupId, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2 , Ledgers.ContactNumber1, Ledgers.ContactNumber2, Ledgers.GSTIN, " +
					$"0 AS Balance, Ledgers.TransporterId, Cities.Name AS City, States.Name AS State, Ledgers.State_Id, Ledgers.Code, Ledgers.DefaultRebate, Ledgers.DefaultRebat2, Ledgers.DefaultRebat3, Ledgers_1.Name AS AgentName, " +
					$"Ledgers.SalesManId, Ledgers.RateApplicable, Ledgers.RateApplicable2, Ledgers.IsTDS, Ledgers.AllowPS, Ledgers.Status FROM(((Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN Cities ON Ledgers.City_Id = Cities.Id) " +
					$"LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Ledgers.Agent = Ledgers_1.Id WHERE((" + where + "))  " +
					$" GROUP BY Ledgers.Id,Ledgers.Agent,Ledgers.Pincode, LedgerGroups.HierarchyId, LedgerGroups.Name, Ledgers.Name, Ledgers.MaintainBalanceAdjustment, Ledgers.GroupId, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2 , Ledgers.ContactNumber1, Ledgers.ContactNumber2, Ledgers.GSTIN, Ledgers.TransporterId, Cities.Name, States.Name, " +
					$" Ledgers.State_Id, Ledgers.Code, Ledgers.DefaultRebate, Ledgers.DefaultRebat2, Ledgers.DefaultRebat3, Ledgers_1.Name, Ledgers.SalesManId, Ledgers.RateApplicable, Ledgers.RateApplicable2, Ledgers.IsTDS, Ledgers.AllowPS,Ledgers.Status " +
					$" UNION ALL " +
					$"SELECT Ledgers.Id,Ledgers.Agent, Ledgers.Pincode, LedgerGroups.HierarchyId, LedgerGroups.Name AS Under, Ledgers.Name, Ledgers.MaintainBalanceAdjustment, Ledgers.GroupId, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2 , Ledgers.ContactNumber1, Ledgers.ContactNumber2, Ledgers.GSTIN, " +
					$"Sum(AccountsBooks.Amount) AS Balance, Ledgers.TransporterId, Cities.Name AS City, States.Name AS State, Ledgers.State_Id, Ledgers.Code, Ledgers.DefaultRebate, Ledgers.DefaultRebat2, Ledgers.DefaultRebat3, Ledgers_1.Name AS AgentName, Ledgers.SalesManId, Ledgers.RateApplicable, " +
					$"Ledgers.RateApplicable2, Ledgers.IsTDS, Ledgers.AllowPS, Ledgers.Status FROM(((((Ledgers LEFT JOIN LedgerGroups ON Ledgers.GroupId = LedgerGroups.Id) LEFT JOIN AccountsBooks ON Ledgers.Id = AccountsBooks.Ledger_Id)" +
					$"LEFT JOIN Cities ON Ledgers.City_Id = Cities.Id) LEFT JOIN States ON Ledgers.State_Id = States.Id) LEFT JOIN Ledgers AS Ledgers_1 ON Ledgers.Agent = Ledgers_1.Id) LEFT JOIN Vouchers ON AccountsBooks.VoucherId = Vouchers.Id WHERE(((AccountsBooks." + Mode + ") = 1) " +
					$"AND (Vouchers.Status> 0 Or Vouchers.Status Is Null) And   (" + where + "))  GROUP BY Ledgers.Id,Ledgers.Agent,Ledgers.Pincode, LedgerGroups.HierarchyId, LedgerGroups.Name, Ledgers.Name, Ledgers.MaintainBalanceAdjustment, Ledgers.GroupId, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2 , Ledgers.ContactNumber1, Ledgers.ContactNumber2, Ledgers.GSTIN, " +
					$"Ledgers.TransporterId, Cities.Name, States.Name, Ledgers.State_Id, Ledgers.Code, Ledgers.DefaultRebate, Ledgers.DefaultRebat2, Ledgers.DefaultRebat3, Ledgers_1.Name, Ledgers.SalesManId, Ledgers.RateApplicable, Ledgers.RateApplicable2, Ledgers.IsTDS, Ledgers.AllowPS,Ledgers.Status)  AS UN GROUP BY UN.Id,UN.Agent,UN.Pincode, UN.HierarchyId, UN.Under, UN.Name, UN.MaintainBalanceAdjustment, UN.GroupId, UN.Alias, UN.Address1, UN.Address2 , UN.ContactNumber1, UN.ContactNumber2, UN.GSTIN, " +
					$"UN.TransporterId, UN.City, UN.State, UN.State_Id, UN.Code, UN.DefaultRebate, UN.DefaultRebat2, UN.DefaultRebat3, UN.AgentName, UN.SalesManId, UN.RateApplicable, UN.RateApplicable2, UN.IsTDS, UN.AllowPS,UN.Status; ", new { Id }, null, true).FirstOrDefault();

				var jsonString = JsonConvert.SerializeObject(Led);

				var r = Request.CreateResponse(HttpStatusCode.OK);
				r.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
				return r;
			}
		}

		/// <summary>
		/// Answers 409 Conflict when another voucher has the same series (Type is compared with
		/// VoucherSeriesId), reference number, bill-to ledger and date, and 200 OK otherwise. When
		/// VoucherId is given, that voucher is excluded, so saving an edited voucher does not
		/// collide with its stored row.
		/// </summary>
		public HttpResponseMessage SameSupplyVoucher(string BillTo, string InvoiceNo, string Type, string VoucherId, int Date)
		{

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var voucherD = new List<Voucher>();
				if (String.IsNullOrEmpty(VoucherId))
				{
					voucherD = cnn.Query<Voucher>("Select * FROM Vouchers where Vouchers.VoucherSeriesId = @Type and ReferenceNumber = @InvoiceNo and Ledger_Id = @BillTo and Vouchers.VoucherDate = @Date", new { Type, InvoiceNo, BillTo, Date }, null, true).ToList();
				}
				else
				{
					voucherD = cnn.Query<Voucher>("Select * FROM Vouchers where Vouchers.VoucherSeriesId = @Type and ReferenceNumber = @InvoiceNo and Ledger_Id = @BillTo and Vouchers.VoucherDate = @Date and Id <> @VoucherId", new { Type, InvoiceNo, BillTo, Date, VoucherId }, null, true).ToList();
				}

				if (voucherD.Count > 0)
				{
					return Request.CreateResponse(HttpStatusCode.Conflict, "Already Exist");
				}
				return Request.CreateResponse(HttpStatusCode.OK, "OK");
			}
		}

		/// <summary>
		/// Answers 409 Conflict when any voucher in group MHO2 for this ledger already uses the
		/// reference number, whatever its date or its series within that group.
		/// </summary>
		public HttpResponseMessage SamePurReffNo(string BillTo, string InvoiceNo)
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var voucherD = cnn.Query<Voucher>("SELECT VoucherSeries.VoucherGroupId, Vouchers.Ledger_Id, Vouchers.ReferenceNumber " +
				$" FROM Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id " +
				$" WHERE(((VoucherSeries.VoucherGroupId) = 'MHO2') " +
				$"AND((Vouchers.Ledger_Id) = @BillTo) " +
				$"AND((Vouchers.ReferenceNumber) = @InvoiceNo)); ", new { BillTo, InvoiceNo }, null, true).ToList();

				if (voucherD.Count > 0)
				{
					return Request.CreateResponse(HttpStatusCode.Conflict, "Already Exist");
				}
				return Request.CreateResponse(HttpStatusCode.OK, "OK");
			}
		}

		/// <summary>
		/// Returns in A the running amount for sundry TDSHead. The ledger's footer rows in voucher
		/// group Type are ordered by date, then number, and the last row's BroughtDown plus Amount
		/// is taken; for example, BroughtDown 1000 and Amount 250 give 1250. With no rows A is 0.
		/// </summary>
		public HttpResponseMessage TDSBroughtDown(string Type, string BillTo, string TDSHead)
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var vouchers = cnn.Query<dynamic>("SELECT VoucherSeries.VoucherGroupId, Vouchers.Ledger_Id, VoucherFooters.Sundry_Id, Vouchers.VoucherDate, Vouchers.Number, (VoucherFooters.BroughtDown+VoucherFooters.Amount) AS Amount FROM " +
				$"VoucherFooters LEFT JOIN(Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id) ON VoucherFooters.Voucher_Id = Vouchers.Id WHERE(((VoucherSeries.VoucherGroupId) = @Type) " +
				$"AND((Vouchers.Ledger_Id) = @BillTo) AND((VoucherFooters.Sundry_Id) = @TDSHead)) " +
				$" ORDER BY Vouchers.VoucherDate, Vouchers.Number; ", new { Type, BillTo, TDSHead }, null, true).ToList();

				decimal A = 0;
				if (vouchers.Count > 0)
				{
					// The rows are dynamic, so Amount is converted to decimal at run time.
					// Ascending order makes the last row the latest voucher.
					A = vouchers.LastOrDefault().Amount;
				}

				return Request.CreateResponse(HttpStatusCode.OK, new { A });
			}
		}

		/// <summary>
		/// Looks up the remark of the reference adjustment (IsNew 1) with the given ReffNo, ledger
		/// and date. The reply carries an empty Remark when no reference is found, and otherwise
		/// the stored value, which may be null.
		/// </summary>
		public HttpResponseMessage AdjustmentRemarkDrareZa(string ReffNo, string LedgerId, int Dated)
		{
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				string remark = "";
				var ad = cnn.Query<Adjustment>($"Select * from Adjustments where ReffNo = @ReffNo and IsNew = 1" +
					$"and LedgerId = @LedgerId and Dated = @Dated", new { ReffNo, LedgerId, Dated }, null, true).FirstOrDefault();

				if (ad != null)
				{
					remark = ad.Remark;
				}

				return Request.CreateResponse(HttpStatusCode.OK, new { Remark = remark });
			}
		}

		/// <summary>
		/// Accepts only the three book flag columns that callers put into SQL text; the comparison
		/// is exact and case-sensitive, so a or Ab is rejected.
		/// </summary>
		private static bool IsBookColumn(string column)
		{
			return column == "A" || column == "B" || column == "AB";
		}

		/// <summary>
		/// Lists stock for the mode per batch, item and first three remarks, with closing quantity
		/// and weight. Because the remarks are part of the grouping, one batch with different
		/// remarks shows up as several entries.
		/// </summary>
		public HttpResponseMessage ItemBatchNo(string IsEdit, string Mode)
		{
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
			if (!IsBookColumn(Mode))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
			}

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var Stock = new List<ModReportItem>();
				Stock = cnn.Query<ModReportItem>($"SELECT StocksBooks.BatchNo, Items.Name,Items.VariantValue,Items.Alias, StocksBooks.ItemId as Id, StocksBooks.Remark1,StocksBooks.Remark2,StocksBooks.Remark3,SUM(StocksBooks.Quantity) AS ClosingQty, SUM(StocksBooks.Weight) AS ClosingWht FROM " +
					$" StocksBooks LEFT OUTER JOIN Vouchers ON StocksBooks.VoucherId = Vouchers.Id LEFT OUTER JOIN Items ON StocksBooks.ItemId = Items.Id WHERE " +
					$" Vouchers.Status > 0 AND StocksBooks.{Mode} = 1 " +
					$" GROUP BY StocksBooks.BatchNo, Items.Name, Items.Alias, StocksBooks.ItemId,Items.VariantValue,StocksBooks.Remark1,StocksBooks.Remark2,StocksBooks.Remark3", param: null, null, true).ToList();
				// With IsEdit "Y" every group is returned, including batches whose quantity nets
				// to zero; otherwise only groups with a nonzero closing quantity remain, negative
				// ones included.
				if (IsEdit == "Y")
				{
					Stock = Stock.ToList();
				}
				else
				{
					Stock = Stock.Where(o => o.ClosingQty != 0).ToList();
				}

				var jsonString = JsonConvert.SerializeObject(Stock);

				var r = Request.CreateResponse(HttpStatusCode.OK);
				r.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
				return r;
			}
		}

		/// <summary>
		/// Returns the godown ledgers as dynamic rows serialized straight to JSON, ordered by name.
		/// Unlike ItemStock, StocksBooks rows are not filtered by voucher status here.
		/// </summary>
		private HttpResponseMessage DistinctGodownId(string Mode)
		{
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
			if (!IsBookColumn(Mode))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
			}

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// The godowns that hold stock in this mode; the main godown (no GodownId) is added by the caller.
				var ledgers = cnn.Query($"SELECT Ledgers.Id, Ledgers.Name, Ledgers.Alias, Ledgers.Address1, Ledgers.Address2, Ledgers.Code, Ledgers.GSTIN, Ledgers.GroupId, Cities.Name AS City " +
					$"FROM Ledgers LEFT JOIN Cities ON Ledgers.City_Id = Cities.Id WHERE Ledgers.Id IN (SELECT DISTINCT GodownId FROM StocksBooks WHERE {Mode} = 1) ORDER BY Ledgers.Name").ToList();

				var r = Request.CreateResponse(HttpStatusCode.OK);
				r.Content = new StringContent(JsonConvert.SerializeObject(ledgers), Encoding.UTF8, "application/json");
				return r;
			}
		}

		/// <summary>
		/// Returns the distinct non-empty narrations of vouchers whose series is flagged for the
		/// mode, sorted, as objects with a Name property. The series filter also drops vouchers
		/// that have no matching series.
		/// </summary>
		private HttpResponseMessage DistinctNarration(string Mode)
		{
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
			if (!IsBookColumn(Mode))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
			}

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var narrations = cnn.Query<DistinctNarr>($"SELECT DISTINCT Vouchers.Narration AS Name FROM Vouchers LEFT JOIN VoucherSeries ON Vouchers.VoucherSeriesId = VoucherSeries.Id " +
					$"WHERE VoucherSeries.{Mode} = 1 AND Vouchers.Narration IS NOT NULL AND Vouchers.Narration <> '' ORDER BY Vouchers.Narration").ToList();

				var r = Request.CreateResponse(HttpStatusCode.OK);
				r.Content = new StringContent(JsonConvert.SerializeObject(narrations), Encoding.UTF8, "application/json");
				return r;
			}
		}

		/// <summary>
		/// Clears the opening balance of every ledger for the mode (BalanceA for A/Business, BalanceB
		/// otherwise) before new balances are carried forward, and rewrites the opening postings to match.
		/// </summary>
		private HttpResponseMessage UpdateLedgerBalance(string Mode)
		{
			// Mode is neither mapped nor checked here. A or Business clears BalanceA, and any
			// other value (Personal, Mix, AB or anything else) clears BalanceB, so only these two
			// literal column names ever reach the SQL.
			var column = Mode == "A" || Mode == "Business" ? "BalanceA" : "BalanceB";
			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				cnn.Execute($"Update Ledgers set {column} = 0");
				// All opening postings are removed, not only those of the cleared book, and are
				// rebuilt below from the balances that remain; a ledger with a nonzero value in
				// the other book therefore gets its opening back.
				cnn.Execute("Delete from AccountsBooks where VoucherId is null");
				var ledgers = cnn.Query<Ledger>("Select * from Ledgers where BalanceA <> 0 or BalanceB <> 0").ToList();
				foreach (var led in ledgers)
				{
					// Unlike AccountBook, each posting is inserted as soon as it is generated
					// rather than collected first.
					foreach (var A in Utility.WriteAccountBookOpening(cnn, led))
					{
						cnn.Execute($"Insert into AccountsBooks(A,AB,Amount,B,Dated,Id,Ledger_Id,Narration,OppositeLedger_Id,ReferenceNumber,Serial,VoucherId) values (@A,@AB,@Amount,@B,@Dated,@Id,@Ledger_Id,@Narration,@OppositeLedger_Id,@ReferenceNumber,@Serial,@VoucherId)", A);
					}
				}
			}
			return Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
		}

		/// <summary>
		/// Gives every adjusting entry (IsNew 0) of the mode the remark of the reference (IsNew 1) it
		/// adjusts, as AdjustmentRemarkDrareZa does for one entry.
		/// </summary>
		private HttpResponseMessage DrareZa(string Mode)
		{
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
			if (!IsBookColumn(Mode))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
			}

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				// Adjustments are selected by their own flag column for the mode.
				var ad = cnn.Query<Adjustment>($"Select * from Adjustments where {Mode} = 1").ToList();
				foreach (var a in ad.Where(o => o.IsNew == 0))
				{
					// The match uses ledger and ReffNo only, not Dated as DebitCreditLedger does;
					// when several references match, the first in list order supplies the remark.
					// A row is written only when its remark actually differs, so a run with few
					// changes issues few updates.
					var reference = ad.FirstOrDefault(o => o.IsNew == 1 && o.LedgerId == a.LedgerId && o.ReffNo == a.ReffNo);
					if (reference != null && reference.Remark != a.Remark)
					{
						cnn.Execute("Update Adjustments set Remark = @Remark where Id = @Id", new { reference.Remark, a.Id });
					}
				}
			}
			return Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
		}

		/// <summary>
		/// Sets the due date of every new reference made by a voucher to its date plus the ledger's
		/// DueDays, and gives each adjusting entry the due date of the reference it adjusts.
		/// </summary>
		private HttpResponseMessage DrareZaDueDays(string Mode)
		{
			// Reached through GetReports with Mode set to Business when the header was missing.
			Mode = Mode.Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
			if (!IsBookColumn(Mode))
			{
				return Request.CreateResponse(HttpStatusCode.BadRequest, "Invalid mode.");
			}

			using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
			{
				var ad = cnn.Query<Adjustment>($"Select * from Adjustments where {Mode} = 1").ToList();
				var ledgers = cnn.Query<Ledger>("Select Id, DueDays from Ledgers").ToList();
				// Only references made by a voucher and having a positive date are recomputed;
				// opening references and undated rows keep their stored DueDate, which the second
				// loop still copies.
				foreach (var a in ad.Where(o => o.IsNew == 1 && o.Voucher_Id != null && o.Dated > 0))
				{
					var ledger = ledgers.FirstOrDefault(o => o.Id == a.LedgerId);
					// ToDate turns the integer date into a DateTime, DueDays are added as calendar
					// days, and the result is stored back as a yyyyMMdd integer, so month and year
					// rollover come from DateTime. A ledger not found in the list adds 0 days, so
					// the due date equals the reference date. The new value is also set on the
					// in-memory object.
					a.DueDate = int.Parse(a.Dated.ToDate().AddDays(ledger != null ? ledger.DueDays : 0).ToString("yyyyMMdd"));
					cnn.Execute("Update Adjustments set DueDate = @DueDate where Id = @Id", a);
				}
				// This loop must follow the first one: it copies reference.DueDate from the same
				// in-memory objects and so sees the recomputed dates. Matching is by ledger and
				// ReffNo, and the first reference in list order wins. Unlike DrareZa, every
				// matched row is written even when its date is unchanged.
				foreach (var a in ad.Where(o => o.IsNew == 0))
				{
					var reference = ad.FirstOrDefault(o => o.IsNew == 1 && o.LedgerId == a.LedgerId && o.ReffNo == a.ReffNo);
					if (reference != null)
					{
						cnn.Execute("Update Adjustments set DueDate = @DueDate where Id = @Id", new { reference.DueDate, a.Id });
					}
				}
			}
			return Request.CreateResponse(HttpStatusCode.OK, "Save Successfully");
		}
	}
}
