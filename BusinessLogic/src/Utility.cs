/*
 * Static helpers that run against an open database connection through Dapper. One reads the
 * business start value, one resolves the caller's user id from an Auth header, and the Fit*
 * methods prepare lists of new records before they are saved. Each Fit* method takes the branch
 * from the first list element, falling back to the first row of Branches. It reads the highest
 * NumId stored for that branch in the matching table, numbers the elements consecutively from
 * there and builds each Id by joining branch and number. Lists are changed in place and nothing is
 * written here, so a batch must be saved before the next call for the same branch or its numbers
 * repeat.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using BusinessLogic.Controllers;
using BusinessLogic.Models;
using System.Data.SqlClient;
using System.Web;
using Dapper;
using System.Net.Http.Headers;
using System.Dynamic;

namespace BusinessLogic
{
    public static partial class Utility
    {
        /// <summary>
        /// Returns the StartDate column of the first row the Businesses query yields, as an int.
        /// </summary>
        public static int StartDate(IDbConnection conn)
        {
            int d = 0;
            try
            {
                // The direct cast throws when the table is empty (null result) or the column is
                // not an int, and the catch below reports that.
                d = (int)conn.ExecuteScalar("Select StartDate from Businesses");
            }
            catch(Exception e)
            {
                // Any failure, whether in the query or the cast, is rethrown as a plain Exception
                // with the original message appended; the inner exception is not kept.
                throw new Exception("Invalid Date. " + e.Message);
            }
            return d;            
        }
        /// <summary>
        /// Resolves a user Id from the "Auth" header, which must hold Base64 of "name:password". It
        /// returns null when no user matches; with no header it returns an Id from UserInfoes with
        /// no credentials checked.
        /// </summary>
        public static string GetAuth(HttpRequestMessage Request, IDbConnection conn)
        {
            // Only the first value of the header is used; a missing header becomes an empty string
            // so the length test below picks the fallback branch.
            string header = Request.Headers.Contains("Auth") ? Request.Headers.GetValues("Auth").FirstOrDefault() : "";
            string name = "";
            string password = "";
            if (header.Length > 0)
            {
                // A header that is not valid Base64 makes this throw a FormatException, which is
                // not caught here.
                byte[] data = Convert.FromBase64String(header);
                string decodedString = Encoding.UTF8.GetString(data);
                // Text without a colon makes index 1 throw. With more than one colon, only the
                // text between the first and second colon is taken as the password.
                name = decodedString.Split(':')[0];
                password = decodedString.Split(':')[1];
                // Both name and password are lowered before being bound, and the columns are
                // lowered in SQL, so the match ignores case in both fields. The parameters are
                // bound, not concatenated into the query.
                return (conn.ExecuteScalar<string>("Select Id from UserInfoes where Lower(Name) = @name and Lower(Password) = @password", new { name = name.ToLower(), password = password.ToLower() }));
            }
            else
            {
                // Without the header, the Id of whichever UserInfoes row the database returns
                // first is used.
                return (conn.ExecuteScalar<string>("Select top 1 id from UserInfoes"));
            }
        }
        /// <summary>
        /// The list must be non-empty; FirstOrDefault on an empty list gives null and the property
        /// access throws. If the first city has no branch, it gets one and all cities then share
        /// it. For example, branch "B1" with a stored maximum of 4 gives NumIds 5, 6, 7 and Ids
        /// "B15", "B16", "B17".
        /// </summary>
        public static void FitCity(IDbConnection db, List<City> cities)
        {
            if (string.IsNullOrWhiteSpace(cities.FirstOrDefault().Branch_Id))
            {
                cities.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
            }
            string branch_id = cities.FirstOrDefault().Branch_Id;
            // isnull turns a branch with no cities into 0, so numbering then starts at 1.
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Cities where Branch_Id = @branch_id", new { branch_id });
            foreach (City city in cities)
            {
                city.Branch_Id = branch_id;
                city.NumId = Max + 1;
                Max = Max + 1;
                // String plus int concatenates, so Id is the branch text followed by the number's
                // digits.
                city.Id = city.Branch_Id + city.NumId;
                // A blank Alias falls back to the Name.
                if (string.IsNullOrWhiteSpace(city.Alias))
                {
                    city.Alias = city.Name;
                }
            }
        }
        /// <summary>
        /// Same numbering as FitCity against the Kantas table, with no Alias default.
        /// </summary>
        public static void FitKanta(IDbConnection db, List<Kanta> kantas)
        {
            if (string.IsNullOrWhiteSpace(kantas.FirstOrDefault().Branch_Id))
            {
                kantas.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
            }
            string branch_id = kantas.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Kantas where Branch_Id = @branch_id", new { branch_id });
            foreach (Kanta kanta in kantas)
            {
                kanta.Branch_Id = branch_id;
                kanta.NumId = Max + 1;
                Max = Max + 1;
                kanta.Id = kanta.Branch_Id + kanta.NumId;

            }
        }
        /// <summary>
        /// Numbers the list only when the first state has no Id; otherwise the whole list is left
        /// unnumbered and only the first state's Alias is filled.
        /// </summary>
        public static void FitState(IDbConnection db, List<State> states)
        {
            if (string.IsNullOrWhiteSpace(states.FirstOrDefault().Id))
            {
                if (string.IsNullOrWhiteSpace(states.FirstOrDefault().Branch_Id))
                {
                    states.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
                }
                string branch_id = states.FirstOrDefault().Branch_Id;
                // NumIds come from the States table for the resolved branch.
                int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from States where Branch_Id = @branch_id", new { branch_id });
                foreach (State state in states)
                {
                    state.Branch_Id = branch_id;
                    state.NumId = Max + 1;
                    Max = Max + 1;
                    state.Id = state.Branch_Id + state.NumId.ToString();
                    if (string.IsNullOrWhiteSpace(state.Alias))
                    {
                        state.Alias = state.Name;
                    }
                }
            }
            else
            {
                // Only the first element's Alias is defaulted in this branch; the other states are
                // not touched.
                if (string.IsNullOrWhiteSpace(states.FirstOrDefault().Alias))
                {
                    states.FirstOrDefault().Alias = states.FirstOrDefault().Name;
                }
            }
        }
        /// <summary>
        /// Numbers item groups against the Itemgroup2 table, sharing the first element's branch
        /// across the list.
        /// </summary>
        public static void FitItemGroup2(IDbConnection db, List<ItemGroup2> itemgroup2)
        {
            if (string.IsNullOrWhiteSpace(itemgroup2.FirstOrDefault().Branch_Id))
            {
                itemgroup2.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
            }
            string branch_id = itemgroup2.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Itemgroup2 where Branch_Id = @branch_id", new { branch_id });
            foreach (ItemGroup2 itemgroup in itemgroup2)
            {
                itemgroup.Branch_Id = branch_id;
                itemgroup.NumId = Max + 1;
                Max = Max + 1;
                itemgroup.Id = itemgroup.Branch_Id + itemgroup.NumId;
                // Branch_Id was assigned just above from branch_id, so this only runs when the
                // branch lookup itself returned blank.
                if (string.IsNullOrWhiteSpace(itemgroup.Branch_Id))
                {
                    itemgroup.Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
                }
            }
        }
        /// <summary>
        /// Same numbering as FitItemGroup2, using the Itemgroup3 table.
        /// </summary>
        public static void FitItemGroup3(IDbConnection db, List<ItemGroup3> itemgroup3)
        {
            if (string.IsNullOrWhiteSpace(itemgroup3.FirstOrDefault().Branch_Id))
            {
                itemgroup3.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = itemgroup3.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Itemgroup3 where Branch_Id = @branch_id", new { branch_id });
            foreach (ItemGroup3 itemgroup in itemgroup3)
            {
                itemgroup.Branch_Id = branch_id;
                itemgroup.NumId = Max + 1;
                Max = Max + 1;
                itemgroup.Id = itemgroup.Branch_Id + itemgroup.NumId;
                if (string.IsNullOrWhiteSpace(itemgroup.Branch_Id))
                {
                    itemgroup.Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
                }
            }

        }
        /// <summary>
        /// Same numbering as FitItemGroup2, using the Itemgroup4 table.
        /// </summary>
        public static void FitItemGroup4(IDbConnection db, List<ItemGroup4> itemgroup4)
        {
            if (string.IsNullOrWhiteSpace(itemgroup4.FirstOrDefault().Branch_Id))
            {
                itemgroup4.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = itemgroup4.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Itemgroup4 where Branch_Id = @branch_id", new { branch_id });
            foreach (ItemGroup4 itemgroup in itemgroup4)
            {
                itemgroup.Branch_Id = branch_id;
                itemgroup.NumId = Max + 1;
                Max = Max + 1;
                itemgroup.Id = itemgroup.Branch_Id + itemgroup.NumId;
                if (string.IsNullOrWhiteSpace(itemgroup.Branch_Id))
                {
                    itemgroup.Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
                }
            }
        }
        /// <summary>
        /// Numbers ledger clubs from the LedgerClubs maximum for the first element's branch.
        /// </summary>
        public static void FitLedgerClub(IDbConnection db, List<LedgerClub> ledgerClubs)
        {
            if (string.IsNullOrWhiteSpace(ledgerClubs.FirstOrDefault().Branch_Id))
            {
                ledgerClubs.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = ledgerClubs.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from LedgerClubs where Branch_Id = @branch_id", new { branch_id });
            foreach (LedgerClub ledgerClub in ledgerClubs)
            {
                ledgerClub.Branch_Id = branch_id;
                ledgerClub.NumId = Max + 1;
                Max = Max + 1;
                ledgerClub.Id = ledgerClub.Branch_Id + ledgerClub.NumId;
            }
        }
        /// <summary>
        /// Numbers item clubs from the ItemClubs maximum for the first element's branch.
        /// </summary>
        public static void FitItemClub(IDbConnection db, List<ItemClub> itemClubs)
        {
            if (string.IsNullOrWhiteSpace(itemClubs.FirstOrDefault().Branch_Id))
            {
                itemClubs.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = itemClubs.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from ItemClubs where Branch_Id = @branch_id", new { branch_id });
            foreach (ItemClub itemClub in itemClubs)
            {
                itemClub.Branch_Id = branch_id;
                itemClub.NumId = Max + 1;
                Max = Max + 1;
                itemClub.Id = itemClub.Branch_Id + itemClub.NumId;

            }
        }
        /// <summary>
        /// Numbers sundries from the Sundries maximum and fills a blank Alias from Name.
        /// </summary>
        public static void FitSundries(IDbConnection db, List<Sundry> sundries)
        {
            if (string.IsNullOrWhiteSpace(sundries.FirstOrDefault().Branch_Id))
            {
                sundries.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = sundries.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Sundries where Branch_Id = @branch_id", new { branch_id });
            foreach (Sundry sundry in sundries)
            {
                sundry.Branch_Id = branch_id;
                sundry.NumId = Max + 1;
                Max = Max + 1;
                sundry.Id = sundry.Branch_Id + sundry.NumId;
                if (string.IsNullOrWhiteSpace(sundry.Alias))
                {
                    sundry.Alias = sundry.Name;
                }
            }
        }
        /// <summary>
        /// Numbers tax categories from the TaxCategories maximum and fills a blank Alias from Name.
        /// </summary>
        public static void FitTaxCategories(IDbConnection db, List<TaxCategory> taxCategories)
        {
            if (string.IsNullOrWhiteSpace(taxCategories.FirstOrDefault().Branch_Id))
            {
                taxCategories.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = taxCategories.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from TaxCategories where Branch_Id = @branch_id", new { branch_id });
            foreach (TaxCategory taxCategory in taxCategories)
            {
                taxCategory.Branch_Id = branch_id;
                taxCategory.NumId = Max + 1;
                Max = Max + 1;
                taxCategory.Id = taxCategory.Branch_Id + taxCategory.NumId;
                if (string.IsNullOrWhiteSpace(taxCategory.Alias))
                {
                    taxCategory.Alias = taxCategory.Name;
                }
            }
        }
        /// <summary>
        /// Only a null branch triggers the Branches lookup here; an empty or whitespace branch is
        /// kept and used for the maximum query and the Ids. The first element's own Branch_Id is
        /// not rewritten before the loop.
        /// </summary>
        public static void FitRoles(IDbConnection db, List<Role> role)
        {
            string branch_id = role.FirstOrDefault().Branch_Id;
            if (branch_id == null)
                branch_id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
            var Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Roles where Branch_Id = @branch_id", new { branch_id });
            foreach (Role rol in role)
            {
                rol.Branch_Id = branch_id;
                rol.NumId = Max + 1;
                Max = Max + 1;
                rol.Id = rol.Branch_Id + rol.NumId;
                if (string.IsNullOrWhiteSpace(rol.Branch_Id))
                {
                    rol.Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
                }
            }
        }
        /// <summary>
        /// Besides numbering, fills defaults on each item so blank text fields are stored as set
        /// values.
        /// </summary>
        public static void FitItem(IDbConnection db, List<Item> items)
        {
            string branch_id = items.FirstOrDefault().Branch_Id;
            // A blank branch is looked up once and shared by every item.
            if (string.IsNullOrWhiteSpace(branch_id))
                branch_id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
            var Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Items where Branch_Id = @branch_id", new { branch_id });
            foreach (Item item in items)
            {
                item.Branch_Id = branch_id;
                item.NumId = Max + 1;
                Max = Max + 1;
                item.Id = item.Branch_Id + item.NumId;
                if (string.IsNullOrWhiteSpace(item.Alias))
                {
                    item.Alias = item.Name;
                }
                if (string.IsNullOrWhiteSpace(item.Branch_Id))
                {
                    item.Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
                }
                if(string.IsNullOrWhiteSpace(item.Variant))
                {
                    // Null or whitespace Variant and HSNCode become empty strings.
                    item.Variant = "";
                }
                if(string.IsNullOrWhiteSpace(item.HSNCode))
                {
                    item.HSNCode = "";
                }
                // The attached tax category object is cleared on each item, while other fields are
                // left as given.
                item.TaxCategoryNav = null;
                if(string.IsNullOrWhiteSpace(item.ItemCode))
                {
                    // A blank ItemCode takes the newly built Id, e.g. "B15".
                    item.ItemCode = item.Id;
                }
                if(string.IsNullOrWhiteSpace(item.RateOn))
                {
                    // A blank RateOn defaults to "Nug".
                    item.RateOn = "Nug";
                }
            }
        }
        /// <summary>
        /// The first series supplies branch, voucher group and alias, looking up the first Branches
        /// and VoucherGroups rows when blank. These values are then copied onto every element.
        /// </summary>
        public static void FitVoucherSeries(IDbConnection db, List<VoucherSeries> voucherSeries)
        {
            if (string.IsNullOrWhiteSpace(voucherSeries.FirstOrDefault().Branch_Id))
            {
                voucherSeries.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select Top 1 id from Branches");
            }
            if (string.IsNullOrWhiteSpace(voucherSeries.FirstOrDefault().VoucherGroupId))
            {
                voucherSeries.FirstOrDefault().VoucherGroupId = db.ExecuteScalar<string>(@"Select Top 1 id from VoucherGroups");
            }
            string branch_id = voucherSeries.FirstOrDefault().Branch_Id;
            string voucherGroupId = voucherSeries.FirstOrDefault().VoucherGroupId;
            if (string.IsNullOrWhiteSpace(voucherSeries.FirstOrDefault().Alias))
            {
                // The alias default uses the first element's Name, and that alias overwrites every
                // element's Alias in the loop.
                voucherSeries.FirstOrDefault().Alias = voucherSeries.FirstOrDefault().Name;
            }
            string alias = voucherSeries.FirstOrDefault().Alias;
            string enteredBy = voucherSeries.FirstOrDefault().EnteredBy;
            // The maximum is taken per branch only, so series in different voucher groups share
            // one number sequence.
            var Max = db.ExecuteScalar<int>(@"Select isnull(max(NumId),0)as MaxId from VoucherSeries where Branch_Id = @branch_id", new { branch_id });
            foreach (VoucherSeries vouchSeries in voucherSeries)
            {
                vouchSeries.VoucherGroupId = voucherGroupId;
                vouchSeries.Branch_Id = branch_id;
                vouchSeries.NumId = Max + 1;
                Max = Max + 1;
                vouchSeries.Id = vouchSeries.Branch_Id + vouchSeries.NumId;
                vouchSeries.Alias = alias;
            }
        }
        /// <summary>
        /// Resolves branch and role from the first user, falling back to the first rows of Branches
        /// and Roles. Every user in the list gets that branch and role before numbering.
        /// </summary>
        public static void FitUserinfo(IDbConnection db, List<UserInfo> userinfoes)
        {
            if (string.IsNullOrWhiteSpace(userinfoes.FirstOrDefault().Branch_Id))
            {
                userinfoes.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id from Branches");
            }
            string branch_id = userinfoes.FirstOrDefault().Branch_Id;
            if (string.IsNullOrWhiteSpace(userinfoes.FirstOrDefault().RoleId))
            {
                userinfoes.FirstOrDefault().RoleId = db.ExecuteScalar<string>(@"Select top 1 id from Roles");
            }
            string roleId = userinfoes.FirstOrDefault().RoleId;
            // NumIds continue from the highest NumId in Userinfoes for the branch.
            int Max = db.ExecuteScalar<int>("Select isnull(max(NumId),0) as MaxId from Userinfoes where Branch_Id = @branch_id", new { branch_id });
            foreach (UserInfo userinfo in userinfoes)
            {
                userinfo.RoleId = roleId;
                userinfo.Branch_Id = branch_id;
                userinfo.NumId = Max + 1;
                Max = Max + 1;
                userinfo.Id = userinfo.Branch_Id + userinfo.NumId;
            }

        }
        /// <summary>
        /// Numbers containers from the Containers maximum for the first element's branch, e.g.
        /// maximum 0 on branch "B2" gives Id "B21" first.
        /// </summary>
        public static void FitContainer(IDbConnection db, List<Container> containers)
        {
            if (string.IsNullOrWhiteSpace(containers.FirstOrDefault().Branch_Id))
            {
                containers.FirstOrDefault().Branch_Id = db.ExecuteScalar<string>(@"Select top 1 id  from Branches");
            }
            string branch_id = containers.FirstOrDefault().Branch_Id;
            int Max = db.ExecuteScalar<int>(@"Select isnull(max(NumId),0) as MaxId from Containers where Branch_Id = @branch_id", new { branch_id });
            foreach (Container cont in containers)
            {
                cont.Branch_Id = branch_id;
                cont.NumId = Max + 1;
                Max = Max + 1;
                cont.Id = cont.Branch_Id + cont.NumId;
            }
        }
    }
}
