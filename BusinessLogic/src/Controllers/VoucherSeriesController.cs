/*
 * Provides create, read, update and delete over HTTP for voucher series rows. The list endpoint
 * builds SQL from client filter and sort text, can narrow it with a Mode header, joins group and
 * department names, checks the text, then pages in memory. Writes set EnteredBy from
 * Utility.GetAuth. When an update, insert or delete fails, VoucherSeriesExists decides between 404
 * and 409. Every method, including that helper, opens its own connection from the request.
 */
using BusinessLogic.Models;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Description;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VoucherSeriesController : ApiController
    {
        // GET: api/VoucherSeries
        public HttpResponseMessage GetVoucherSeries(string select = "*", string where = "VoucherSeries.Status=1", string orderby = "VoucherSeries.DisplayIndex,VoucherSeries.Name", int take = 0, int skip = 0)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ")
                .Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");
                // A Mode header adds a flag filter on top of the client's where text.
                if (Request.Headers.Contains("Mode"))
                {
                    // The replacements map Business to A, Personal to B and Mix to AB. Any other
                    // header value gives a code that the next check rejects, so no filter is
                    // added.
                    string codeType = Request.Headers.GetValues("Mode").FirstOrDefault().Replace("Business", "A").Replace("Personal", "B").Replace("Mix", "AB");
                    // For example, Mode: Mix appends " and AB = 1". This happens before IsFilter
                    // runs, so the added clause is checked along with the rest.
                    if (codeType == "A" || codeType == "B" || codeType == "AB")
                        where = where + " and " + codeType + " = 1";
                }
                // The prefixes VoucherSeries. and VoucherGroups. and both model types are passed
                // because the default where and orderby use qualified names like
                // VoucherSeries.Status.
                if (!Utility.IsFilter(new[] { where, orderby }, "VoucherSeries.,VoucherGroups.", typeof(VoucherSeries), typeof(VoucherGroup)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Dapper fills VoucherSeries members by column name, so VoucherGroupsName and
                // DepartmentsName reach the JSON only where the model has members with those
                // names.
                var models = db.Query<VoucherSeries>("SELECT VoucherSeries.*, VoucherGroups.Name as VoucherGroupsName, Departments.Name as DepartmentsName  FROM(VoucherSeries LEFT JOIN VoucherGroups ON VoucherSeries.VoucherGroupId = VoucherGroups.Id) LEFT JOIN Departments ON VoucherSeries.DepartmentId = Departments.Id where " + where + " order by " + orderby).ToList();
                if (take > 0)
                    models = models.Skip(skip).Take(take).ToList();
                string jsonString = JsonConvert.SerializeObject(models);
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            }
        }
        // GET: api/VoucherSeries/5
        [ResponseType(typeof(VoucherSeries))]
        public HttpResponseMessage GetVoucherSeries(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // A missing Id gives null from FirstOrDefault, which is sent as JSON null with
                // status 200.
                VoucherSeries voucherSeries = db.Query<VoucherSeries>("Select * from VoucherSeries where Id = @id", new { id }).FirstOrDefault();
                string jsonString = JsonConvert.SerializeObject(voucherSeries);
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            };
        }

        // PUT: api/VoucherSeries/5
        [ResponseType(typeof(void))]
        public HttpResponseMessage PutVoucherSeries(string id, VoucherSeries voucherSeriesUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The route id must equal the Id in the body. Otherwise the call returns 400
                // before any write.
                if (id != voucherSeriesUI.Id)
                {
                    
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // EnteredBy from the client is always replaced with the value from
                // Utility.GetAuth.
                voucherSeriesUI.EnteredBy = Utility.GetAuth(Request, db);
                // Every listed column is overwritten from the body, so fields the client leaves
                // out are stored as their default or null. Id is used only to find the row.
                string command = "Update VoucherSeries set A=@A,AB=@AB,Alias=@Alias,AllowExampted=@AllowExampted,B=@B,Branch_Id=@Branch_Id,CashCreditNature=@CashCreditNature, DepartmentId=@DepartmentId , DisplayIndex=@DisplayIndex ,  EnteredBy=@EnteredBy ,  FooterSetting=@FooterSetting , MinimumWidth=@MinimumWidth , Name=@Name , NumId=@NumId , Postfix=@Postfix , Prefix=@Prefix  , PrintCopy=@PrintCopy , PrintFormat=@PrintFormat , RateApplicable=@RateApplicable , Status=@Status,Style=@Style , TaxNature=@TaxNature , VoucherGroupId=@VoucherGroupId  where Id=@Id";
                try
                {
                    db.Execute(command, voucherSeriesUI);
                }
                catch (Exception)
                {
                    // Any exception leads to an existence check. A missing row gives 404;
                    // otherwise the exception is rethrown. An update that matches no row does not
                    // throw, so that case still reaches the 200 response.
                    if (!VoucherSeriesExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The echoed object leaves out A, AB, B, Branch_Id, EnteredBy, FooterSetting and
                // NumId, even though the update wrote them.
                string jsonString = JsonConvert.SerializeObject(new { Id = voucherSeriesUI.Id, Name = voucherSeriesUI.Name, Alias = voucherSeriesUI.Alias, VoucherGroupId = voucherSeriesUI.VoucherGroupId, PrintFormat = voucherSeriesUI.PrintFormat, PrintCopy = voucherSeriesUI.PrintCopy, Style = voucherSeriesUI.Style, Prefix = voucherSeriesUI.Prefix, Postfix = voucherSeriesUI.Postfix, MinimumWidth = voucherSeriesUI.MinimumWidth, AllowExampted = voucherSeriesUI.AllowExampted, CashCreditNature = voucherSeriesUI.CashCreditNature, TaxNature = voucherSeriesUI.TaxNature, Status = voucherSeriesUI.Status, RateApplicable = voucherSeriesUI.RateApplicable, DepartmentId = voucherSeriesUI.DepartmentId, DisplayIndex = voucherSeriesUI.DisplayIndex });
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            }
        }

        // POST: api/VoucherSeries
        [ResponseType(typeof(VoucherSeries))]
        public HttpResponseMessage PostVoucherSeries(VoucherSeries voucherseries )
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                voucherseries.EnteredBy = Utility.GetAuth(Request, db);
                List<VoucherSeries> VoucherSeriesList = new List<VoucherSeries>();
                // The series is wrapped in a list because Utility.FitVoucherSeries takes a list.
                // The insert then reads the list's first element, so whatever the list holds after
                // that call is what gets stored.
                VoucherSeriesList.Add(voucherseries);
                Utility.FitVoucherSeries(db, VoucherSeriesList);
                // Id is one of the inserted columns, so it must already be set on the element when
                // the insert runs.
                string command = "INSERT INTO [VoucherSeries]([A],[AB],[Alias],[AllowExampted],[B],[Branch_Id],[CashCreditNature],[DepartmentId],[DisplayIndex], [EnteredBy], [FooterSetting],[Id],  [MinimumWidth],[Name],[NumId],[Postfix],[Prefix] ,[PrintCopy],[PrintFormat],[RateApplicable],[Status],[Style],[TaxNature],[VoucherGroupId]) Values(@A,@AB,@Alias,@AllowExampted,@B,@Branch_Id,@CashCreditNature,@DepartmentId,@DisplayIndex, @EnteredBy, @FooterSetting,@Id,  @MinimumWidth,@Name,@NumId,@Postfix,@Prefix ,@PrintCopy,@PrintFormat,@RateApplicable,@Status,@Style,@TaxNature,@VoucherGroupId)";
                try
                {
                    db.Execute(command, VoucherSeriesList.FirstOrDefault());
                }
                catch (Exception)
                {
                    // After a failed insert, an existing row with the same Id gives 409 Conflict.
                    // Any other failure is rethrown. The check runs on a separate connection.
                    if (VoucherSeriesExists(voucherseries.Id))
                    {
                        return Request.CreateResponse(HttpStatusCode.Conflict);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The response is built from the voucherseries variable and not from the list
                // element. Unlike the PUT response, it does not include MinimumWidth.
                string jsonString = JsonConvert.SerializeObject(new { Id = voucherseries.Id, Name = voucherseries.Name, Alias = voucherseries.Alias, VoucherGroupId = voucherseries.VoucherGroupId, PrintFormat = voucherseries.PrintFormat, PrintCopy = voucherseries.PrintCopy, Style = voucherseries.Style, Prefix = voucherseries.Prefix, Postfix = voucherseries.Postfix, AllowExampted = voucherseries.AllowExampted, CashCreditNature = voucherseries.CashCreditNature, TaxNature = voucherseries.TaxNature, Status = voucherseries.Status, RateApplicable = voucherseries.RateApplicable, DepartmentId = voucherseries.DepartmentId, DisplayIndex = voucherseries.DisplayIndex });
                HttpResponseMessage Response2 = Request.CreateResponse(HttpStatusCode.OK);
                Response2.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                return Response2;
            }
        }

        // DELETE: api/VoucherSeries/5
        public HttpResponseMessage DeleteVoucherSeries(string id)
        {
            // Existence is checked first on its own connection, and then the delete runs on a
            // second one. A missing Id returns 404 without opening the delete connection.
            if (!VoucherSeriesExists(id))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                db.Execute("Delete from VoucherSeries where Id = @id", new { id });
            }
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        private bool VoucherSeriesExists(string id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // Grouping by Id with HAVING yields a row only for the matching Id. With no match
                // there is no row, which ExecuteScalar<int> reads as 0, so the method returns
                // false.
                int count = db.ExecuteScalar<int>("SELECT Count(Id) AS Count FROM VoucherSeries GROUP BY Id HAVING Id = @id", new { id });
                return count > 0;
            }
         }

    }
}
