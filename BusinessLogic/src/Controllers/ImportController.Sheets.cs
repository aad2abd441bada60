/*
 * Turns an uploaded workbook into master records, or into rows sent back to the client for review.
 * ReadSheet maps the sheet onto records and collects cell errors by sheet row number. For masters,
 * Import then checks every row: the key must be present and unique in the file, and a per-master
 * check may also swap linked names for ids through Find. Rows are saved only when no row was
 * refused, each stamped with the user from GetAuth. OpeningBalance and Stock stop after reading
 * and resolving, and every refusal goes back through Reply as a JSON map of row number to message
 * with status NotAcceptable (406).
 */
#region
using BusinessLogic.Models;
using ClosedXML.Excel;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Web.Http;
#endregion

namespace BusinessLogic.Controllers
{
    /// <summary>
    /// Each import reads the first worksheet of the uploaded workbook. Row 1 names the columns by
    /// the field names of the record (spaces and case ignored; unknown columns are skipped), and
    /// every later row is one record. A column that links to another master (GroupId, Under,
    /// State_Id, ItemGroup1, LedgerId ...) takes that master's name or its id.
    /// </summary>
    public partial class ImportController : ApiController
    {
        #region Masters
        private HttpResponseMessage City(MemoryStream ms)
        {
            // A city is refused only for a blank name, a name repeated in the file or a name
            // already in Cities; save runs once per row, and only after every row has passed.
            return Import<City>(ms, o => o.Name, (db, city) => Exists(db, "Cities", city.Name), (db, city, enteredBy) =>
            {
                city.EnteredBy = enteredBy;
                Utility.FitCity(db, new List<City> { city });
                Utility.Insert(db, "Cities", city);
            });
        }

        private HttpResponseMessage State(MemoryStream ms)
        {
            // States take the same path as cities; a GSTCode column is read as text, so a code
            // typed into the sheet as the number 8 arrives as "8", not "08".
            return Import<State>(ms, o => o.Name, (db, state) => Exists(db, "States", state.Name), (db, state, enteredBy) =>
            {
                state.EnteredBy = enteredBy;
                Utility.FitState(db, new List<State> { state });
                Utility.Insert(db, "States", state);
            });
        }

        private HttpResponseMessage LedgerGroup(MemoryStream ms)
        {
            return Import<LedgerGroup>(ms, o => o.Name, (db, group) =>
            {
                // A new group always hangs under an existing one, whose nature and hierarchy it
                // takes.
                if (string.IsNullOrWhiteSpace(group.Under))
                {
                    return "Under is Required";
                }
                var missing = new List<string>();
                // Find swaps the parent's name for its id before save runs, so Under "SUNDRY
                // CREDITORS" is stored as "MHO23" in a database seeded by the first migration.
                group.Under = Find(db, "LedgerGroups", group.Under, "Under", missing);
                // The ?? puts a taken name first: when the group already exists, only "Already
                // Exist" is reported, even if Under was also not found.
                return Exists(db, "LedgerGroups", group.Name) ?? NotFound(missing);
            }, (db, group, enteredBy) =>
            {
                group.EnteredBy = enteredBy;
                Utility.FitledgerGroup(db, new List<LedgerGroup> { group });
                Utility.Insert(db, "LedgerGroups", group);
            });
        }

        private HttpResponseMessage Ledger(MemoryStream ms)
        {
            return Import<Ledger>(ms, o => o.Name, (db, ledger) =>
            {
                var missing = new List<string>();
                // Each Find replaces a name with its id, so GroupId "SUNDRY DEBTORS" is saved as
                // "MHO20"; a blank State_Id or City_Id becomes null and is not reported as
                // missing.
                ledger.GroupId = Find(db, "LedgerGroups", ledger.GroupId, "GroupId", missing);
                ledger.State_Id = Find(db, "States", ledger.State_Id, "State_Id", missing);
                ledger.City_Id = Find(db, "Cities", ledger.City_Id, "City_Id", missing);
                // The state of a registered party is taken from the first two digits of its GSTIN.
                if (!string.IsNullOrWhiteSpace(ledger.GSTIN) && ledger.GSTIN.Length > 2
                    && db.ExecuteScalar<int>("Select count(*) from States where GSTCode = @GSTCode", new { GSTCode = ledger.GSTIN.Substring(0, 2) }) == 0)
                {
                    // The GSTIN prefix is only checked here, not applied: a GSTIN starting with 27
                    // passes when some state has GSTCode "27", and a GSTIN of two characters or
                    // fewer skips the check.
                    missing.Add("State of GSTIN " + ledger.GSTIN);
                }
                // As with ledger groups, a taken name hides any missing links in the message.
                return Exists(db, "Ledgers", ledger.Name) ?? NotFound(missing);
            }, (db, ledger, enteredBy) =>
            {
                ledger.EnteredBy = enteredBy;
                Utility.FitLedger(db, new List<Ledger> { ledger });
                Utility.Insert(db, "Ledgers", ledger);
                // WriteOpening runs after the insert within the same save call, so it is given the
                // ledger with its linked ids already resolved.
                LedgerController.WriteOpening(db, ledger);
            });
        }

        private HttpResponseMessage ItemGroup(MemoryStream ms)
        {
            return Import<ItemGroup>(ms, o => o.Name, (db, group) =>
            {
                var missing = new List<string>();
                // Unlike ledger groups, Under may be blank here; it is then saved as null.
                group.Under = Find(db, "ItemGroups", group.Under, "Under", missing);
                return Exists(db, "ItemGroups", group.Name) ?? NotFound(missing);
            }, (db, group, enteredBy) =>
            {
                group.EnteredBy = enteredBy;
                Utility.FitItemGroup(db, new List<ItemGroup> { group });
                Utility.Insert(db, "ItemGroups", group);
            });
        }

        private HttpResponseMessage ItemGroup2(MemoryStream ms)
        {
            // Groups 2 to 4 have no links, so only the name is checked against its own table.
            return Import<ItemGroup2>(ms, o => o.Name, (db, group) => Exists(db, "ItemGroup2", group.Name), (db, group, enteredBy) =>
            {
                group.EnteredBy = enteredBy;
                Utility.FitItemGroup2(db, new List<ItemGroup2> { group });
                Utility.Insert(db, "ItemGroup2", group);
            });
        }

        private HttpResponseMessage ItemGroup3(MemoryStream ms)
        {
            return Import<ItemGroup3>(ms, o => o.Name, (db, group) => Exists(db, "ItemGroup3", group.Name), (db, group, enteredBy) =>
            {
                group.EnteredBy = enteredBy;
                Utility.FitItemGroup3(db, new List<ItemGroup3> { group });
                Utility.Insert(db, "ItemGroup3", group);
            });
        }

        private HttpResponseMessage ItemGroup4(MemoryStream ms)
        {
            return Import<ItemGroup4>(ms, o => o.Name, (db, group) => Exists(db, "ItemGroup4", group.Name), (db, group, enteredBy) =>
            {
                group.EnteredBy = enteredBy;
                Utility.FitItemGroup4(db, new List<ItemGroup4> { group });
                Utility.Insert(db, "ItemGroup4", group);
            });
        }

        /// <summary>
        /// An item is known by its name and variant together, as the stock import matches it.
        /// </summary>
        private HttpResponseMessage Item(MemoryStream ms)
        {
            // Name "Bolt" with Variant "M8" keys as "Bolt (M8)"; a missing variant gives "Bolt
            // ()", so within the file a blank variant and an absent one count as the same item,
            // and a blank name leaves the key null.
            return Import<Item>(ms, o => string.IsNullOrWhiteSpace(o.Name) ? null : o.Name + " (" + o.Variant + ")", (db, item) =>
            {
                var missing = new List<string>();
                item.ItemGroup1 = Find(db, "ItemGroups", item.ItemGroup1, "ItemGroup1", missing);
                item.ItemGroup2 = Find(db, "ItemGroup2", item.ItemGroup2, "ItemGroup2", missing);
                item.ItemGroup3 = Find(db, "ItemGroup3", item.ItemGroup3, "ItemGroup3", missing);
                item.ItemGroup4 = Find(db, "ItemGroup4", item.ItemGroup4, "ItemGroup4", missing);
                item.TaxCategoryId = Find(db, "TaxCategories", item.TaxCategoryId, "TaxCategoryId", missing);
                item.GodownLedgerId = Find(db, "Ledgers", item.GodownLedgerId, "GodownLedgerId", missing);
                // Exists would match on Name alone and refuse a second variant of a stored name.
                // Here isnull on the column and ?? on the parameter make a null variant and an
                // empty one equal in the database as well.
                if (db.ExecuteScalar<int>("Select count(*) from Items where Name = @Name and isnull(Variant,'') = @Variant", new { item.Name, Variant = item.Variant ?? "" }) > 0)
                {
                    return item.Name + " (" + item.Variant + ") Already Exist";
                }
                // All six links are looked up before the name check, so every unmatched one is
                // reported in a single message.
                return NotFound(missing);
            }, (db, item, enteredBy) =>
            {
                item.EnteredBy = enteredBy;
                Utility.FitItem(db, new List<Item> { item });
                Utility.Insert(db, "Items", item);
            });
        }

        /// <summary>
        /// A party-wise rate is a discount row naming a party (or party group) and an item (or
        /// item group) with its rate.
        /// </summary>
        private HttpResponseMessage PartyWiseRate(MemoryStream ms)
        {
            // The key always holds " | ", so it is never blank and rows are refused only as
            // repeats: two rows for ledger "A" and item "X" both key as "A | X". Values are
            // compared as typed, before Find runs.
            return Import<Discount>(ms, o => (o.LedgerId ?? o.LedgerGroupId) + " | " + (o.ItemId ?? o.ItemGroupId), (db, rate) =>
            {
                var missing = new List<string>();
                rate.LedgerId = Find(db, "Ledgers", rate.LedgerId, "LedgerId", missing);
                rate.LedgerGroupId = Find(db, "LedgerGroups", rate.LedgerGroupId, "LedgerGroupId", missing);
                rate.ItemId = Find(db, "Items", rate.ItemId, "ItemId", missing);
                rate.ItemGroupId = Find(db, "ItemGroups", rate.ItemGroupId, "ItemGroupId", missing);
                // Every link is optional; a blank one stays null and only an unmatched one refuses
                // the row.
                return NotFound(missing);
            }, (db, rate, enteredBy) =>
            {
                Utility.FitDiscount(db, new List<Discount> { rate });
                Utility.Insert(db, "Discounts", rate);
            });
        }
        #endregion

        #region Balances
        /// <summary>
        /// Reads Ledger and Amount rows and sends them back for the client to review and save; a
        /// positive amount is a debit balance.
        /// </summary>
        private HttpResponseMessage OpeningBalance(MemoryStream ms)
        {
            var errors = new Dictionary<int, string>();
            // Rows with a blank Ledger are dropped, but their cell errors stay in errors, so a bad
            // cell on such a row still refuses the file. Nothing is looked up or written; Ledger
            // goes back as typed.
            var rows = ReadSheet<ImportBalList>(ms, errors).Values.Where(o => !string.IsNullOrWhiteSpace(o.Ledger)).ToList();
            return errors.Count > 0 ? Reply(HttpStatusCode.NotAcceptable, errors) : Reply(HttpStatusCode.OK, rows);
        }

        /// <summary>
        /// Reads Name, Variant, Quantity, Weight, Rate and GodownId rows and sends them back for the
        /// client to save as opening stock vouchers, one for each godown. The godown is given by
        /// its ledger's name or id.
        /// </summary>
        private HttpResponseMessage Stock(MemoryStream ms)
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var errors = new Dictionary<int, string>();
                // The name filter keeps each row's sheet number, so errors found below line up
                // with the rows ReadSheet reported.
                var rows = ReadSheet<StockList>(ms, errors).Where(o => !string.IsNullOrWhiteSpace(o.Value.Name)).ToList();
                foreach (var row in rows.Where(o => !errors.ContainsKey(o.Key)))
                {
                    var missing = new List<string>();
                    // An absent variant is sent back as "" rather than null.
                    row.Value.Variant = row.Value.Variant ?? "";
                    // Only the godown is resolved, to its ledger's id; item names are not looked
                    // up here.
                    row.Value.GodownId = Find(db, "Ledgers", row.Value.GodownId, "GodownId", missing);
                    if (missing.Count > 0)
                    {
                        // Rows that already failed a cell conversion were skipped above, so Add
                        // never meets a row number twice.
                        errors.Add(row.Key, NotFound(missing));
                    }
                }
                // On success the client receives the records without their row numbers, in the
                // order they were read.
                return errors.Count > 0 ? Reply(HttpStatusCode.NotAcceptable, errors) : Reply(HttpStatusCode.OK, rows.Select(o => o.Value).ToList());
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Checks every row first and writes nothing if any row is refused; the client then lists
        /// the refused rows by their sheet row number. Otherwise each row is numbered and saved.
        /// </summary>
        private HttpResponseMessage Import<T>(MemoryStream ms, Func<T, string> key, Func<IDbConnection, T, string> check,
            Action<IDbConnection, T, string> save) where T : new()
        {
            using (IDbConnection db = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                var errors = new Dictionary<int, string>();
                // Rows that already failed a cell conversion are not checked further, so each row
                // carries one message.
                var rows = ReadSheet<T>(ms, errors);
                // Keys are compared ignoring case, so "Steel" followed by "STEEL" refuses the
                // second row as repeated.
                var keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var row in rows.Where(o => !errors.ContainsKey(o.Key)))
                {
                    string name = key(row.Value);
                    // The checks stop at the first failure: a blank key, then a repeat within the
                    // file, then the master's own check. That check may also rewrite the record's
                    // links to ids, and save relies on this.
                    string error = string.IsNullOrWhiteSpace(name) ? "Name is Required" : !keys.Add(name) ? name + " Repeated in File" : check(db, row.Value);
                    if (error != null)
                    {
                        errors.Add(row.Key, error);
                    }
                }
                // One refused row stops the whole import before anything is written.
                if (errors.Count > 0)
                {
                    return Reply(HttpStatusCode.NotAcceptable, errors);
                }
                // The user is looked up once, only after all rows have passed, and the same value
                // is stamped on every saved row.
                string enteredBy = Utility.GetAuth(Request, db);
                foreach (var row in rows.Values)
                {
                    // With errors empty, every row that was read is saved.
                    save(db, row, enteredBy);
                }
                var res = Request.CreateResponse(HttpStatusCode.OK);
                // The count is of rows read, all of which were saved, e.g. "12 Records Imported".
                res.Content = new StringContent(rows.Count + " Records Imported");
                return res;
            }
        }

        /// <summary>
        /// Reads the first worksheet into records keyed by sheet row number. A cell that does not
        /// fit its field is reported against its row.
        /// </summary>
        private static Dictionary<int, T> ReadSheet<T>(MemoryStream ms, Dictionary<int, string> errors) where T : new()
        {
            var rows = new Dictionary<int, T>();
            using (var workbook = new XLWorkbook(ms))
            {
                var sheet = workbook.Worksheet(1);
                var columns = new Dictionary<int, PropertyInfo>();
                // Header "Group Id" matches property GroupId. A header that names a read-only
                // property or one of class type other than string is skipped, like an unknown
                // name.
                foreach (var cell in sheet.Row(1).CellsUsed())
                {
                    var property = typeof(T).GetProperty(cell.GetString().Replace(" ", ""), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property != null && property.CanWrite && (property.PropertyType.IsValueType || property.PropertyType == typeof(string)))
                    {
                        // Columns are keyed by sheet column number, so headers may come in any
                        // order and leave gaps.
                        columns[cell.Address.ColumnNumber] = property;
                    }
                }
                // RowsUsed skips blank rows, so record keys are the real sheet row numbers,
                // starting at 2 and possibly with gaps.
                foreach (var row in sheet.RowsUsed().Where(o => o.RowNumber() > 1))
                {
                    var record = new T();
                    // Empty cells are skipped, so their properties keep whatever new T() gives
                    // them; a nullable field stays null.
                    foreach (var column in columns.Where(o => !row.Cell(o.Key).IsEmpty()))
                    {
                        object value = row.Cell(column.Key).Value;
                        // A nullable field such as int? converts to its underlying type.
                        var type = Nullable.GetUnderlyingType(column.Value.PropertyType) ?? column.Value.PropertyType;
                        try
                        {
                            // A bool read from text is true only for 1, true or yes, in any case
                            // and spacing, so "No" gives false. A numeric cell of 12.5 put into an
                            // int field goes through Convert and becomes 12, and the number 8 put
                            // into a string field becomes "8".
                            column.Value.SetValue(record, type == typeof(bool) && value is string
                                ? new[] { "1", "true", "yes" }.Contains(((string)value).Trim().ToLower())
                                : type == typeof(string) ? Convert.ToString(value, CultureInfo.InvariantCulture).Trim() : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                        }
                        catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                        {
                            // Only the last failing field of a row is named. The record is still
                            // kept in rows; the callers skip it by looking the row up in errors.
                            errors[row.RowNumber()] = column.Value.Name + " is Invalid";
                        }
                    }
                    rows.Add(row.RowNumber(), record);
                }
            }
            return rows;
        }

        /// <summary>
        /// Gives the id of the row of table whose id or name is value. An empty value stays empty;
        /// one that matches nothing is added to missing under its column name.
        /// </summary>
        private static string Find(IDbConnection db, string table, string value, string column, List<string> missing)
        {
            // A whitespace-only value also counts as empty and is returned as null, clearing the
            // field.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            // A value matches by id or by name, so "MHO20" and "SUNDRY DEBTORS" both give "MHO20".
            // No order is given, so when a name is shared, top 1 takes whichever row the server
            // returns first.
            var id = db.ExecuteScalar<string>("Select top 1 Id from " + table + " where Id = @value or Name = @value", new { value });
            if (id == null)
            {
                // Missing entries read as column then value, e.g. "City_Id X".
                missing.Add(column + " " + value);
            }
            return id;
        }

        private static string NotFound(List<string> missing)
        {
            // ["GroupId X", "City_Id Y"] gives "GroupId X, City_Id Y Not Found"; an empty list
            // gives null, which lets it stand last in a ?? chain.
            return missing.Count > 0 ? string.Join(", ", missing) + " Not Found" : null;
        }

        private static string Exists(IDbConnection db, string table, string name)
        {
            // Matches on Name only, so an Alias or another branch's row with the same name also
            // counts.
            return db.ExecuteScalar<int>("Select count(*) from " + table + " where Name = @name", new { name }) > 0 ? name + " Already Exist" : null;
        }

        private HttpResponseMessage Reply(HttpStatusCode status, object value)
        {
            var res = Request.CreateResponse(status);
            // An errors dictionary serializes with its row numbers as property names, e.g.
            // {"3":"Name is Required"}.
            res.Content = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
            return res;
        }
        #endregion
    }
}
