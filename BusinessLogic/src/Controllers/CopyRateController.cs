/*
 * Serves copy-rate rules over HTTP: it lists them with the names of their related records, returns
 * one by id, and applies every rule to the matching items to recompute a target rate from a source
 * rate. Listing turns OData-style operators in the caller's filter into SQL, checks the filter and
 * ordering, runs one joined query and then pages in memory. Patching loads all rules and all items
 * into memory and computes new rates on those item objects. It then writes every rule and every
 * item back with one UPDATE per row. Each action opens its own connection from a connection string
 * chosen per request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Linq.Dynamic.Core;
using Newtonsoft.Json;
using BusinessLogic.Models;
using Dapper;
using System.Net;
using System.Net.Http;

namespace BusinessLogic.Controllers
{
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  public class CopyRateController : ApiController
  {
    // GET: CopyRates
    public HttpResponseMessage GetCopyRates(string select = "*", string where = "Status=1", string orderby = "ItemName", int take = 0, int skip = 0)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        where = where.Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ")
                 .Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ")
                 .Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

        // The filter and ordering are checked together against the listed computed column names
        // and the CopyRate type, and a false result returns 400 before any query runs.
        if (!Utility.IsFilter(new[] { where, orderby }, "ItemGroupsName,ItemGroup2Name,ItemGroup3Name,ItemGroup4Name,ItemsName,TaxCategoriesName,BranchesName,UserInfoesName,ItemClubsName", typeof(CopyRate)))
        {
          return Request.CreateResponse(HttpStatusCode.BadRequest);
        }
        // The outer select wraps the subquery so the filter and ordering can use the computed Name
        // columns. A correlated subselect that finds no matching row yields NULL for that name.
        var queryStringJoin = @"Select rec.*, rec.ItemGroupsName, rec.ItemGroup2Name,rec.ItemGroup3Name,rec.ItemGroup4Name,rec.ItemsName,rec.TaxCategoriesName,rec.BranchesName,rec.UserInfoesName,rec.ItemClubsName  from (SELECT CopyRates.*, (select ItemGroups.Name from ItemGroups where CopyRates.ItemGroup1 = ItemGroups.Id ) ItemGroupsName, (select ItemGroup2.Name from ItemGroup2 where CopyRates.ItemGroup2 = ItemGroup2.Id) AS ItemGroup2Name, (select ItemGroup3.Name from ItemGroup3 where CopyRates.ItemGroup3 = ItemGroup3.Id)  AS ItemGroup3Name,(select ItemGroup4.Name from ItemGroup4 where CopyRates.ItemGroup4 = ItemGroup4.Id) AS ItemGroup4Name,(select Items.Name from Items where CopyRates.ItemId = Items.Id)  AS ItemsName,(select TaxCategories.Name from TaxCategories where CopyRates.TaxCategoryId = TaxCategories.Id )AS TaxCategoriesName, (select Branches.Name from Branches where CopyRates.Branch_Id = Branches.Id)  AS BranchesName,(select UserInfoes.Name from UserInfoes where CopyRates.EnteredBy = UserInfoes.Id) AS UserInfoesName,(select ItemClubs.Name from ItemClubs where CopyRates.ItemClubId = ItemClubs.Id) AS ItemClubsName from CopyRates) as rec where " + where + " order by " + orderby + " ";
        // Every row that matches is read before paging, so skip and take do not reduce the
        // database work.
        List<dynamic> copyRates = db.Query<dynamic>(queryStringJoin).ToList();

        // A take of 0, the default, or a negative take returns all rows and ignores skip. For
        // example, skip=20 and take=10 return rows 21 to 30 of the ordered result.
        if (take > 0)
        {
          copyRates = copyRates.Skip(skip).Take(take).ToList();
        }
        // The dynamic rows serialize with their column names as JSON keys.
        string json = JsonConvert.SerializeObject(copyRates);
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;

      }
    }

    // GET: CopyRate/5
    [ResponseType(typeof(CopyRate))]
    public HttpResponseMessage GetCopyRate(string id)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        var queryString = @"Select * from CopyRates where Id = @Id";
        // FirstOrDefault gives null when no row has this id, so the response is the JSON text null
        // with status 200.
        var fields = db.Query<CopyRate>(queryString, new { Id = id }).FirstOrDefault();
        string json = JsonConvert.SerializeObject(fields);
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;

      }
    }


    protected override void Dispose(bool disposing)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        if (disposing)
        {
          db.Dispose();
        }
        // Passes the disposing flag on to the ApiController base so its own cleanup still runs.
        base.Dispose(disposing);
      }
    }

    // PATCH: CopyRate

    [ResponseType(typeof(CopyRate))]
    public HttpResponseMessage PatchCopyRate()
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        // All rules are read, whatever their Status.
        string queryString = @"Select * from CopyRates";
        List<CopyRate> copyRates = db.Query<CopyRate>(queryString).ToList();

        queryString = @"Select * from Items";
        // Items are loaded once, and the rates computed below are written onto these same objects,
        // which are saved at the end.
        List<Item> items = db.Query<Item>(queryString).ToList();
        if (copyRates.Count > 0)
        {
          foreach (CopyRate copyRate in copyRates)
          {
            // Builds a System.Linq.Dynamic.Core predicate with double-quoted string literals,
            // adding one equality for each non-empty rule field and joining them with " and ". For
            // example, ItemGroup1 "G1" and Variant "V" give ItemGroup1 = "G1" and Variant = "V".
            // The rule's ItemName is compared with the item's Name.
            string where = "";
            if (!string.IsNullOrEmpty(copyRate.ItemGroup1))
            {
              where = where + "ItemGroup1 = \"" + copyRate.ItemGroup1 + "\"";
            }

            if (!string.IsNullOrEmpty(copyRate.ItemGroup2))
            {
              if (where != "") where += " and ";
              where = where + "ItemGroup2 = \"" + copyRate.ItemGroup2 + "\"";
            }
            if (!string.IsNullOrEmpty(copyRate.ItemGroup3))
            {
              if (where != "") where += " and ";
              where = where + "ItemGroup3 = \"" + copyRate.ItemGroup3 + "\"";
            }
            if (!string.IsNullOrEmpty(copyRate.ItemGroup4))
            {
              if (where != "") where += " and ";
              where = where + "ItemGroup4 = \"" + copyRate.ItemGroup4 + "\"";
            }
            if (!string.IsNullOrEmpty(copyRate.ItemName))
            {
              if (where != "") where += " and ";
              where = where + "Name = \"" + copyRate.ItemName + "\"";
            }
            if (!string.IsNullOrEmpty(copyRate.TaxCategoryId))
            {
              if (where != "") where += " and ";
              where = where + "TaxCategoryId = \"" + copyRate.TaxCategoryId + "\"";
            }
            if (!string.IsNullOrEmpty(copyRate.Variant))
            {
              if (where != "") where += " and ";
              where = where + "Variant = \"" + copyRate.Variant + "\"";
            }
            if (!string.IsNullOrEmpty(copyRate.ItemClubId))
            {
              if (where != "") where += " and ";
              where = where + "ItemClubId = \"" + copyRate.ItemClubId + "\"";
            }

            List<Item> xItems = items.AsQueryable().Where(where).ToList();

            if (xItems.Count > 0)
              {
                // The filter is evaluated again on the shared items list, so the rates are set on
                // the objects that are later saved.
                foreach (Item xItem in items.AsQueryable().Where(where))
                {

                  // RateFrom holds the name of an Item property, which is read at runtime and
                  // converted to decimal.
                  decimal value = Dynamitey.Dynamic.InvokeGet(xItem, copyRate.RateFrom);
                  // A source rate of zero skips the formula, and zero is written to the target
                  // property instead.
                  if (value != 0)
                  {
                    decimal variantValue = xItem.VariantValue;
                    decimal transportWeight = xItem.TransportWeight;
                    // Each percentage applies to the running value, so the order of these steps
                    // changes the result. With a source of 100, Discount1 10, Tax 5 and Profit 20,
                    // and every other field 0: 100 becomes 90, then 94.5, then 113.4.
                    value += copyRate.Insurance;
                    value -= copyRate.Rebate * variantValue;
                    value -= value * copyRate.Discount1 / 100;
                    value += value * copyRate.Tax / 100;
                    value -= value * copyRate.Discount2 / 100;
                    value -= copyRate.Rebate2 * variantValue;
                    // Freight is per unit of TransportWeight only when On is exactly "Weight". Any
                    // other value uses VariantValue.
                    if (copyRate.On == "Weight")
                    {
                      value += copyRate.Freight * transportWeight;
                    }
                    else
                    {
                      value += copyRate.Freight * variantValue;
                    }
                    value += value * copyRate.Profit / 100;


                    // Rounding picks how the value is stored. A Rounding text that matches none of
                    // these branches leaves the item's target rate unchanged.
                    if (copyRate.Rounding == "As Actual")
                    {
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, value);
                    }
                    else if (copyRate.Rounding == "Round Down")
                    {
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, Math.Floor(value));
                    }
                    else if (copyRate.Rounding == "Round Up")
                    {
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, Math.Ceiling(value));
                    }
                    else if (copyRate.Rounding == "RoundOff")
                    {
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, value.Round(2));
                    }
                    else if (copyRate.Rounding == "Round Up/10 p")
                    {
                      // Rounds up to the next 0.1. For example, 12.34 becomes 123.4, then 124,
                      // then 12.4.
                      value = value *10;
                      value = Math.Ceiling(value);
                      value = value / 10;
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, value);
                    }
                    else if (copyRate.Rounding == "Round Up/5 p")
                    {
                      // Rounds up to the next multiple of 0.05. For example, 12.31 / 0.05 = 246.2,
                      // which becomes 247, and 247 × 0.05 = 12.35.
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, Math.Ceiling(value/0.05m) * 0.05m);
                    }
                    else if (copyRate.Rounding == "Round Up/10 Rs.")
                    {
                      // Rounds up to the next multiple of 10. For example, 113.4 becomes 11.34,
                      // then 12, then 120.
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, Math.Ceiling(value / 10) * 10);
                    }
                    else if (copyRate.Rounding == "Round Up/5 Rs.")
                    {
                      // Rounds up to the next multiple of 5. For example, 113.4 / 5 = 22.68, which
                      // becomes 23, and 23 × 5 = 115.
                      Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, Math.Ceiling(value / 5) * 5);

                    }

                  }
                  else
                  {
                    Dynamitey.Dynamic.InvokeSet(xItem, copyRate.RateTo, value);

                  }
                }
              }
            
          }
        }
        // The rules are written back as they were read, and every item is saved, including items
        // no rule matched. Each UPDATE runs on its own with no enclosing transaction, so an error
        // partway through keeps the rows already written.
        try
        {
          foreach (CopyRate copyRate in copyRates)
          {
            string queryxString = @" Update [CopyRates] set [Branch_Id]=@Branch_Id,[Discount1]=@Discount1,[Discount2]=@Discount2,[EnteredBy]=@EnteredBy,[Freight]=@Freight,[Insurance]=@Insurance,[ItemClubId]=@ItemClubId,[ItemGroup1]=@ItemGroup1,[ItemGroup2]=@ItemGroup2,[ItemGroup3]=@ItemGroup3,[ItemGroup4]=@ItemGroup4,[ItemId]=@ItemId,[ItemName]=@ItemName,[NumId]=@NumId,[On]=@On,[Profit]=@Profit,[RateFrom]=@RateFrom,[RateTo]=@RateTo,[Rebate]=@Rebate,[Rebate2]=@Rebate2,[Rounding]=@Rounding,[Status]=@Status,[Tax]=@Tax,[TaxCategoryId]=@TaxCategoryId,[Variant]=@Variant where Id = @Id";
            db.Execute(queryxString, copyRate);
          }
          foreach (Item item in items)
          {
            string queryxString = @" Update Items set Alias=@Alias,BoxQuantity=@BoxQuantity,BoxType=@BoxType,CommissionPercentage=@CommissionPercentage,CommissionRate=@CommissionRate,ContainerId=@ContainerId,Cost=@Cost,DepartmentId=@DepartmentId,EnteredBy=@EnteredBy,GodownLedgerId=@GodownLedgerId,HSNCode=@HSNCode,ItemClubId=@ItemClubId,ItemCode=@ItemCode,ItemGroup1=@ItemGroup1,ItemGroup2=@ItemGroup2,ItemGroup3=@ItemGroup3,ItemGroup4=@ItemGroup4,MRP=@MRP,MaintainStock=@MaintainStock,MaxLevel=@MaxLevel,MinLevel=@MinLevel,Name=@Name,PurchaseDiscount1Value=@PurchaseDiscount1Value,PurchaseDiscount2Value=@PurchaseDiscount2Value,PurchaseDiscount3Value=@PurchaseDiscount3Value,PurchaseRate=@PurchaseRate,Rate1=@Rate1,Rate2=@Rate2,Rate3=@Rate3,Rate4=@Rate4,Rate5=@Rate5 ,RateDivider=@RateDivider,RateOn=@RateOn,SaleDiscount1Value=@SaleDiscount1Value,SaleDiscount2Value=@SaleDiscount2Value,SaleDiscount3Value=@SaleDiscount3Value,SaleRate=@SaleRate,Skucode=@Skucode,SquareFeet=@SquareFeet,SquareMetres=@SquareMetres,Status=@Status,TaxCategoryId=@TaxCategoryId,TransportWeight=@TransportWeight,UOM=@UOM,Variant=@Variant,VariantValue=@VariantValue where Id = @Id";
            db.Execute(queryxString, item);
          }

        }
        catch (Exception ex)
        {
          // The error message comes from the exception two levels down if there is one, otherwise
          // from the first inner exception, otherwise from the exception itself.
          return Request.CreateResponse(HttpStatusCode.InternalServerError, (ex.InnerException?.InnerException ?? ex.InnerException ?? ex).Message);
        }

        // Success returns a fixed text message rather than the updated records.
        var result = Request.CreateResponse(HttpStatusCode.OK, "Done Successfully");
        return result;
      }
    }
         
  }
}
