/*
 * Merges duplicate master records (cities, ledgers, items and item groups) into one surviving
 * record. Get picks the kind from the route id, reads the ToMerge and MergeWith request headers,
 * and passes them to a method for that kind. Each of those methods names its table and the
 * Table.Column references that point at it, then calls Merge. Merge rewrites each reference from
 * every merged id to the survivor and then deletes the merged row unless told to keep it; ledgers
 * first move their opening balances onto the survivor. InUse uses the same reference lists to
 * check whether any row still points at an id.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Data.SqlClient;
using System.Web.Http;
using System.Linq;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Dynamic;
using BusinessLogic.Models;
using System.Web.Http.Cors;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public partial class MergeController : ApiController
    {
        /// <summary>The columns that refer to a ledger.</summary>
        internal static readonly string[] LedgerReferences = {
            "AccountsBooks.Ledger_Id", "AccountsBooks.OppositeLedger_Id", "Adjustments.LedgerId", "Discounts.LedgerId", "Items.GodownLedgerId", "Kantas.Ledger_Id",
            "Ledgers.Agent", "Ledgers.TransporterId", "Ledgers.PaymentCollectorId", "Ledgers.SalesManId", "Ledgers.SisterConcernLedgerId", "Ledgers.DefaultShipTo",
            "Orders.Ledger_Id", "StocksBooks.GodownId", "Sundries.Ledger_Id", "TDSHeads.Ledger_Id",
            "TaxCategories.PurLedgerId", "TaxCategories.SaleLedgerId", "TaxCategories.CInLedgerId", "TaxCategories.SInLedgerId", "TaxCategories.IInLedgerId",
            "TaxCategories.COutLedgerId", "TaxCategories.SOutLedgerId", "TaxCategories.IOutLedgerId",
            "Vouchers.Ledger_Id", "Vouchers.DispatchFrom", "Vouchers.LedgerId2", "Vouchers.Agent", "Vouchers.IEPortId", "Vouchers.TransporterId", "Vouchers.SalesManId",
            "Vouchers.CashPartyId", "Vouchers.CreditLedgerId", "Vouchers.DebitLedgerId",
            "VoucherMetas.Ledger_Id", "VoucherMetas.LedgerId2", "VoucherMetas.GodownLedger_Id", "VoucherMetas.CLedgerId", "VoucherMetas.SLedgerId", "VoucherMetas.ILedgerId"
        };

        /// <summary>The columns that refer to an item.</summary>
        internal static readonly string[] ItemReferences = {
            "CopyRates.ItemId", "Discounts.ItemId", "Kantas.ItemId", "Orders.ItemId", "Productions.ItemId", "ProductionMetas.ItemId", "StocksBooks.ItemId", "VoucherMetas.ItemId"
        };

        /// <summary>Whether a row refers to id through one of the references; a ledger's own opening rows, which go with it, don't count.</summary>
        internal static bool InUse(System.Data.IDbConnection cnn, string[] references, string id)
        {
            // Any stops at the first reference whose count is above zero, so later references are
            // queried only until a hit is found.
            return references.Any(reference =>
            {
                var column = reference.Split('.');
                // Rows of AccountsBooks and Adjustments with no voucher are the ledger's opening
                // rows, so for those two references only rows that have a voucher are counted;
                // every other reference counts all rows.
                string opening = reference == "AccountsBooks.Ledger_Id" ? " and VoucherId is not null" : reference == "Adjustments.LedgerId" ? " and Voucher_Id is not null" : "";
                // For Kantas.ItemId this runs Select count(*) from Kantas where ItemId = @Id;
                // table and column are split from the reference string, and the id is passed as a
                // parameter.
                return cnn.ExecuteScalar<int>($"Select count(*) from {column[0]} where {column[1]} = @Id{opening}", new { Id = id }) > 0;
            });
        }

        // GET: api/Merge/5
        public HttpResponseMessage Get(string id)
        {
            switch (id)
            {
                case "City":
                    // HttpHeaders.GetValues throws when the header is absent, so ToMerge and
                    // MergeWith must both be sent; ToMerge may hold several ids joined by |.
                    string toMergeCity = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithCity = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    return City(toMergeCity, mergewithCity);
                case "Ledger":
                    string toMergeLeger = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithLeger = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    // Keep is optional and defaults to No; only the exact value Yes keeps the
                    // merged ledgers.
                    string keepLedger = Request.Headers.Contains("Keep") ? Request.Headers.GetValues("Keep").FirstOrDefault() : "No";
                    return Ledger(toMergeLeger, mergewithLeger,keepLedger);
                case "Item":
                    string toMergeItem = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithItem = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    return Item(toMergeItem, mergewithItem);
                // The three group kinds share one path, in which the route id is used both as the
                // table name and as the column name in Items and CopyRates.
                case "ItemGroup2":
                case "ItemGroup3":
                case "ItemGroup4":
                    string toMergeGroup = Request.Headers.GetValues("ToMerge").FirstOrDefault();
                    string mergewithGroup = Request.Headers.GetValues("MergeWith").FirstOrDefault();
                    return ItemGroup(id, toMergeGroup, mergewithGroup);
                default:
                    return Request.CreateResponse(HttpStatusCode.NoContent, id + " report does not exist.");
            }
        }

        private HttpResponseMessage City(string toMerge, string mergeWith)
        {
            // Cities are referred to only by a ledger's city and a voucher's cash city.
            return Merge("Cities", new[] { "Ledgers.City_Id", "Vouchers.CashCity" }, toMerge, mergeWith, false);
        }

        private HttpResponseMessage Ledger(string toMerge, string mergeWith, string keep)
        {
            using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // The opening balances go with the ledger, so a later rewrite of the books keeps them.
                foreach (var id in toMerge.Split('|').Where(o => o != mergeWith))
                {
                    // A merged id with no ledger row is skipped here but still goes through Merge
                    // below.
                    var merged = cnn.Query<Ledger>("Select * from Ledgers where Id = @Id", new { Id = id }).FirstOrDefault();
                    if (merged == null) continue;
                    // The merged ledger's balances are added to the survivor's and then set to
                    // zero, so a kept ledger doesn't count them twice. Merging L2 with BalanceA 50
                    // into L1 with BalanceA 100 leaves L1 at 150 and L2 at 0.
                    cnn.Execute("Update Ledgers set BalanceA = BalanceA + @BalanceA, BalanceB = BalanceB + @BalanceB where Id = @MergeWith", new { merged.BalanceA, merged.BalanceB, MergeWith = mergeWith });
                    cnn.Execute("Update Ledgers set BalanceA = 0, BalanceB = 0 where Id = @Id", new { Id = id });
                }
            }
            // The balance connection is closed before Merge opens its own.
            return Merge("Ledgers", LedgerReferences, toMerge, mergeWith, keep == "Yes");
        }

        private HttpResponseMessage Item(string toMerge, string mergeWith)
        {
            return Merge("Items", ItemReferences, toMerge, mergeWith, false);
        }

        private HttpResponseMessage ItemGroup(string group, string toMerge, string mergeWith)
        {
            // For ItemGroup3 this rewrites Items.ItemGroup3 and CopyRates.ItemGroup3 and deletes
            // from the ItemGroup3 table.
            return Merge(group, new[] { "Items." + group, "CopyRates." + group }, toMerge, mergeWith, false);
        }

        /// <summary>
        /// Points every reference to each record of toMerge (ids joined by "|") at mergeWith, then
        /// deletes that record unless keep is set. The mergeWith record itself is left as it is.
        /// </summary>
        private HttpResponseMessage Merge(string table, string[] references, string toMerge, string mergeWith, bool keep)
        {
            using (var cnn = new SqlConnection(Utility.GetDbConnectionString(Request)))
            {
                // An id equal to mergeWith is skipped, so listing the survivor in ToMerge never
                // deletes it or points it at itself.
                foreach (var id in toMerge.Split('|').Where(o => o != mergeWith))
                {
                    foreach (var reference in references)
                    {
                        var column = reference.Split('.');
                        // For Vouchers.Agent this becomes Update Vouchers set Agent = @MergeWith
                        // where Agent = @Id.
                        cnn.Execute($"Update {column[0]} set {column[1]} = @MergeWith where {column[1]} = @Id", new { MergeWith = mergeWith, Id = id });
                    }
                    // The delete comes after all of this id's references are rewritten, so no
                    // listed column still holds the deleted id.
                    if (!keep)
                    {
                        cnn.Execute($"Delete from {table} where Id = @Id", new { Id = id });
                    }
                }
            }
            return Request.CreateResponse(HttpStatusCode.OK, "Merge Successfully");
        }
    }
}
