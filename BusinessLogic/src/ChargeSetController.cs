/*
 * Serves Web API actions that list, read, replace, create and delete ChargeSet rows and their
 * ChargeMeta child rows through Dapper. Each action opens its own SqlConnection from the
 * connection string Utility derives for the current Request, and the private ChargeSetExists check
 * opens another one. On writes the child rows are rebuilt from the request body. Put deletes them
 * and reinserts them, and Post inserts them after the parent. Both renumber Serial from 1 and
 * build each child Id from the parent Id, a bar and the Serial. Responses are JSON strings from
 * Newtonsoft wrapped in StringContent.
 */
using BusinessLogic.Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json;
using Dapper;

namespace BusinessLogic
{
        public class ChargeSetController : ApiController
        {
                #region ChargeSetRestController
                /// <summary>
                /// Gets a list of ChargeSets with optional paging.
                /// </summary>
                public HttpResponseMessage GetChargeSets(string select = "Id,Name", string where = "Status=1", string orderby = "Numid", int take = 0, int skip = 0)
                {
                    // The where argument uses space-padded word operators, which the Replace chain
                    // below turns into SQL symbols, and double quotes become single quotes. So
                    // "Status eq 1" becomes "Status = 1" and Name eq "A" becomes Name = 'A'. An
                    // operator without a space on both sides is left unchanged.
                    using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                    {
                        where = where.Replace("\"", "'")
                             .Replace(" eq ", " = ")
                             .Replace(" ne ", " != ")
                             .Replace(" gt ", " > ")
                             .Replace(" ge ", " >= ")
                             .Replace(" lt ", " < ")
                             .Replace(" le ", " <= ")
                             .Replace(" not ", " NOT ")
                             .Replace(" add ", " + ")
                             .Replace(" sub ", " - ")
                             .Replace(" mul ", " * ")
                             .Replace(" div ", " / ")
                             .Replace(" mod ", " % ");
                        // The rewritten where clause and orderby are checked together by
                        // Utility.IsFilter against the ChargeSet type. When it returns false the
                        // request ends with 400 before any query runs.
                        if (!Utility.IsFilter(new[] { where, orderby }, "", typeof(ChargeSet)))
                            return Request.CreateResponse(HttpStatusCode.BadRequest);
                        // The whole filtered, ordered result is loaded into memory, and paging is
                        // applied to the list afterwards rather than in SQL.
                        var ChargeSets = db.Query<ChargeSet>("Select * from ChargeSets where " + where + " order by "+ orderby).ToList();
                        // Paging applies only when take is positive, so skip is ignored under the
                        // default take of 0. With take=10 and skip=20 the 21st to 30th rows are
                        // returned.
                        if (take > 0)
                            ChargeSets = ChargeSets.Skip(skip).Take(take).ToList();
                        // Ignoring reference loops makes the serializer skip any object that
                        // refers back to one already being written, instead of throwing.
                        string json = JsonConvert.SerializeObject(ChargeSets, Formatting.Indented, new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                        });
                        var resp = new HttpResponseMessage(HttpStatusCode.OK);
                        resp.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                        return resp;
                    }
                }

                /// <summary>
                /// Returns one ChargeSet by Id, with its ChargeMetas filled from a second query on
                /// ChargeSetId and null properties left out of the JSON.
                /// </summary>
                public HttpResponseMessage GetChargeSet(string id)
                {
                    using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                    {
                        var ChargeSet = db.Query<ChargeSet>("Select * from ChargeSets where Id = @id", new { id }).FirstOrDefault();
                        var ChargeSetJson = JsonConvert.SerializeObject(ChargeSet);
                        // The serialize-then-deserialize pass replaces the Dapper-materialized
                        // object with one rebuilt from its JSON form; the child list gets the same
                        // treatment below.
                        ChargeSet = JsonConvert.DeserializeObject<ChargeSet>(ChargeSetJson);
                        List<ChargeMeta> chargeMetas = db.Query<ChargeMeta>("Select * from ChargeMetas where ChargeSetId = @id", new { id }).ToList();
                        var ChargeMetasJson = JsonConvert.SerializeObject(chargeMetas);
                        ChargeSet.ChargeMetas = JsonConvert.DeserializeObject<List<ChargeMeta>>(ChargeMetasJson);
                        string json = JsonConvert.SerializeObject(ChargeSet, Newtonsoft.Json.Formatting.Indented, new Newtonsoft.Json.JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        });
                        var resp = new HttpResponseMessage(HttpStatusCode.OK);
                        resp.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                        return resp;
                    }
                }

                public HttpResponseMessage PutChargeSet(string id, ChargeSet chargeSetUI)
                {
                    using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                    {
                        // A route id that differs from the body's Id returns 400 before the
                        // connection is opened or anything changes.
                        if (id != chargeSetUI.Id)
                        {
                            return Request.CreateResponse(HttpStatusCode.BadRequest);
                        }
                        db.Open();
                        // The child delete, the child inserts and the parent update all run on
                        // this transaction and become permanent only through the single Commit
                        // below.
                        var tx = db.BeginTransaction();
                        // Existing children are removed first and then reinserted from the body. A
                        // child missing from the body is therefore deleted, and every remaining
                        // child gets a fresh Serial.
                        var DeleteString = "DELETE FROM [Chargemetas] WHERE ChargeSetId = @id";
                        db.Execute(DeleteString, new { id }, tx);
                        // Serial counts from 1 in the body's list order. For set "B17" with three
                        // children this yields Ids "B17|1", "B17|2" and "B17|3", which can reuse
                        // Ids of rows deleted earlier in the same transaction.
                        int i = 1;
                        foreach (var chargeMeta in chargeSetUI.ChargeMetas)
                        {
                                chargeMeta.Id = id;
                                chargeMeta.Serial = i++;
                                chargeMeta.Id = chargeSetUI.Id + "|" + chargeMeta.Serial.ToString();
                                chargeMeta.ChargeSetId = chargeSetUI.Id;
                                chargeMeta.ChargeSetNav = null;
                                chargeMeta.SundryNav = null;
                            string ChargeMetaString = "Insert into ChargeMetas ([Id],[Amount],[ChargeSetId],[Serial],[Status],[SundryId]) " +
                           "values(@Id, @Amount, @ChargeSetId, @Serial, @Status, @SundryId)";
                            db.Execute(ChargeMetaString, chargeMeta, tx);
                        }
                        // Only Alias, Branch_Id, EnteredBy, Name and Status are written; Id and
                        // NumId keep their stored values.
                        var cString = "update ChargeSets set "
                        + " Alias=@Alias, Branch_Id=@Branch_Id, EnteredBy=@EnteredBy, "
                        + " Name=@Name, Status=@Status "
                        + " where Id=@Id";
                        // Only the parent update and the commit are guarded here. If either
                        // throws, the transaction is rolled back, and ChargeSetExists, on its own
                        // connection, decides between 404 for a missing set and rethrowing the
                        // original exception.
                        try
                        {
                            db.Execute(cString, chargeSetUI, tx);
                            tx.Commit();
                        }
                        catch (Exception)
                        {
                            tx.Rollback();
                            if (!ChargeSetExists(id))
                            {
                                return Request.CreateResponse(HttpStatusCode.NotFound);
                            }
                            else
                            {
                                throw;
                            }
                        }
                        // The response echoes the header fields as they came in the body, NumId
                        // included, and leaves out the rewritten ChargeMetas.
                        string retvalString = JsonConvert.SerializeObject(new
                        {
                            Id = chargeSetUI.Id,
                            Alias = chargeSetUI.Alias,
                            Branch_Id = chargeSetUI.Branch_Id,
                            EnteredBy = chargeSetUI.EnteredBy,
                            Name = chargeSetUI.Name,
                            NumId = chargeSetUI.NumId,
                            Status = chargeSetUI.Status
                        });
                        var resp = new HttpResponseMessage(HttpStatusCode.OK);
                        resp.Content = new StringContent(retvalString, System.Text.Encoding.UTF8, "application/json");
                        return resp;
                    }
                }

                /// <summary>
                /// Creates a ChargeSet and its ChargeMetas, filling blank header fields with
                /// defaults and assigning NumId and Id per branch.
                /// </summary>
                public HttpResponseMessage PostChargeSet(ChargeSet chargeSet)
                {
                    using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                    {
                        // The list holds only chargeSet, so the FirstOrDefault passed to the
                        // parent insert is chargeSet itself.
                        var ChargeSets = new List<ChargeSet>();
                        ChargeSets.Add(chargeSet);
                        if (String.IsNullOrWhiteSpace(chargeSet.Branch_Id))
                        {
                                // A blank or whitespace Branch_Id takes the first id returned for
                                // TOP 1 from Branches. The query has no ORDER BY, so the server
                                // decides which row that is.
                                chargeSet.Branch_Id = db.ExecuteScalar<string>("Select top 1 id from Branches");
                        }
                        // A blank Alias falls back to Name, and a blank EnteredBy below falls back
                        // to a TOP 1 id from Userinfoes.
                        if (String.IsNullOrWhiteSpace(chargeSet.Alias))
                        {
                                chargeSet.Alias = chargeSet.Name;
                        }
                        if (String.IsNullOrWhiteSpace(chargeSet.EnteredBy))
                        {
                                chargeSet.EnteredBy = db.ExecuteScalar<string>("Select top 1 id from Userinfoes");
                        }

                        var Branch_Id = chargeSet.Branch_Id;
                        // NumId is counted per branch. isnull turns the max of a branch with no
                        // sets into 0, so the first set in a branch gets 1. If the max in branch
                        // "BR" is 4, the new set gets NumId 5 and Id "BR5".
                        var maxNumId = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from ChargeSets where Branch_Id = @Branch_Id", new { Branch_Id });
                        chargeSet.NumId = maxNumId + 1;
                        chargeSet.Id = chargeSet.Branch_Id + chargeSet.NumId.ToString();

                        int i = 1;
                        var chargeSetString = "INSERT INTO [ChargeSets]([Alias], [Branch_Id], [EnteredBy],  "
                             + " [Id], [Name], [NumId], [Status]) VALUES "
                             + " (@Alias, @Branch_Id, @EnteredBy, @Id, @Name, @NumId, @Status)";
                        // The parent row is inserted before any child, and each child's
                        // ChargeSetId and Id reuse the Id built above.
                        db.Execute(chargeSetString, ChargeSets.FirstOrDefault());
                        // Children are sorted by the Serial they arrived with and then renumbered
                        // from 1, so incoming Serials 3, 7 and 9 are stored as 1, 2 and 3.
                        foreach (var chargeMeta in chargeSet.ChargeMetas.OrderBy(o => o.Serial))
                            {
                                chargeMeta.ChargeSetId = chargeSet.Id;
                                chargeMeta.Serial = i++;
                                chargeMeta.Id = chargeSet.Id + "|" + chargeMeta.Serial.ToString();
                                chargeMeta.ChargeSetNav = null;
                                chargeMeta.SundryNav = null;
                                var ChargeMetaString = "Insert into ChargeMetas ([Id],[Amount],[ChargeSetId],[Serial],[Status],[SundryId]) " +
                               "values(@Id, @Amount, @ChargeSetId, @Serial, @Status, @SundryId)";
                                db.Execute(ChargeMetaString, chargeMeta);
                            }

                        chargeSet.BranchNav = null;
                        chargeSet.EnteredByNav = null;

                        // The response returns the generated Id and NumId with the defaulted
                        // header fields, so the caller learns the values assigned here. Status and
                        // the children are not included.
                        string retvalString = JsonConvert.SerializeObject(new
                        {
                            Id = chargeSet.Id,
                            Name = chargeSet.Name,
                            Alias = chargeSet.Alias,
                            Branch_Id = chargeSet.Branch_Id,
                            EnteredBy = chargeSet.EnteredBy,
                            NumId = chargeSet.NumId

                        }, new Newtonsoft.Json.JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                        });
                        var resp = new HttpResponseMessage(HttpStatusCode.OK);
                        resp.Content = new StringContent(retvalString, System.Text.Encoding.UTF8, "application/json");
                        return resp;
                    }
                }


                /// <summary>
                /// Deletes a ChargeSet and its ChargeMetas, answering 404 when ChargeSetExists
                /// finds no row and 200 with the id otherwise.
                /// </summary>
                public HttpResponseMessage DeleteChargeSet(string id)
                {
                    if (!ChargeSetExists(id))
                    {
                        return Request.CreateResponse(HttpStatusCode.NotFound);
                    }
                    using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                    {
                        // Child rows matched by ChargeSetId are removed before the parent row.
                        db.Execute("Delete from ChargeMetas where ChargeSetId = @id", new { id });
                        db.Execute("Delete from ChargeSets where Id = @id", new { id });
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

                private bool ChargeSetExists(string id)
                {
                    using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
                    {
                        // Groups rows by Id and keeps only the group for the given id. An existing
                        // Id yields its row count, while an unknown one yields no row at all,
                        // which Dapper turns into 0, so the method returns false.
                        var count = db.ExecuteScalar<int>(
                              "SELECT Count(Id) AS Count " +
                              "FROM    ChargeSets " +
                              "GROUP BY Id " +
                              "HAVING Id = @id", new { id });
                        return count > 0;
                    }
                }
                #endregion  // ChargeSetRestController
        }
}
