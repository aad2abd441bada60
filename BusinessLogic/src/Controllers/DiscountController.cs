/*
 * Serves HTTP endpoints over the Discounts table: a filtered, ordered and paged list, a single
 * read by id, an update, an insert and a delete. Each action opens its own SQL connection from the
 * request's connection string and disposes of it when it returns. The list action turns an
 * OData-style where text into SQL, lets Utility.IsFilter vet the where and order texts, and then
 * queries a derived table that adds the names of linked item groups, items, ledger groups, ledgers
 * and branches. The insert builds its reply by calling the single-row read.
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
using System.Linq.Dynamic;
using Newtonsoft.Json;
using BusinessLogic.Models;
using Dapper;
using System.Net;
using System.Net.Http;

namespace BusinessLogic.Controllers
{
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  public class DiscountController : ApiController
  {
    // GET: Discount
    public HttpResponseMessage GetDiscount(string select = "Id,RebateValue,ItemGroupId,ItemId,Quantity,LedgerGroupId,LedgerId,Rate ", string where = "Status=1", string orderby = "Id", int take = 0, int skip = 0)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ")
                 .Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ")
                 .Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

        // Both texts are checked together against the listed extra names and the Discount type,
        // and a false result ends the request with 400 before any SQL runs.
        if (!Utility.IsFilter(new[] { where, orderby }, "rec.,ItemGroupsName,ItemsVariant,ItemsName,LedgerGroupsName,LedgersName,BranchesName", typeof(Discount)))
        {
          return Request.CreateResponse(HttpStatusCode.BadRequest);
        }
        // Wrapping Discounts in the derived table rec lets where and orderby refer to the
        // looked-up names as plain columns. A link with no matching row gives NULL for that name.
        var queryString = "select rec.*, rec.ItemGroupsName,rec.ItemsVariant,rec.ItemsName,rec.LedgerGroupsName,rec.LedgersName,rec.BranchesName from (SELECT Discounts.*,(select  ItemGroups.Name from ItemGroups where Discounts.ItemGroupId = ItemGroups.Id) AS ItemGroupsName,(select Items.Variant from Items where Discounts.ItemId = Items.Id) AS ItemsVariant, (select Items.Name from Items where Discounts.ItemId = Items.Id) AS ItemsName, (select LedgerGroups.Name from LedgerGroups where Discounts.LedgerGroupId = LedgerGroups.Id) AS LedgerGroupsName, (select Ledgers.Name from Ledgers where Discounts.LedgerId = Ledgers.Id ) AS LedgersName,(select  Branches.Name from Branches where Discounts.Branch_Id = Branches.Id ) AS BranchesName from Discounts) as rec  where " + where + " order by " + orderby + "; ";
        List<dynamic> discounts = db.Query<dynamic>(queryString).ToList();


        // Paging happens in memory after every matching row is read, and skip has no effect when
        // take is 0. Example: skip 20 and take 10 return rows 21 to 30.
        if (take > 0)
        {
          discounts = discounts.Skip(skip).Take(take).ToList();
        }
        string json = JsonConvert.SerializeObject(discounts, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;
      }
    }

    // GET: Discount/5
    public HttpResponseMessage GetDiscount(string id)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        String queryString = "Select * from Discounts where Id = @Id";
        // When no row has this id, FirstOrDefault gives null, which serializes to the JSON text
        // null with status 200.
        var Rebate = db.Query<Discount>(queryString, new { Id = id }).FirstOrDefault();
        string json = JsonConvert.SerializeObject(Rebate);
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;
      }
    }


    public HttpResponseMessage PutDiscount(string id, Discount RebateUI)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        // The body's Id must equal the route id, or the request gets 400 before the database is
        // read.
        if (id != RebateUI.Id)
        {
          return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        String queryString = "Select * from Discounts where Id = @Id";
        var Rebate = db.Query<Discount>(queryString, new { Id = id }).FirstOrDefault();
        if (Rebate == null)
        {
          return Request.CreateResponse(HttpStatusCode.NotFound);
        }

        // An empty string from the client clears the link to NULL, while any other value, null
        // included, is copied as it is.
        if (RebateUI.ItemGroupId == "")
        {
          Rebate.ItemGroupId = null;
        }
        else
        {
          Rebate.ItemGroupId = RebateUI.ItemGroupId;
        }

        if (RebateUI.ItemId == "")
        {
          Rebate.ItemId = null;
        }
        else
        {
          Rebate.ItemId = RebateUI.ItemId;
        }

        if (RebateUI.LedgerGroupId == "")
        {
          Rebate.LedgerGroupId = null;
        }
        else
        {
          Rebate.LedgerGroupId = RebateUI.LedgerGroupId;
        }

        if (RebateUI.LedgerId == "")
        {
          Rebate.LedgerId = null;
        }
        else
        {
          Rebate.LedgerId = RebateUI.LedgerId;
        }

        Rebate.RebateValue = RebateUI.RebateValue;
        Rebate.Quantity = RebateUI.Quantity;
        Rebate.Rate = RebateUI.Rate;

        try
        {
          // Branch_Id and Status come from the stored row loaded above, so an update never changes
          // them.
          String Ostr = "update Discounts set [Branch_Id]=@Branch_Id,[ItemGroupId]=@ItemGroupId,[ItemId]=@ItemId,[LedgerGroupId]=@LedgerGroupId,[LedgerId]=@LedgerId,[Quantity]=@Quantity,[Rate]=@Rate,[RebateValue]=@RebateValue,[Status]=@Status  Where Id=@Id";
          db.Execute(Ostr, Rebate);
        }
        catch (Exception ex)
        {
          // The exception message is sent back as the 500 body.
          return Request.CreateResponse(HttpStatusCode.InternalServerError, ex.Message);
        }
        var fields = new { Rebate.Id, Rebate.ItemGroupId, Rebate.ItemId, Rebate.LedgerGroupId, Rebate.LedgerId, Rebate.RebateValue, Rebate.Rate };
        string json = JsonConvert.SerializeObject(fields);
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;
      }
    }

    // POST: Discount
    public HttpResponseMessage PostDiscount(Discount rebate)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        // Utility.FitDiscount runs before the insert, and GetDiscount then re-reads the stored row
        // by rebate.Id, which must hold the new row's id by that point.
        Utility.FitDiscount(db, new List<Discount> { rebate });
        Utility.Insert(db, "Discounts", rebate);
        return GetDiscount(rebate.Id);
      }
    }

    // DELETE: Discount/5
    public HttpResponseMessage DeleteDiscount(string id)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        // Execute returns the number of rows deleted, so 0 means no row had this id and the reply
        // is 404.
        if (db.Execute("Delete from Discounts where Id = @id", new { id }) == 0)
        {
          return Request.CreateResponse(HttpStatusCode.NotFound);
        }
        return Request.CreateResponse(HttpStatusCode.OK, id);
      }
    }
    
    
  }
}
