/*
 * Accepts a Base64-encoded XML envelope by HTTP POST, deserializes it into ENVELOPE, and turns
 * each purchase voucher in it into rows in Vouchers, VoucherMetas, AccountsBooks and StocksBooks.
 * PostExport picks the handler from the route id and owns the connection. Purchase opens that
 * connection, reads series, numbering and item data with plain queries, creates any item it cannot
 * find, then writes each voucher with its lines and book entries in its own transaction. Voucher
 * numbers come from the current maxima in the database, so each committed voucher raises the base
 * for the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Xml;
using System.Xml.Serialization;
using BusinessLogic.Models;
using Newtonsoft.Json;
using Dapper;

namespace BusinessLogic.Controllers {
    /// <summary>
    /// Cross-origin calls are permitted from any origin, with any header and any method.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ImportTallyConnController : ApiController {

        /// <summary>
        /// Entry point that maps the route id to an import handler. A Base64 string that does not
        /// decode throws FormatException, which lands in the catch below like any other failure.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage PostExport(string id, [FromBody]string Base64File) {
            try {
                // The using disposes the connection on every return path, including the early
                // return from Purchase.
                using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request))) {
                    // "Purchase" is the only id handled, and the match is case-sensitive. Any
                    // other id falls through to the 204 response.
                    switch(id) {
                        case "Purchase":
                            // The decoded bytes are wrapped in a MemoryStream so the XML reader in
                            // Purchase can read them as a stream.
                            Stream stream = new MemoryStream(System.Convert.FromBase64String(Base64File));
                            return Purchase(conn, stream);
                    }
                    // The unknown-id message is passed in as content, but the status is 204 No
                    // Content.
                    return Request.CreateResponse(HttpStatusCode.NoContent, id + " report does not exist.");
                }
            }
            catch (Exception x) {
                // The full exception is written to the trace log, while the client receives only a
                // generic 500 text.
                System.Diagnostics.Trace.TraceError(x.ToString());
                return Request.CreateResponse(HttpStatusCode.InternalServerError, "An error occurred while processing the request.");
            }
        }

        /// <summary>
        /// Imports every Purchase voucher in the envelope and commits each one separately, so
        /// vouchers committed before a failure stay in the database. The connection must be
        /// unopened when it is passed in, because this method opens it.
        /// </summary>
        public HttpResponseMessage Purchase(IDbConnection conn, Stream stream) {
            ENVELOPE Envelope = new ENVELOPE();
            XmlSerializer serializer = new XmlSerializer(Envelope.GetType());
            using (StringWriter textWriter = new StringWriter()) {
                // DTDs are skipped and no external resources are resolved while the XML is read
                // into ENVELOPE.
                Envelope = (ENVELOPE)serializer.Deserialize(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));
            }
            conn.Open();
            // Only messages that carry a voucher whose VOUCHERTYPENAME is exactly "Purchase" are
            // imported. Other messages are passed over silently.
            foreach (clsTALLYMESSAGE tallymessage in Envelope.BODY.IMPORTDATA.REQUESTDATA.Where(o => o.VOUCHER != null && o.VOUCHER.VOUCHERTYPENAME == "Purchase")) {
                if(tallymessage.VOUCHER != null) {
                    var v = new Voucher();
                    // The series id is fixed, and the branch used for numbering is read from that
                    // series.
                    v.VoucherSeriesId = "MHO2";
                    v.Branch_Id = conn.ExecuteScalar<string>("Select top 1 Branch_Id from VoucherSeries where Id = '" + v.VoucherSeriesId + "'");
                    // NumId is one more than the highest NumId in the branch, with isnull giving 0
                    // when the branch has no vouchers. For example, a maximum of 41 gives NumId 42
                    // and Id equal to the branch id followed by "42".
                    var mnid = conn.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Vouchers where Branch_Id = '" + v.Branch_Id + "'");
                    v.NumId = mnid + 1;
                    v.Id = v.Branch_Id + v.NumId.ToString();
                    // EntryDate and EntryTime are the server's local clock, written as digit
                    // strings and converted to integers. A time of 14:05:09 becomes 140509.
                    v.EntryDate = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
                    v.EntryTime = Convert.ToInt32(DateTime.Now.ToString("HHmmss"));
                    // Takes whichever row the database returns first from UserInfoes, since the
                    // query has no ORDER BY.
                    v.EnteredBy = conn.ExecuteScalar<string>("Select top 1 Id from UserInfoes");
                    // DATE must be all digits, or int.Parse throws and the request ends with a
                    // 500.
                    v.VoucherDate = int.Parse(tallymessage.VOUCHER.DATE);
                    // Number restarts for each series and voucher date. It is the highest Number
                    // already stored for that pair plus one, or 1 when none exists.
                    var mnum = conn.ExecuteScalar<int>("Select  isnull(max(Number),0) as MaxId from Vouchers where VoucherSeriesId = '" + v.VoucherSeriesId + "' and VoucherDate = " + v.VoucherDate);
                    v.Number = mnum + 1;
                    v.ReferenceNumber = tallymessage.VOUCHER.REFERENCE;
                    v.FormatedNumber = v.ReferenceNumber;
                    v.Ledger_Id = "MHO173";
                    v.Dated = int.Parse(tallymessage.VOUCHER.DATE);
                    int srl = 1;
                    
                    foreach(var entry in tallymessage.VOUCHER.ALLINVENTORYENTRIES_LIST) {  
                        var meta = new VoucherMeta();
                        meta.VoucherId = v.Id;
                        // Serial and the line Id are set only when GridNumber is 0. Serials then
                        // run 1, 2, 3 within the voucher, giving line ids such as "<voucher
                        // id>|1".
                        if(meta.GridNumber == 0) {
                            meta.Serial = srl++;
                            meta.Id = v.Id + "|" + meta.Serial.ToString();
                        }
                        // Only the first space-separated token of ACTUALQTY is parsed. " 10 Nos"
                        // trims to "10 Nos" and parses to 10. A token that is not a number throws.
                        meta.Quantity = decimal.Parse(entry.ACTUALQTY.Trim().Split(' ').First());
                        meta.StockQuantity = decimal.Parse(entry.ACTUALQTY.Trim().Split(' ').First());
                        // Items are matched by name without regard to case, because both sides are
                        // lowercased.
                        meta.ItemId = conn.ExecuteScalar<string>("SELECT Id FROM Items where Lower(Name) = @name;", new { name = entry.STOCKITEMNAME.ToLower() });
                        if(string.IsNullOrEmpty(meta.ItemId)) {
                            var item = new Item();
                            item.Name = entry.STOCKITEMNAME;
                            item.TaxCategoryId = "MHO1";
                            item.MaintainStock = true;
                            var items = new List<Item>();
                            items.Add(item);
                            // The new item is handed to Utility.FitItem before it is inserted. Its
                            // Id is read back from the item object afterwards.
                            Utility.FitItem(conn, items);

                            var isc = @"INSERT INTO [Items]([Alias],[BoxQuantity],[BoxType],[Branch_Id],[CommissionPercentage],[CommissionRate],[ContainerId],[Cost],[DepartmentId], [EnteredBy], [GodownLedgerId],[HSNCode],  [Id],[ItemClubId],[ItemCode],[ItemGroup1],[ItemGroup2] ,[ItemGroup3],[ItemGroup4],[MRP],[MaintainStock],[MaxLevel],[MinLevel],[Name], [NumId], [PurchaseDiscount1Value],[PurchaseDiscount2Value],[PurchaseDiscount3Value],[PurchaseRate],[Rate1],[Rate2],[Rate3],[Rate4],[Rate5],[RateDivider],[RateOn],[SaleDiscount1Value],[SaleDiscount2Value],[SaleDiscount3Value],[SaleRate],[Skucode],[SquareFeet],[SquareMetres],[Status],[TaxCategoryId],[TransportWeight],[UOM],[Variant],[VariantValue]) VALUES (@Alias,@BoxQuantity,@BoxType,@Branch_Id,@CommissionPercentage,@CommissionRate,@ContainerId,@Cost,@DepartmentId, @EnteredBy, @GodownLedgerId,@HSNCode,  @Id,@ItemClubId,@ItemCode,@ItemGroup1,@ItemGroup2 ,@ItemGroup3,@ItemGroup4,@MRP,@MaintainStock,@MaxLevel,@MinLevel,@Name, @NumId, @PurchaseDiscount1Value,@PurchaseDiscount2Value,@PurchaseDiscount3Value,@PurchaseRate,@Rate1,@Rate2,@Rate3,@Rate4,@Rate5,@RateDivider,@RateOn,@SaleDiscount1Value,@SaleDiscount2Value,@SaleDiscount3Value,@SaleRate,@Skucode,@SquareFeet,@SquareMetres,@Status,@TaxCategoryId,@TransportWeight,@UOM,@Variant,@VariantValue)";
                            // This insert runs outside the voucher transaction, so a created item
                            // is committed even if the voucher write fails later.
                            conn.Execute(isc, items.FirstOrDefault());
                            meta.ItemId = items.FirstOrDefault().Id;
                        }
                        // The purchase ledger comes from the item's tax category. The LEFT JOIN
                        // yields a null ledger when the item has no matching category.
                        meta.Ledger_Id = conn.ExecuteScalar<string>("SELECT TaxCategories.PurLedgerId FROM Items LEFT JOIN TaxCategories ON Items.TaxCategoryId = TaxCategories.Id where Items.Id = '" + meta.ItemId + "';");
                        meta.TaxCategoryId = conn.ExecuteScalar<string>("Select TaxCategoryId from Items where Id = '" + meta.ItemId + "'");
                        v.Metas.Add(meta);
                    }
                    // The debit ledger is taken from the first line. A voucher with no inventory
                    // entries makes FirstOrDefault return null, and the resulting exception ends
                    // the request with a 500.
                    v.DebitLedgerId = v.Metas.FirstOrDefault().Ledger_Id;
                    v.CreditLedgerId = v.Ledger_Id;
                    // The series and its group are attached to the voucher before the book writers
                    // run, so they receive the voucher with both loaded. A missing series row
                    // makes the next line throw.
                    v.VoucherSeriesNav = conn.Query<VoucherSeries>("Select * from VoucherSeries where Id = '" + v.VoucherSeriesId + "'").FirstOrDefault();
                    v.VoucherSeriesNav.VoucherGroupNav = conn.Query<VoucherGroup>("Select * from VoucherGroups where Id = '" + v.VoucherSeriesNav.VoucherGroupId + "'").FirstOrDefault();
                    v.Accounts = Utility.WriteAccountBook(conn, v, null);
                    v.Stocks = Utility.WriteStockBook(v, null);
                    // The voucher, its lines and its account and stock book rows are written
                    // together. If any insert throws, the transaction is disposed without Commit
                    // and that voucher's rows are rolled back.
                    using (IDbTransaction tx = conn.BeginTransaction()) {
                        conn.Execute("Insert into Vouchers(AcknowledgementDate,AcknowledgementNumber,Agent,Amount,ApprovedBy,Branch_Id,CashAddress1,CashAddress2,CashCity,CashCustomerName,CashMobile,CashPartyId,CashPincode,CashState,CreditLedgerId,Dated,DebitLedgerId,DispatchFrom,EInvoiceJson,EWayBillJson,EnteredBy,EntryDate,EntryTime,EwayBill,FormatedNumber,IEPortId,Id,IncludingTax,Irn,IsDirect,LedgerId2,Ledger_Id,LiftingDate,MOP,ManualRoundOff,Narration,NumId,Number,OrderId,OrderId2,Other1,Other10,Other2,Other3,Other4,Other5,Other6,Other7,Other8,Other9,RCM,ReferenceNumber,RoundOff,SalesManId,Status,TDS,TotalQuantity,TotalWeight,TransportDocDate,TransportDocNumber,TransportFreightType,TransportVehicleNumber,TransporterId,UploadFile,VoucherDate,VoucherSeriesId) values (@AcknowledgementDate,@AcknowledgementNumber,@Agent,@Amount,@ApprovedBy,@Branch_Id,@CashAddress1,@CashAddress2,@CashCity,@CashCustomerName,@CashMobile,@CashPartyId,@CashPincode,@CashState,@CreditLedgerId,@Dated,@DebitLedgerId,@DispatchFrom,@EInvoiceJson,@EWayBillJson,@EnteredBy,@EntryDate,@EntryTime,@EwayBill,@FormatedNumber,@IEPortId,@Id,@IncludingTax,@Irn,@IsDirect,@LedgerId2,@Ledger_Id,@LiftingDate,@MOP,@ManualRoundOff,@Narration,@NumId,@Number,@OrderId,@OrderId2,@Other1,@Other10,@Other2,@Other3,@Other4,@Other5,@Other6,@Other7,@Other8,@Other9,@RCM,@ReferenceNumber,@RoundOff,@SalesManId,@Status,@TDS,@TotalQuantity,@TotalWeight,@TransportDocDate,@TransportDocNumber,@TransportFreightType,@TransportVehicleNumber,@TransporterId,@UploadFile,@VoucherDate,@VoucherSeriesId)", v, tx);
                        foreach (var meta in v.Metas) {
                            conn.Execute("Insert into VoucherMetas(IPer,Amount,Amount2,BatchNo,Bharti,BoxQuantity,CAmt,CLedgerId,CPer,CommissionAt,CommissionPer,ComputeQuantity,DORate,Dated,FreeQuantity,FreeWeight,GST,GodownLedger_Id,GridAmount,GridNumber,HSNCode,IAmt,ILedgerId,Id,IsService,ItemId,LedgerId2,Ledger_Id,LessWeight,MRP,MultiWeight,Packing,Quantity,Rate,Rate2,RateDis,RateDivider,RateOn,RatePer,Rebate1,Rebate1Amount,Rebate1Nature,Rebate1Type,Rebate2,Rebate2Amount,Rebate2Nature,Rebate2Type,Rebate3,Rebate3Amount,Rebate3Nature,Rebate3Type,ReferenceNumber,Remark,Remark2,Remark3,SAmt,SLedgerId,SPer,Serial,StockQuantity,StockWeight,Sundry2Amount,SundryAmount,TAmt,TDSAmt,TDSPer,TPer,TaxCategoryId,TaxableAmount,UOM,VariantValue,VoucherId,Weight) values (@IPer,@Amount,@Amount2,@BatchNo,@Bharti,@BoxQuantity,@CAmt,@CLedgerId,@CPer,@CommissionAt,@CommissionPer,@ComputeQuantity,@DORate,@Dated,@FreeQuantity,@FreeWeight,@GST,@GodownLedger_Id,@GridAmount,@GridNumber,@HSNCode,@IAmt,@ILedgerId,@Id,@IsService,@ItemId,@LedgerId2,@Ledger_Id,@LessWeight,@MRP,@MultiWeight,@Packing,@Quantity,@Rate,@Rate2,@RateDis,@RateDivider,@RateOn,@RatePer,@Rebate1,@Rebate1Amount,@Rebate1Nature,@Rebate1Type,@Rebate2,@Rebate2Amount,@Rebate2Nature,@Rebate2Type,@Rebate3,@Rebate3Amount,@Rebate3Nature,@Rebate3Type,@ReferenceNumber,@Remark,@Remark2,@Remark3,@SAmt,@SLedgerId,@SPer,@Serial,@StockQuantity,@StockWeight,@Sundry2Amount,@SundryAmount,@TAmt,@TDSAmt,@TDSPer,@TPer,@TaxCategoryId,@TaxableAmount,@UOM,@VariantValue,@VoucherId,@Weight)", meta, tx);
                        }
                        foreach (var book in v.Accounts) {
                            conn.Execute("Insert into AccountsBooks(A,AB,Amount,B,Dated,Id,Ledger_Id,Narration,OppositeLedger_Id,ReferenceNumber,Serial,VoucherId) values (@A,@AB,@Amount,@B,@Dated,@Id,@Ledger_Id,@Narration,@OppositeLedger_Id,@ReferenceNumber,@Serial,@VoucherId)", book, tx);
                        }
                        foreach (var book in v.Stocks) {
                            conn.Execute("Insert into StocksBooks(A,AB,Amount,B,BatchNo,GodownId,Id,ItemId,Quantity,Remark1,Remark2,Remark3,Remark4,Remark5,Serial,VoucherId,Weight) values (@A,@AB,@Amount,@B,@BatchNo,@GodownId,@Id,@ItemId,@Quantity,@Remark1,@Remark2,@Remark3,@Remark4,@Remark5,@Serial,@VoucherId,@Weight)", book, tx);
                        }
                        tx.Commit();
                    }
                }
                
            }

            // Returns 200 with no body once every matching voucher has been committed, including
            // when there were none to import.
            var msg = Request.CreateResponse(HttpStatusCode.OK);
            return msg;
        }
    }
}
