/*
 * Exposes the ControlRooms table as a Web API controller with list, fetch by Id, update, insert
 * and delete actions. Each action opens its own SQL connection from the connection string that
 * Utility derives from the current request. Rows are read and written with Dapper and returned as
 * JSON built with Newtonsoft. Updating any control room also recomputes every MetaSettings row.
 * The "RemarkN Name", "RebateN Name", "MultiGodown Required" and "Weight Required" features decide
 * a matching setting's DisplayName and whether its display indexes are zeroed or given a slot
 * after the current maximum. The update's error path and delete check existence through
 * ControlRoomExists, which queries on a connection of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data.SqlClient;
using System.Data;
using Dapper;
using BusinessLogic.Models;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http.Headers;
using System.Web;
using System.Net.Mail;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// Allows cross-origin calls from any origin, with any header and any HTTP method, for every
    /// action in this controller.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ControlRoomController : ApiController
    {
        /// <summary>
        /// Returns the ControlRooms rows that match an OData-style filter, sorted by orderby. The
        /// where text is rewritten into SQL operators and checked together with orderby by
        /// Utility.IsFilter against ControlRoom. It is then placed directly into the query text.
        /// </summary>
        public HttpResponseMessage GetControlRooms(string select = "Id,Feature,PossibleValues,SelectedValue", string where = "Id gt 0", string orderby = "Feature", int take = 0, int skip = 0)
        {
            // The connection is disposed when the using block ends, including on the early
            // BadRequest return. Inside it, double quotes in where become single quotes, and each
            // operator word is mapped to its SQL symbol only when it has a space on both sides.
            // For example, the default "Id gt 0" becomes "Id > 0", and Feature eq "Weight
            // Required" becomes Feature = 'Weight Required'.
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                where = where.Replace("\"", "'").Replace(" eq ", " = ").Replace(" ne ", " != ").Replace(" gt ", " > ").Replace(" ge ", " >= ").Replace(" lt ", " < ").Replace(" le ", " <= ").Replace(" not ", " NOT ").Replace(" add ", " + ").Replace(" sub ", " - ").Replace(" mul ", " * ").Replace(" div ", " / ").Replace(" mod ", " % ");

                // The translated where and the raw orderby both go to Utility.IsFilter, and a
                // false result ends the request with 400 before any query runs.
                if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(ControlRoom)))
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }
                // Dapper maps the returned columns onto ControlRoom properties by name. A filter
                // that matches nothing yields an empty list, which is serialized as [].
                List<ControlRoom> objControlRoom = db.Query<ControlRoom>("Select * from ControlRooms where " + where + " order by " + orderby).ToList();

                // ReferenceLoopHandling.Ignore makes the serializer skip a property that leads
                // back to an object already being written, instead of throwing.
                var JSONString = JsonConvert.SerializeObject(objControlRoom, new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                });

var response =Request.CreateResponse(HttpStatusCode.OK);
                // Setting Content directly sends the serializer's output unchanged as UTF-8
                // application/json, rather than letting Web API format the list.
                response.Content = new StringContent(JSONString, Encoding.UTF8, "application/json");
                
                return response;
            }

        }

        /// <summary>
        /// Returns one control room by Id. When no row matches, FirstOrDefault gives null, and the
        /// response is still 200 with the JSON body null. PostControlRooms also calls this to
        /// return the row it has just inserted.
        /// </summary>
        [ResponseType(typeof(ControlRoom))]
        public HttpResponseMessage GetControlRooms(int id)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                ControlRoom objControlRoom = db.Query<ControlRoom>("Select * from ControlRooms where Id = " + id).FirstOrDefault();

                var JSONString = JsonConvert.SerializeObject(objControlRoom);
var response =Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JSONString, Encoding.UTF8, "application/json");
                
                return response;
            }
        }
        /// <summary>
        /// Updates one control room and then rewrites every MetaSettings row from the freshly read
        /// ControlRooms table. The route id must equal the body's Id, or 400 is returned before any
        /// write. The response echoes the four fields from the request body, not values re-read
        /// from the table.
        /// </summary>
        [ResponseType(typeof(void))]
        [HttpPut]
        public HttpResponseMessage PutControlRooms(int id, ControlRoom ControlRoomUI)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                if (id != ControlRoomUI.Id)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                try
                {
                    // Feature, PossibleValues and SelectedValue are bound from ControlRoomUI as
                    // Dapper parameters. An id with no row updates nothing and does not throw
                    // here.
                    db.Execute("Update ControlRooms set Feature=@Feature,PossibleValues=@PossibleValues,SelectedValue=@SelectedValue where Id = " + id.ToString(), ControlRoomUI);

                    
// Both tables are read after the update, so listControlRoom already holds the value just saved
// when the MetaSettings are recomputed.
List<MetaSetting> listMetaSetting = db.Query<MetaSetting>("Select * from MetaSettings").ToList();
List<ControlRoom> listControlRoom = db.Query<ControlRoom>("Select * from ControlRooms").ToList();
// The objects in listMetaSetting are changed in place, so each Max(...) + 1 below sees indexes
// assigned earlier in the same loop. For example, with UIDisplayIndex values 0, 3 and 7, a Remark
// setting at 0 gets 8, and a later Remark2 setting at 0 gets 9. Every setting, matched or not, is
// written back at the end of its iteration.
foreach (MetaSetting objMetaSetting in listMetaSetting)
        {
                    // Each named property is tied to one feature. A null or empty selected name
                    // sets both indexes to 0. A non-empty name becomes the DisplayName and gives
                    // any index still at 0 the next slot after the current maximum, while a
                    // non-zero index keeps its position.
                    if (objMetaSetting.PropertyName=="Remark")
                    {
                        // If no row has Feature "Remark1 Name", FirstOrDefault returns null and
                        // reading SelectedValue throws, which the catch block below handles. The
                        // same holds for every feature lookup in this loop.
                        if (string.IsNullOrEmpty(listControlRoom.Where(o => o.Feature == "Remark1 Name").FirstOrDefault().SelectedValue))
                        {
                            objMetaSetting.UIDisplayIndex = 0;
                            objMetaSetting.GridDisplayIndex = 0;
                        }
                        else
                        {
                            objMetaSetting.DisplayName = listControlRoom.Where(o => o.Feature == "Remark1 Name").FirstOrDefault().SelectedValue;
                            if (objMetaSetting.UIDisplayIndex == 0)
                                objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                            if (objMetaSetting.GridDisplayIndex == 0)
                                objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;

                        }
                    }
                    
                    // Same rule as Remark, keyed on the feature "Remark2 Name".
                    if (objMetaSetting.PropertyName=="Remark2")
                    {
                        if (string.IsNullOrEmpty(listControlRoom.Where(o => o.Feature == "Remark2 Name").FirstOrDefault().SelectedValue))
                        {
                            objMetaSetting.UIDisplayIndex = 0;
                            objMetaSetting.GridDisplayIndex = 0;
                        }
                        else
                        {
                            objMetaSetting.DisplayName = listControlRoom.Where(o => o.Feature == "Remark2 Name").FirstOrDefault().SelectedValue;
                            if (objMetaSetting.UIDisplayIndex == 0)
                                objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                            if (objMetaSetting.GridDisplayIndex == 0)
                                objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;
                        }
                    }

                    // Same rule as Remark, keyed on the feature "Remark3 Name".
                    if (objMetaSetting.PropertyName=="Remark3")
                    {
                        if (string.IsNullOrEmpty(listControlRoom.Where(o => o.Feature == "Remark3 Name").FirstOrDefault().SelectedValue))
                        {
                            objMetaSetting.UIDisplayIndex = 0;
                            objMetaSetting.GridDisplayIndex = 0;
                        }
                        else
                        {
                            objMetaSetting.DisplayName = listControlRoom.Where(o => o.Feature == "Remark3 Name").FirstOrDefault().SelectedValue;
                            if (objMetaSetting.UIDisplayIndex == 0)
                                objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                            if (objMetaSetting.GridDisplayIndex == 0)
                                objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;

                        }
                    }
                            // Rebate1 to Rebate3 follow the Remark rule, each keyed on its own
                            // "RebateN Name" feature.
                            if (objMetaSetting.PropertyName=="Rebate1")
                            {
                                if (string.IsNullOrEmpty(listControlRoom.Where(o => o.Feature == "Rebate1 Name").FirstOrDefault().SelectedValue))
                                {
                                    objMetaSetting.UIDisplayIndex = 0;
                                    objMetaSetting.GridDisplayIndex = 0;
                                }
                                else
                                {
                                    objMetaSetting.DisplayName = listControlRoom.Where(o => o.Feature == "Rebate1 Name").FirstOrDefault().SelectedValue;
                                    if (objMetaSetting.UIDisplayIndex == 0)
                                        objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                                    if (objMetaSetting.GridDisplayIndex == 0)
                                        objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;
                                }
                            }

                            if (objMetaSetting.PropertyName=="Rebate2")
                            {
                                if (string.IsNullOrEmpty(listControlRoom.Where(o => o.Feature == "Rebate2 Name").FirstOrDefault().SelectedValue))
                                {
                                    objMetaSetting.UIDisplayIndex = 0;
                                    objMetaSetting.GridDisplayIndex = 0;
                                }
                                else
                                {
                                    objMetaSetting.DisplayName = listControlRoom.Where(o => o.Feature == "Rebate2 Name").FirstOrDefault().SelectedValue;
                                    if (objMetaSetting.UIDisplayIndex == 0)
                                        objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                                    if (objMetaSetting.GridDisplayIndex == 0)
                                        objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;

                                }
                            }

                            if (objMetaSetting.PropertyName=="Rebate3")
                            {
                                if (string.IsNullOrEmpty(listControlRoom.Where(o => o.Feature == "Rebate3 Name").FirstOrDefault().SelectedValue))
                                {
                                    objMetaSetting.UIDisplayIndex = 0;
                                    objMetaSetting.GridDisplayIndex = 0;
                                }
                                else
                                {
                                    objMetaSetting.DisplayName = listControlRoom.Where(o => o.Feature == "Rebate3 Name").FirstOrDefault().SelectedValue;
                                    if (objMetaSetting.UIDisplayIndex == 0)
                                        objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                                    if (objMetaSetting.GridDisplayIndex == 0)
                                        objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;

                                }
                            }



                            // GodownLedgerV and Weight use a switch feature instead of a name.
                            // Only the exact value "No" zeroes both indexes, and any other value,
                            // including null, keeps or assigns them. DisplayName is left
                            // unchanged.
                            if (objMetaSetting.PropertyName=="GodownLedgerV")
                            {
                                if (listControlRoom.Where(o => o.Feature == "MultiGodown Required").FirstOrDefault().SelectedValue == "No")
                                {
                                    objMetaSetting.UIDisplayIndex = 0;
                                    objMetaSetting.GridDisplayIndex = 0;
                                }
                                else
                                {
                                    if (objMetaSetting.UIDisplayIndex == 0)
                                        objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                                    if (objMetaSetting.GridDisplayIndex == 0)
                                        objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;

                                }
                            }

                            
                            if (objMetaSetting.PropertyName=="Weight")
                            {
                                if (listControlRoom.Where(o => o.Feature == "Weight Required").FirstOrDefault().SelectedValue == "No")
                                {
                                    objMetaSetting.UIDisplayIndex = 0;
                                    objMetaSetting.GridDisplayIndex = 0;
                                }
                                else
                                {
                                    if (objMetaSetting.UIDisplayIndex == 0)
                                        objMetaSetting.UIDisplayIndex = (listMetaSetting.Max(o => o.UIDisplayIndex)) + 1;

                                    if (objMetaSetting.GridDisplayIndex == 0)
                                        objMetaSetting.GridDisplayIndex = (listMetaSetting.Max(o => o.GridDisplayIndex)) + 1;

                                }
                            }
            // DisplayName is passed as a parameter, while the numeric indexes and widths are
            // written into the SQL text and the Id is compared as a quoted literal.
            string strQ = "update MetaSettings set DisplayName=@DisplayName,GridDisplayIndex=" + objMetaSetting.GridDisplayIndex.ToString() + ""
                        + ", GridWidth=" + objMetaSetting.GridWidth.ToString() + ",UIDisplayIndex=" + objMetaSetting.UIDisplayIndex.ToString()
                        + ",UIWidth=" + objMetaSetting.UIWidth.ToString()
                        + "  Where Id='" + objMetaSetting.Id.ToString() + "'";
            db.Execute(strQ, new { DisplayName = objMetaSetting.DisplayName });
        }
                    
                }
                catch (Exception)
                {
                    // Any exception from the update or the MetaSettings pass lands here. If the
                    // control room no longer exists, the caller gets 404; otherwise the original
                    // exception is rethrown with its stack trace.
                    if (!ControlRoomExists(id.ToString()))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    else
                    {
                        throw;
                    }
                }

                // The anonymous object limits the response body to these four fields, taken from
                // the request.
                var JSONString = JsonConvert.SerializeObject(new
                {
                    Id = ControlRoomUI.Id,
                    Feature = ControlRoomUI.Feature,
                    PossibleValues = ControlRoomUI.PossibleValues,
                    SelectedValue = ControlRoomUI.SelectedValue
                });

                var response = Request.CreateResponse(HttpStatusCode.OK);
                response.Content = new StringContent(JSONString, Encoding.UTF8, "application/json");

                return response;
            }
        }


        // POST: api/ControlRoom
        [ResponseType(typeof(ControlRoom))]
        public HttpResponseMessage PostControlRooms(ControlRoom controlRoom)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The insert and SCOPE_IDENTITY run in one batch on the same connection, so the
                // scalar is the identity generated by this insert. The cast turns it into an int
                // for ExecuteScalar<int>.
                controlRoom.Id = db.ExecuteScalar<int>("Insert into ControlRooms(Feature,PossibleValues,SelectedValue) values (@Feature,@PossibleValues,@SelectedValue); Select cast(SCOPE_IDENTITY() as int)", controlRoom);
                // The response comes from the Id lookup, so it reflects the row as stored,
                // including any column defaults, and carries status 200.
                return GetControlRooms(controlRoom.Id);
            }
        }

        // DELETE: api/ControlRoom/5
        public HttpResponseMessage DeleteControlRooms(int id)
        {
            // Existence is checked on its own connection before the delete opens another one, and
            // a missing Id returns 404.
            if (!ControlRoomExists(id.ToString()))
            {
                return Request.CreateResponse(HttpStatusCode.NotFound);
            }
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The id is bound as a Dapper parameter named @id from the anonymous object.
                db.Execute("Delete from ControlRooms where Id = @id", new { id });
            }
            // The deleted id is returned as the response body with status 200.
            return Request.CreateResponse(HttpStatusCode.OK, id);
        }

        /// <summary>
        /// Creates a connection object from the request's connection string and disposes it when
        /// disposing is true; the using block disposes it again at its end. The disposing flag is
        /// passed on to the base controller either way.
        /// </summary>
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

        /// <summary>
        /// Reports whether a row with the given Id exists by counting matches, and any count above
        /// 0 counts as existing. The key is bound as a Dapper parameter. PutControlRooms uses this
        /// on its error path and DeleteControlRooms before deleting.
        /// </summary>
        private bool ControlRoomExists(string key)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                return db.ExecuteScalar<int>("Select count(*) from ControlRooms where Id = @key", new { key }) > 0;
            }
        }
    }
}
