/*
 * Serves create, read, update and delete HTTP endpoints over the Departments table through Dapper.
 * Each action opens its own SQL connection, using a connection string that Utility builds from the
 * request. Listing turns OData-style operators in the filter into SQL, has Utility.IsFilter check
 * the filter and ordering against Department, then queries, pages in memory and returns JSON. Put
 * and Post set EnteredBy from Utility.GetAuth, write through Utility, then read the row back with
 * GetDepartment so the response shows the stored values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;
using System.Linq.Dynamic;
using Newtonsoft.Json;
using BusinessLogic.Models;
using Dapper;

namespace BusinessLogic.Controllers
{
  [EnableCors(origins: "*", headers: "*", methods: "*")]
  public class DepartmentController : ApiController
    {
    // GET: Department
    public HttpResponseMessage GetDepartments(string select = "Id,Name", string where = "Status=1", string orderby = "Name", int take = 0, int skip = 0)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ")
                 .Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ")
                 .Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ") ;

        // If Utility.IsFilter rejects the translated filter or the ordering, the request gets a
        // 400 before any query runs.
        if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(Department)))
        {
          return Request.CreateResponse(HttpStatusCode.BadRequest);
        }
        var queryString = @"Select * from Departments where " + where + " order by "+ orderby + "";
        List<Department> departments = db.Query<Department>(queryString).ToList();

        // Paging happens after every matching row is fetched. The default take of 0 returns all
        // rows and ignores skip; take=10 with skip=20 returns rows 21 to 30 of the ordered list.
        if (take > 0)
        {
          departments = departments.Skip(skip).Take(take).ToList();
        }
        string json = JsonConvert.SerializeObject(departments);
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;

      }
    }

    // GET: Department/5
    [ResponseType(typeof(Department))]
    public HttpResponseMessage GetDepartment(string id)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        String queryString = "Select * from Departments where Id = @Id";
        // FirstOrDefault yields null when no row matches, which is sent as the JSON null with
        // status 200.
        var Dep = db.Query<Department>(queryString, new { Id = id }).FirstOrDefault();
        string json = JsonConvert.SerializeObject(Dep);
        HttpResponseMessage result = Request.CreateResponse(HttpStatusCode.OK);
        result.Content = new StringContent(json, Encoding.UTF8, "application/json");
        return result;

      }
    }


    // PUT: api/Department/5
    [ResponseType(typeof(Department))]
    public HttpResponseMessage PutDepartment(string id, Department departmentUI)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        // The route id must equal the Id in the body; a mismatch gets a 400 before anything is
        // written.
        if (id != departmentUI.Id)
        {
          return Request.CreateResponse(HttpStatusCode.BadRequest);
        }
        departmentUI.EnteredBy = Utility.GetAuth(Request, db);
        // When Utility.Update returns 0, the caller gets a 404 instead of the reread row.
        if (Utility.Update(db, "Departments", departmentUI) == 0)
        {
          return Request.CreateResponse(HttpStatusCode.NotFound);
        }
        return GetDepartment(id);
      }
    }

    // POST: api/Department
    [ResponseType(typeof(Department))]
    public HttpResponseMessage PostDepartment(Department department)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        department.EnteredBy = Utility.GetAuth(Request, db);
        // FitDepartment runs on the single department before the insert, and the reread uses its
        // Id as it stands after these calls.
        Utility.FitDepartment(db, new List<Department> { department });
        Utility.Insert(db, "Departments", department);
        return GetDepartment(department.Id);
      }
    }

    // DELETE: api/Department/5
    public HttpResponseMessage DeleteDepartment(string id)
    {
      // The existence check runs on its own connection, so an unknown id gets a 404 and a deleted
      // one gets its id echoed with 200.
      if (!DepartmentExists(id))
      {
        return Request.CreateResponse(HttpStatusCode.NotFound);
      }
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        db.Execute("Delete from Departments where Id = @id", new { id });
      }
      return Request.CreateResponse(HttpStatusCode.OK, id);
    }

    protected override void Dispose(bool disposing)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        if (disposing)
        {
          db.Dispose();
        }
        base.Dispose(disposing);
      }
    }

    private bool DepartmentExists(string id)
    {
      using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
      {
        // For an absent id the HAVING clause leaves no rows, and ExecuteScalar<Int32> then gives
        // 0, so the method returns false.
        string sQuery = @"SELECT Count(Id) AS Count FROM Departments GROUP BY Id HAVING Id = @Id";
        Int32 count = db.ExecuteScalar<Int32>(sQuery, new { Id = id });
        return count > 0;
      }

    }
  }
}
