/*
 * CRUD endpoint for the Items table. GetItems returns every Items column plus names looked up from
 * branches, users, four item-group tables, containers, the godown ledger, departments, tax
 * categories and clubs. The rows are filtered and ordered by caller text after OData-style
 * translation and a Utility.IsFilter check. Put and Post stamp EnteredBy from Utility.GetAuth,
 * write the row, and answer by re-reading it with GetItem. Delete confirms the row exists, then
 * answers 409 while MergeController.InUse reports the item in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web.Http;
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System.Web.Http.Description;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors("*", "*", "*")]
    public class ItemController : ApiController
    {
        // GET: api/item
        public HttpResponseMessage GetItems(string select = "Id,Name,Alias,HSNCode,Variant", string where = "Items.Status=1", string orderby = "Items.Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").
                        Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").
                        Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").
                        Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").
                        Replace(" mod ", " % ");
                // Only where and orderby are checked, with "Items." passed as the extra allowance,
                // matching the Items.-prefixed defaults.
                if (!Utility.IsFilter(new[] { where, orderby }, "Items.", typeof(Item)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Each scalar subquery turns one foreign key into a display column such as
                // BranchesName or TaxCategoriesGST, giving NULL when nothing matches. The caller's
                // where and orderby apply to the outer Items query, which is why the defaults
                // carry the Items. prefix.
                var orders = db.Query(@"SELECT Items.*,(select Branches.Name from Branches where Items.Branch_Id = Branches.Id) AS BranchesName,(select  UserInfoes.Name from UserInfoes where Items.EnteredBy = UserInfoes.Id) AS UserInfoesName, (select ItemGroups.Name from ItemGroups where Items.ItemGroup1 = ItemGroups.Id) AS ItemGroupsName, (select ItemGroup2.Name from ItemGroup2 where Items.ItemGroup2 = ItemGroup2.Id)  AS ItemGroup2Name, (select ItemGroup3.Name from ItemGroup3 where Items.ItemGroup3 = ItemGroup3.Id)  AS ItemGroup3Name, (select ItemGroup4.Name from ItemGroup4 where  Items.ItemGroup4 = ItemGroup4.Id) AS ItemGroup4Name, (select Containers.Name  from Containers where Items.ContainerId = Containers.Id) AS ContainersName, (select Ledgers.Name from Ledgers where  Items.GodownLedgerId = Ledgers.Id) AS GodownName, (select Departments.Name  from Departments where Items.DepartmentId = Departments.Id) AS DepartmentsName,(select  TaxCategories.Name from TaxCategories where Items.TaxCategoryId = TaxCategories.Id) AS TaxCategoriesName,(select TaxCategories.GST from TaxCategories where Items.TaxCategoryId = TaxCategories.Id) AS TaxCategoriesGST, (select ItemClubs.Name from ItemClubs where  Items.ItemClubId = ItemClubs.Id ) AS ItemClubsName from Items where " + where + @" order by " + orderby).ToList();
                // Paging is done on the loaded list; take=0 keeps all rows.
                if (take > 0)
                {
                    orders = orders.Skip(skip).Take(take).ToList();
                }

                // ReferenceLoopHandling.Ignore makes the serializer skip a reference that points
                // back to an object it is already writing, instead of throwing.
                var itemString = JsonConvert.SerializeObject(orders, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(itemString, Encoding.UTF8, "application/json");

                return response;
            }
        }

        // GET: api/Items/5
        [ResponseType(typeof(BusinessLogic.Models.Item))]
        public HttpResponseMessage GetItem(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The row is typed as Item, so the JSON uses the model's property names; a missing
                // Id yields a 200 response whose body is null.
                var items = db.Query<Item>(@"Select * from Items where Id = @id", new { id }).FirstOrDefault();
                string itemString = JsonConvert.SerializeObject(items);
                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(itemString, Encoding.UTF8, "application/json");

                return response;
            }
        }

        // PUT: api/Items/5
        [ResponseType(typeof(Item))]
        public HttpResponseMessage PutItem(string id, Item itemUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route Id and the body Id must be equal strings, or the request is rejected
                // before any write.
                if (id != itemUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Any EnteredBy sent by the client is overwritten with what Utility.GetAuth
                // derives from this Request and connection.
                itemUI.EnteredBy = Utility.GetAuth(Request, db);
                // A zero row count from Utility.Update is taken to mean no row carries this Id.
                if (Utility.Update(db, "Items", itemUI) == 0)
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
                // GetItem opens a second connection, so the response shows the row as stored after
                // the update.
                return GetItem(id);
            }
        }

        // POST: api/Items
        [ResponseType(typeof(Item))]
        public HttpResponseMessage PostItem(Item item)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                item.EnteredBy = Utility.GetAuth(Request, db);
                // Utility.FitItem receives the item in a one-element list before the insert, and
                // the read-back below uses the Id the item holds after both calls.
                Utility.FitItem(db, new List<Item> { item });
                Utility.Insert(db, "Items", item);
                return GetItem(item.Id);
            }
        }

        // DELETE: api/Items/5
        public HttpResponseMessage DeleteItem(string id)
        {
            // The existence check opens its own connection before the one used for the delete.
            if (!ItemExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Deletion is refused with 409 and a message when MergeController.InUse, given
                // ItemReferences and this Id, returns true.
                if (MergeController.InUse(db, MergeController.ItemReferences, id))
                {
                    return Request.CreateResponse(HttpStatusCode.Conflict, new { Message = "The item is in use and can't be deleted." });
                }
                db.Execute("Delete from Items where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool ItemExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var query = @"SELECT Count(Id) AS Count FROM Items GROUP BY Id HAVING Id = @id";
                var count = db.ExecuteScalar<int>(query, new { id });
                return count > 0;
            }
        }
    }
}
