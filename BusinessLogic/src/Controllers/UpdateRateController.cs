/*
 * Stores a new rate for an item in one of two places chosen by ToUpdate, which falls back to the
 * ControlRooms setting named 'Action On Rate Change'. "Update with Item Master" writes the rate
 * into the Items property named by the ledger's RateApplicable, or by the voucher series' when the
 * ledger has none. "Update with Ledger Master" creates or updates the Discounts row for the ledger
 * and item pair. Any other value changes nothing, and every path returns 200 with the same fixed
 * JSON string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Data;
using System.Web.Http.Cors;
using Dynamitey;
using BusinessLogic.Controllers;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UpdateRateController : ApiController
    {
        public HttpResponseMessage UpdateRate(string ItemId,string LedgerId,string SeriesId,string ToUpdate, decimal Rate)
        {
            using (IDbConnection conn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A blank ToUpdate is read from ControlRooms. If no row matches, it becomes null
                // and neither branch below runs.
                if (string.IsNullOrWhiteSpace(ToUpdate)){
                    ToUpdate = conn.ExecuteScalar<string>("Select SelectedValue from ControlRooms where Feature = 'Action On Rate Change'");
                }
                if (ToUpdate == "Update with Item Master"){
                    // key holds an Item property name. The ledger's RateApplicable wins, and the
                    // voucher series' value is used only when the ledger's is blank.
                    string key = "";
                    key=conn.ExecuteScalar<string>("Select top 1 RateApplicable from Ledgers where Id = @LedgerId", new { LedgerId });
                    if (string.IsNullOrWhiteSpace(key)){
                        key=conn.ExecuteScalar<string>("Select top 1 RateApplicable from VoucherSeries where Id = @SeriesId", new { SeriesId });
                    }
                    Item itemModified = conn.Query<Item>("Select * from Items where Id = @ItemId", new { ItemId }).FirstOrDefault();
                    // Dynamic.InvokeSet sets, at runtime, the property whose name is in key; for
                    // example, key "Rate2" with Rate 150 sets itemModified.Rate2 to 150.
                    Dynamic.InvokeSet(itemModified, key, Rate);

                    // The statement rewrites every listed column from itemModified, so the row
                    // gets back the values just read plus the one changed rate.
                    string saveItemQry = "update Items set " +
                                            " Alias=@Alias,BoxQuantity=@BoxQuantity,BoxType=@BoxType,CommissionPercentage=@CommissionPercentage," +
                                            " CommissionRate=@CommissionRate,ContainerId=@ContainerId,Cost=@Cost,DepartmentId=@DepartmentId," +
                                            " EnteredBy=@EnteredBy,GodownLedgerId=@GodownLedgerId,HSNCode=@HSNCode,ItemClubId=@ItemClubId,ItemCode=@ItemCode,ItemGroup1=@ItemGroup1,ItemGroup2=@ItemGroup2,ItemGroup3=@ItemGroup3,ItemGroup4=@ItemGroup4,MRP=@MRP,MaintainStock=@MaintainStock,MaxLevel=@MaxLevel,MinLevel=@MinLevel,Name=@Name,  " +
                                            " PurchaseDiscount1Value=@PurchaseDiscount1Value,PurchaseDiscount2Value=@PurchaseDiscount2Value,PurchaseDiscount3Value=@PurchaseDiscount3Value,PurchaseRate=@PurchaseRate,Rate1=@Rate1,Rate2=@Rate2,Rate3=@Rate3,Rate4=@Rate4,Rate5=@Rate5 ,RateDivider=@RateDivider,RateOn=@RateOn ," +
                                            " SaleDiscount1Value=@SaleDiscount1Value,SaleDiscount2Value=@SaleDiscount2Value,SaleDiscount3Value=@SaleDiscount3Value,SaleRate=@SaleRate,Skucode=@Skucode,SquareFeet=@SquareFeet,SquareMetres=@SquareMetres,Status=@Status,TaxCategoryId=@TaxCategoryId,TransportWeight=@TransportWeight,UOM=@UOM,Variant=@Variant,VariantValue=@VariantValue";

                    saveItemQry = saveItemQry + " WHERE Id = @ItemId ";
                    // DynamicParameters built from the item supplies every @column parameter.
                    // ItemId is added separately so the WHERE clause matches the requested id.
                    var itemParameters = new DynamicParameters(itemModified);
                    itemParameters.Add("ItemId", ItemId);
                    conn.Execute(saveItemQry, itemParameters);

                } else if (ToUpdate == "Update with Ledger Master"){
                    DiscountController discountController = new DiscountController();
                    // The count of existing Discounts rows for this ledger and item decides
                    // between insert and update.
                    int discountCount=conn.ExecuteScalar<int>("Select count(*) from Discounts where LedgerId = @LedgerId and ItemId = @ItemId", new { LedgerId, ItemId });
                    Discount discount;
                    if (discountCount==0){
                        discount=new Discount();
                        discount.LedgerId = LedgerId;
                        discount.ItemId = ItemId;
                        discount.Quantity = 0;
                        discount.RebateValue = 0;
                        discount.Rate = Rate;
                        discount.Status = 1;
                        List<Discount> arrDiscounts = new List<Discount>( ) { discount };
                        // FitDiscount runs on the list before the insert, and the insert reads
                        // Branch_Id, Id, NumId and the group ids from that same first element, so
                        // whatever FitDiscount leaves on it is stored.
                        Utility.FitDiscount(conn, arrDiscounts);
                        string qry = "INSERT INTO [Discounts]([Branch_Id],[Id],[ItemGroupId],[ItemId],[LedgerGroupId],[LedgerId],[NumId],[Quantity],[Rate],[RebateValue],[Status])"+
                        " VALUES (@Branch_Id,@Id,@ItemGroupId,@ItemId,@LedgerGroupId,@LedgerId,@NumId,@Quantity,@Rate,@RebateValue,@Status)";
                            conn.Execute(qry, arrDiscounts.FirstOrDefault());
                    } else{
                        // The existing Discounts row for the pair is loaded so that its Id can
                        // target the update.
                        discount=conn.Query<Discount>("Select * from Discounts where LedgerId = @LedgerId and ItemId = @ItemId", new { LedgerId, ItemId }).FirstOrDefault();         
                        discount.Rate = Rate;
                        // Only the Rate column changes; the other discount fields stay as they
                        // are.
                        string qry = @"update Discounts set [Rate]=@Rate  Where Id='"+ discount.Id + "'";
                        conn.Execute(qry,discount);
                    }
                }
                
                // The body is a fixed string literal serialized as a quoted JSON string; it does
                // not report the rate or which branch ran.
                string serializedResponse = JsonConvert.SerializeObject("ok qwertyui");
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(serializedResponse, Encoding.UTF8, "application/json");
                return response;
            }
         }
    }
}
