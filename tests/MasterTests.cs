/*
 * Runs the master-data routes through create, read, update and delete over HTTP, shaped as the
 * client's screens send them. Each test logs in through the shared ServerFixture and creates
 * records with Save. Save fails the test on any reply other than 200 and returns the body as a
 * JObject, which the test then reads back, changes or deletes. Updates go out as PATCH or PUT
 * depending on the route. Several tests also check refusals: 400 for a missing field or mismatched
 * Id, 404 for a deleted record, and 409 for a master still in use. Many tests delete what they
 * created.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Masters created, changed, listed and deleted as the client's master screens do.</summary>
    [Collection("Server")]
    public class MasterTests
    {
        /// <summary>
        /// This single PATCH method object is reused for every PATCH update in the class.
        /// </summary>
        private static readonly HttpMethod Patch = new HttpMethod("PATCH");
        private readonly ServerFixture server;

        public MasterTests(ServerFixture server)
        {
            this.server = server;
            // The login runs before every test, since xUnit creates a new instance for each one.
            Assert.NotNull(server.Login());
        }

        [Fact]
        public void LedgerGroupAndLedgerAreSavedWithTheirOpeningBalance()
        {
            // Without Under the group is refused with 400, and the reply names the missing field.
            var refused = server.Send(HttpMethod.Post, "api/ledgergroup/", new { Name = "Field Debtors" });
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Contains("Under is Required", server.Text(refused));

            // The new group is placed under the group returned by the fixture's PrimaryGroup.
            var group = Save(HttpMethod.Post, "api/ledgergroup/", new { Name = "Field Debtors", Under = server.PrimaryGroup() });
            Assert.Equal("A", (string)group["Nature"]);
            // HierarchyId is expected to list the ancestor Ids and then the group's own Id, each
            // followed by a semicolon. For example, a new group MHO58 gives MHO2;MHO20;MHO58;.
            Assert.Equal("MHO2;MHO20;" + group["Id"] + ";", (string)group["HierarchyId"]);
            Assert.Equal("Field Debtors", (string)server.Json(server.Send(HttpMethod.Get, "api/LedgerGroup/" + group["Id"]))["Name"]);
            var ledger = Save(HttpMethod.Post, "api/ledger/", new { Name = "Kiran Agencies", GroupId = (string)group["Id"], BalanceA = 500m });
            string id = (string)ledger["Id"];
            Assert.Equal("MHO" + ledger["NumId"], id);
            Assert.Equal("MHO1", (string)ledger["EnteredBy"]);
            // Opening sums the ledger's Accounts rows whose A is 1, so the 500 sent as BalanceA
            // should come back as one or more rows totaling 500.
            Assert.Equal(500m, Opening(ledger));

            ledger["Name"] = "Kiran Agencies Pune";
            ledger["BalanceA"] = 750m;
            // The whole object is patched back with a new balance. The expected 750, rather than
            // 1250, means the opening row is replaced and not added beside the old one.
            Assert.Equal(750m, Opening(Save(Patch, "api/ledger/" + id, ledger)));
            var listed = server.Json(server.Send(HttpMethod.Get, "api/Ledger?where=LedgerGroups.Name eq 'Field Debtors'"));
            Assert.Equal("Kiran Agencies Pune", (string)listed.Single()["Name"]);

            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Ledger/" + id).StatusCode);
            Assert.Empty(server.Json(server.Send(HttpMethod.Get, "api/Ledger?where=LedgerGroups.Name eq 'Field Debtors'")));
            // A second delete of the same Id answers 404, and so does a read.
            Assert.Equal(HttpStatusCode.NotFound, server.Send(HttpMethod.Delete, "api/Ledger/" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, server.Send(HttpMethod.Get, "api/Ledger/" + id).StatusCode);
            // The group is deleted only after its single ledger is gone.
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/LedgerGroup/" + group["Id"]).StatusCode);
        }

        [Fact]
        public void NewFirmListsItsPrimaryLedgerGroups()
        {
            var groups = server.Json(server.Send(HttpMethod.Get, "api/LedgerGroup"));
            // Enumerable.Range(1, 33) yields 1 to 33, so Ids MHO1 through MHO33 must all be
            // listed.
            Assert.All(Enumerable.Range(1, 33), n => Assert.Contains(groups, o => (string)o["Id"] == "MHO" + n));
            Assert.Equal("SUNDRY DEBTORS", (string)groups.Single(o => (string)o["Id"] == "MHO20")["Name"]);
            Assert.Equal("SUNDRY CREDITORS", (string)groups.Single(o => (string)o["Id"] == "MHO23")["Name"]);
        }

        [Fact]
        public void MastersSentWithABlankBranchAreNumberedInTheFirstBranch()
        {
            // One body shape is posted to all three routes, twice each, with Branch_Id blank.
            // Every returned Id is expected to start with MHO.
            foreach (var path in new[] { "api/ledgergroup/", "api/discount/", "api/item/" })
                for (int i = 0; i < 2; i++)
                    Assert.StartsWith("MHO", (string)Save(HttpMethod.Post, path, new { Name = "Blank Branch " + i, Under = server.PrimaryGroup(), Rate = 1m, Branch_Id = "" })["Id"]);
        }

        [Fact]
        public void ItemIsSavedWithItsGroupsAndClub()
        {
            var brand = Save(HttpMethod.Post, "api/itemgroup2/", new { Name = "Sunrise Brand" });
            var club = Save(HttpMethod.Post, "api/itemClub/", new { Name = "Rice Club" });
            // The club made through api/itemClub is expected to appear under the api/Club listing.
            Assert.Contains(server.Json(server.Send(HttpMethod.Get, "api/Club")), o => (string)o["Name"] == "Rice Club");
            var item = Save(HttpMethod.Post, "api/item/", new { Name = "Basmati Rice", ItemGroup2 = (string)brand["Id"], ItemClubId = (string)club["Id"], SaleRate = 80m });
            string id = (string)item["Id"];
            // The test expects ItemCode to be the item's Id and Alias to be its Name, since
            // neither was sent.
            Assert.Equal(id, (string)item["ItemCode"]);
            Assert.Equal("Basmati Rice", (string)item["Alias"]);

            item["SaleRate"] = 85m;
            Save(HttpMethod.Put, "api/item/" + id, item);
            // Putting to MHO0 with a body whose Id is different is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, server.Send(HttpMethod.Put, "api/item/MHO0", item).StatusCode);
            var listed = server.Json(server.Send(HttpMethod.Get, "api/Item?where=Items.Name eq 'Basmati Rice'")).Single();
            Assert.Equal(85m, (decimal)listed["SaleRate"]);
            // The listing is expected to carry the names of the joined brand and club, not only
            // their Ids.
            Assert.Equal("Sunrise Brand", (string)listed["ItemGroup2Name"]);
            Assert.Equal("Rice Club", (string)listed["ItemClubsName"]);

            // The item is deleted first, then the brand and the club it referred to.
            foreach (var path in new[] { "api/Item/" + id, "api/ItemGroup2/" + brand["Id"], "api/ItemClub/" + club["Id"] })
            {
                Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, path).StatusCode);
            }
            Assert.Empty(server.Json(server.Send(HttpMethod.Get, "api/Item?where=Items.Name eq 'Basmati Rice'")));
        }

        [Fact]
        public void LedgerAndItemInUseAreNotDeleted()
        {
            // This builds a chain in which each record uses the one before: a ledger, a tax
            // category naming it as SaleLedgerId, an item in that category, and a sale of the item
            // to the ledger.
            string party = (string)Save(HttpMethod.Post, "api/ledger/", new { Name = "Used Party", GroupId = server.PrimaryGroup() })["Id"];
            string tax = (string)Save(HttpMethod.Post, "api/TaxCategory/", new { Name = "Used GST", SaleLedgerId = party })["Id"];
            string item = (string)Save(HttpMethod.Post, "api/item/", new { Name = "Used Item", TaxCategoryId = tax })["Id"];
            var sale = Save(HttpMethod.Post, "api/Voucher", new { VoucherSeriesId = "MHO1", VoucherDate = 20220415, Ledger_Id = party, Metas = new[] { new { ItemId = item, Quantity = 1m } } });
            // While the sale uses the item, deleting the item answers 409. It succeeds once the
            // sale is gone.
            Assert.Equal(HttpStatusCode.Conflict, server.Send(HttpMethod.Delete, "api/Item/" + item).StatusCode);
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Voucher/" + sale["Id"]).StatusCode);
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Item/" + item).StatusCode);
            // The tax category still names the ledger.
            Assert.Equal(HttpStatusCode.Conflict, server.Send(HttpMethod.Delete, "api/Ledger/" + party).StatusCode);
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/TaxCategory/" + tax).StatusCode);
            // The ledger can be deleted only after the tax category that names it has been
            // deleted.
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Ledger/" + party).StatusCode);
        }

        [Fact]
        public void ChargeSetKeepsItsChargesWhenItsUpdateFails()
        {
            string sundry = (string)Save(HttpMethod.Post, "api/Sundry/", new { Name = "Loading Charge" })["Id"];
            string id = (string)Save(HttpMethod.Post, "api/chargeset/", new { Name = "Loading Set", ChargeMetas = new[] { new { SundryId = sundry, Amount = 25m } } })["Id"];
            // A PUT with ChargeMetas null is expected to be refused with any status other than
            // 200. The read that follows shows that the set's one charge line is still stored.
            Assert.NotEqual(HttpStatusCode.OK, server.Send(HttpMethod.Put, "api/chargeset/" + id, new { Id = id, Name = "Loading Set", ChargeMetas = (object)null }).StatusCode);
            Assert.Equal(sundry, (string)server.Json(server.Send(HttpMethod.Get, "api/ChargeSet/" + id))["ChargeMetas"].Single()["SundryId"]);

            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/ChargeSet/" + id).StatusCode);
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Sundry/" + sundry).StatusCode);
        }

        [Fact]
        public void ItemGroupsAreListedLeavingOutTheNamedOne()
        {
            string[] ids = { (string)Save(HttpMethod.Post, "api/itemgroup/", new { Name = "Pulses" })["Id"], (string)Save(HttpMethod.Post, "api/itemgroup/", new { Name = "Grains" })["Id"] };
            var response = server.Send(HttpMethod.Get, "api/ItemGroup?where=Status eq 1 and not Name eq 'Pulses'");
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // Where(ids.Contains) keeps only the two groups made here, because other groups may
            // exist. Of those two, only Grains should pass the not filter.
            Assert.Equal(new[] { ids[1] }, server.Json(response).Select(o => (string)o["Id"]).Where(ids.Contains));
            foreach (var id in ids) Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/ItemGroup/" + id).StatusCode);
        }

        [Fact]
        public void MetaSettingsAreListedByTheirFilterOrderAndPage()
        {
            foreach (var name in new[] { "Meta Zeta", "Meta Alpha", "Meta Mid" }) Save(HttpMethod.Post, "api/MetaSetting/", new { Name = name });
            // The filter keeps Meta Zeta and Meta Alpha, and ordering by Name gives Alpha then
            // Zeta. Skip 1 then take 1 leaves only Meta Zeta.
            var response = server.Send(HttpMethod.Get, "api/MetaSetting?where=Name eq 'Meta Zeta' or Name eq 'Meta Alpha'&orderby=Name&take=1&skip=1");
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            Assert.Equal(new[] { "Meta Zeta" }, server.Json(response).Select(o => (string)o["Name"]));
        }

        [Fact]
        public void ControlRoomSettingIsSavedByItsNumber()
        {
            var setting = Save(HttpMethod.Post, "api/ControlRoom/", new { Feature = "Test Switch", PossibleValues = "Yes|No", SelectedValue = "No" });
            // Control room settings have an integer Id, not an MHO-prefixed string.
            int id = (int)setting["Id"];
            setting["SelectedValue"] = "Yes";
            Assert.Equal(id, (int)Save(HttpMethod.Put, "api/ControlRoom/" + id, setting)["Id"]);
            setting["Id"] = id + 1;
            // A body Id of id + 1 sent to the path for id is refused with 400. The listing below
            // shows that the stored value is still Yes.
            Assert.Equal(HttpStatusCode.BadRequest, server.Send(HttpMethod.Put, "api/ControlRoom/" + id, setting).StatusCode);
            var listed = server.Json(server.Send(HttpMethod.Get, "api/ControlRoom?where=Feature eq 'Test Switch'"));
            Assert.Equal("Yes", (string)listed.Single()["SelectedValue"]);

            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/ControlRoom/" + id).StatusCode);
            Assert.Empty(server.Json(server.Send(HttpMethod.Get, "api/ControlRoom?where=Feature eq 'Test Switch'")));
        }

        [Fact]
        public void RemarkNameSettingNamesTheRemarkColumn()
        {
            var remark = Save(HttpMethod.Post, "api/MetaSetting/", new { Name = "Remark", DisplayName = "Remark", PropertyName = "Remark" });
            // The setting row named Remark1 Name is expected to exist already, so Single reads it,
            // and the test changes its SelectedValue.
            var setting = (JObject)server.Json(server.Send(HttpMethod.Get, "api/ControlRoom?where=Feature eq 'Remark1 Name'")).Single();
            setting["SelectedValue"] = "Lot No";
            Save(HttpMethod.Put, "api/ControlRoom/" + setting["Id"], setting);
            // The test expects that saving the setting renames the DisplayName of the Remark meta
            // setting to Lot No.
            Assert.Equal("Lot No", (string)server.Json(server.Send(HttpMethod.Get, "api/MetaSetting/" + remark["Id"]))["DisplayName"]);
        }

        [Fact]
        public void MenuTabGroupAndButtonAreSaved()
        {
            var tab = Save(HttpMethod.Post, "api/uiMenuTab/", new { Name = "Masters2", DisplayIndex = 9 });
            tab["Name"] = "Extra Masters";
            // The tab is renamed by patching back the whole object that the create returned.
            Save(Patch, "api/uiMenuTab/" + tab["Id"], tab);
            var group = Save(HttpMethod.Post, "api/uiMenuGroup/", new { Name = "Places", UiMenuTabId = (string)tab["Id"] });
            var button = Save(HttpMethod.Post, "api/MenuButton/", new { Name = "Towns", UiMenuGroupId = (string)group["Id"], TableName = "Cities", PageName = "VCity" });
            // The button's Id is expected to be MHO followed by its NumId.
            Assert.Equal("MHO" + button["NumId"], (string)button["Id"]);
            Assert.Equal("Extra Masters", (string)server.Json(server.Send(HttpMethod.Get, "api/UIMenuTab?where=Id eq '" + tab["Id"] + "'")).Single()["Name"]);
            Assert.Equal("Towns", (string)server.Json(server.Send(HttpMethod.Get, "api/MenuButton?where=UiMenuGroupId eq '" + group["Id"] + "'")).Single()["Name"]);

            // Children are deleted before their parents: the button, then the group, then the tab.
            foreach (var path in new[] { "api/MenuButton/" + button["Id"], "api/UIMenuGroup/" + group["Id"], "api/UIMenuTab/" + tab["Id"] })
            {
                Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, path).StatusCode);
            }
            // Deleting the tab a second time answers 404.
            Assert.Equal(HttpStatusCode.NotFound, server.Send(HttpMethod.Delete, "api/UIMenuTab/" + tab["Id"]).StatusCode);
        }

        [Fact]
        public void UserLogsInWithThePasswordChangedThroughUserInfo()
        {
            var user = Save(HttpMethod.Post, "api/userInfo/", new { Name = "clerk", Password = "first" });
            user["Password"] = "second";
            Save(Patch, "api/userInfo/" + user["Id"], user);
            // After the password change the old password no longer logs in, and the new one does.
            Assert.Null(server.Login("clerk", "first"));
            Assert.NotNull(server.Login("clerk", "second"));
            // The test logs in again with the fixture's defaults before it lists and deletes the
            // user.
            Assert.NotNull(server.Login());
            Assert.Contains("clerk", server.Json(server.Send(HttpMethod.Get, "api/UserInfo")).Select(o => (string)o["Name"]));

            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/UserInfo/" + user["Id"]).StatusCode);
            // Once the user is deleted, its password no longer logs in.
            Assert.Null(server.Login("clerk", "second"));
        }

        [Fact]
        public void PartyOfAnotherStateTakesTheStateOfItsGstin()
        {
            var party = Save(HttpMethod.Post, "api/ledger/", new { Name = "Canara Agencies", GroupId = server.PrimaryGroup(), GSTIN = "29AAACC1206D1ZK" });
            // The party's state is expected to have the GSTCode 29, which matches the first two
            // digits of the GSTIN sent.
            Assert.Equal("29", (string)server.Json(server.Send(HttpMethod.Get, "api/State/" + party["State_Id"]))["GSTCode"]);
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Ledger/" + party["Id"]).StatusCode);
        }

        [Fact]
        public void ProductionSavedAsItsPageSendsListsWithItsItem()
        {
            // This local helper creates an item with the Loose variant and returns its Id.
            string Item(string name) => (string)Save(HttpMethod.Post, "api/item/", new { Name = name, Variant = "Loose" })["Id"];
            string made = Item("Ladoo Box"), sugar = Item("Ladoo Sugar"), besan = Item("Ladoo Besan");
            // As VProduction sends it: the lines carry the item's name and variant for the grid.
            var saved = Save(HttpMethod.Post, "api/production/", new
            {
                ItemId = made, Status = 1,
                ProductionMetas = new[]
                {
                    new { Serial = 1, ItemId = sugar, ItemNameV = "Ladoo Sugar", Variant = "Loose", Quantity = 2m, Weight = 2m },
                    new { Serial = 2, ItemId = besan, ItemNameV = "Ladoo Besan", Variant = "Loose", Quantity = 3m, Weight = 0m },
                },
            });
            string id = (string)saved["Id"];
            // The lines are sorted by Serial and formatted as Id:quantity. The decimal quantity is
            // cast to int, so 2 prints as 2.
            Assert.Equal(new[] { sugar + ":2", besan + ":3" }, saved["ProductionMetas"].OrderBy(o => (int)o["Serial"]).Select(o => o["ItemId"] + ":" + (int)(decimal)o["Quantity"]));
            // The listing may hold other productions, so Single picks out the one with this Id.
            var listed = server.Json(server.Send(HttpMethod.Get, "api/Production?orderby=rec.ItemsName &where=Status eq 1")).Single(o => (string)o["Id"] == id);
            Assert.Equal("Ladoo Box", (string)listed["ItemsName"]);

            var edited = (JObject)server.Json(server.Send(HttpMethod.Get, "api/Production/" + id));
            // The edited body keeps only the besan line, with its quantity changed to 5. The
            // patched reply is expected to have only that line, so the sugar line is gone.
            edited["ProductionMetas"] = new JArray(edited["ProductionMetas"].Single(o => (string)o["ItemId"] == besan));
            edited["ProductionMetas"][0]["Quantity"] = 5m;
            var patched = Save(Patch, "api/production/" + id, edited);
            Assert.Equal(besan + ":5", patched["ProductionMetas"].Select(o => o["ItemId"] + ":" + (int)(decimal)o["Quantity"]).Single());
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Production/" + id).StatusCode);
        }

        [Fact]
        public void BranchSavedOnItsPageReachesTheLoginAndTheGstr3BWorkbook()
        {
            // The Branch button opens the list of Branches, whose Add and Edit open VBranch.
            var button = server.Json(server.Send(HttpMethod.Get, "api/MenuButton?where=Id eq 'MHO50'")).Single();
            // Button MHO50 is expected to open the Branches table through the page Pag_Branch.
            Assert.Equal("Branches|Pag_Branch", button["TableName"] + "|" + button["PageName"]);
            var branch = (JObject)server.Json(server.Send(HttpMethod.Get, "api/Branch/MHO"));
            branch["GstNumber"] = "27AAAPB1234C1Z5";
            branch["email"] = "office@branch.test";
            branch["SmtpPassword"] = "branch-secret";
            Save(HttpMethod.Put, "api/branch/MHO", branch);
            // A new login is expected to carry the branch's GST number and email as BranchGST and
            // BranchEmail.
            var login = server.Login();
            Assert.Equal("27AAAPB1234C1Z5", (string)login["BranchGST"]);
            Assert.Equal("office@branch.test", (string)login["BranchEmail"]);
            Assert.Equal("branch-secret", (string)server.Json(server.Send(HttpMethod.Get, "api/Branch/MHO"))["SmtpPassword"]);
            var export = server.Send(HttpMethod.Get, "api/Export/GSTR3BExcel", null, new System.Collections.Generic.Dictionary<string, string> { { "FromDate", "20220401" }, { "ToDate", "20220430" }, { "Mode", "A" } });
            // The reply is a JSON Base64 string, which Newtonsoft turns into bytes. Those bytes
            // are a zip archive with one entry, a workbook whose GSTR-3B sheet has the GST number
            // in C5.
            using (var zip = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(server.Text(export)))))
            using (var entry = new System.IO.MemoryStream())
            {
                zip.Entries.Single().Open().CopyTo(entry);
                Assert.Equal("27AAAPB1234C1Z5", new ClosedXML.Excel.XLWorkbook(entry).Worksheet("GSTR-3B").Cell("C5").GetString());
            }

            // A new branch is saved under the Id typed on its page and opens again with its state.
            Save(HttpMethod.Post, "api/branch/", new { Id = "PNE", Name = "Pune Depot", BusinessId = 1, State = "MHO1", GstNumber = "27AAAPB1234C2Z4", Status = 1 });
            var added = server.Json(server.Send(HttpMethod.Get, "api/Branch/PNE"));
            Assert.Equal("Maharashtra", (string)added["StatesName"]);
            // GstApiTokenTime was not sent, but the saved branch is expected to have a value for
            // it.
            Assert.NotNull((DateTime?)added["GstApiTokenTime"]);
            Assert.Contains("PNE", server.Json(server.Send(HttpMethod.Get, "api/Branch?where=Status eq 1")).Select(o => (string)o["Id"]));
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Branch/PNE").StatusCode);
        }

        /// <summary>
        /// The reply body must be a JSON object; an array reply would make the cast fail.
        /// </summary>
        private JObject Save(HttpMethod method, string path, object body)
        {
            var response = server.Send(method, path, body);
            Assert.True(response.StatusCode == HttpStatusCode.OK, path + ": " + response.StatusCode + " " + server.Text(response));
            return (JObject)server.Json(response);
        }

        /// <summary>
        /// Opening sums the amounts of the Accounts rows whose A is 1. A ledger without such rows
        /// gives 0.
        /// </summary>
        private static decimal Opening(JObject ledger) => ledger["Accounts"].Where(o => (int)o["A"] == 1).Sum(o => (decimal)o["Amount"]);

        [Fact]
        public void ItemGroups3And4RenamedOnTheirPagesLeaveRoomForTheNextGroup()
        {
            foreach (var path in new[] { "api/itemgroup3/", "api/itemgroup4/" })
            {
                var first = Save(HttpMethod.Post, path, new { Name = "Jars" });
                // As VItemGroup3 and VItemGroup4 send it: the Id and the Name alone.
                Save(HttpMethod.Put, path + first["Id"], new { Id = (string)first["Id"], Name = "Glass Jars" });
                // A rename that sends only the Id and the Name leaves NumId as it was.
                Assert.Equal((int)first["NumId"], (int)server.Json(server.Send(HttpMethod.Get, path + first["Id"]))["NumId"]);
                var second = Save(HttpMethod.Post, path, new { Name = "Lids" });
                // The next group created after the rename gets an Id different from the first.
                Assert.NotEqual((string)first["Id"], (string)second["Id"]);
                foreach (var group in new[] { first, second }) Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, path + group["Id"]).StatusCode);
            }
        }

        [Fact]
        public void DiscountDeletedBeforeItsSaveIsNotFound()
        {
            var discount = Save(HttpMethod.Post, "api/discount/", new { Rate = 5m });
            Assert.Equal(HttpStatusCode.OK, server.Send(HttpMethod.Delete, "api/Discount/" + discount["Id"]).StatusCode);
            discount["Rate"] = 7m;
            // A PUT to a discount already deleted answers 404 and does not create the record
            // again.
            Assert.Equal(HttpStatusCode.NotFound, server.Send(HttpMethod.Put, "api/discount/" + discount["Id"], discount).StatusCode);
        }
    }
}
