/*
 * Tests the server's import routes end to end over HTTP. Workbooks are built in memory with
 * ClosedXML, posted as Base64 JSON strings, and the masters they create are read back through the
 * ledger, item and voucher routes. Other prerequisites are seeded by importing sheets or by
 * sending raw SQL through the ExecuteQuery route. Workbook, Send and Import form one path:
 * Workbook lays out the sheet, Send encodes and posts it, and Import also insists on a 200 reply.
 * The tests share one ServerFixture with the other classes in the Server collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Because this class is in the Server collection, xUnit gives it the same ServerFixture
    /// instance as the other classes there and does not run those classes in parallel.
    /// </summary>
    [Collection("Server")]
    public class ImportTests
    {
        private readonly ServerFixture server;

        public ImportTests(ServerFixture server)
        {
            this.server = server;
            // xUnit builds a new instance for every test, so this login runs before each test
            // body, and a null result fails the test before the body starts.
            Assert.NotNull(server.Login());
        }

        [Fact]
        public void ImportedWorkbookOfLedgersAndItemsBecomesMasters()
        {
            // The group has to exist before the ledger sheet is imported, because that sheet's
            // group column holds the group's name rather than its Id.
            Import("LedgerGroup", new[] { "Name", "Under" }, new object[] { "Retail Customers", "Sundry Debtors" });
            var ledgerSheet = new[]
            {
                new object[] { "Asha Traders", "Retail Customers", "Pune", 1500 },
                new object[] { "Bharat Stores", "Retail Customers", "Nashik", -250 },
            };
            // The expected reply counts the data rows, so this two-row sheet should answer "2
            // Records Imported". The header row is not counted.
            Assert.Equal("2 Records Imported", Import("Ledger", new[] { "Name", "Group Id", "Address1", "BalanceA" }, ledgerSheet));
            // Both rows have the same Name and differ only in Variant, and the test expects both
            // to be taken as separate items.
            Assert.Equal("2 Records Imported", Import("Item", new[] { "Name", "Variant", "SaleRate", "MaintainStock" },
                new object[] { "Toor Dal", "1 Kg", 120, "Yes" }, new object[] { "Toor Dal", "5 Kg", 590, "Yes" }));

            // Ledgers sorts by Name, so the order checked on the next line does not depend on the
            // order the server returns.
            var ledgers = Ledgers("Retail Customers");
            Assert.Equal(new[] { "Asha Traders", "Bharat Stores" }, ledgers.Select(o => (string)o["Name"]));
            var asha = ledgers.First();
            Assert.Equal(1500m, (decimal)asha["BalanceA"]);
            // The opening balance is checked in two places: as BalanceA and as the sum of the
            // ledger's Accounts rows whose A is 1. The 1500 from the sheet must appear in both.
            var accounts = server.Json(server.Send(HttpMethod.Get, "api/Ledger/" + asha["Id"]))["Accounts"];
            Assert.Equal(1500m, accounts.Where(o => (int)o["A"] == 1).Sum(o => (decimal)o["Amount"]));
            Assert.Equal("Pune", (string)asha["Address1"]);
            // The Id is expected to be MHO followed by NumId. For example, a NumId of 57 gives
            // MHO57.
            Assert.Equal("MHO" + (int)asha["NumId"], (string)asha["Id"]);
            Assert.Equal("MHO1", (string)asha["EnteredBy"]);
            // The list is filtered by name because other tests in the collection also add items.
            var items = server.Json(server.Send(HttpMethod.Get, "api/Item")).Where(o => (string)o["Name"] == "Toor Dal").ToList();
            Assert.Equal(new[] { "1 Kg", "5 Kg" }, items.Select(o => (string)o["Variant"]).OrderBy(o => o));
            // Single fails unless exactly one imported row has the 5 Kg variant.
            Assert.Equal(590m, items.Where(o => (string)o["Variant"] == "5 Kg").Select(o => (decimal)o["SaleRate"]).Single());

            // The same sheet again is refused row by row, and nothing more is written.
            var again = Send("Ledger", Workbook(new[] { "Name", "GroupId", "Address1", "BalanceA" }, ledgerSheet));
            // On a refusal the reply is 406 rather than 200, and its body maps sheet row numbers
            // to messages.
            Assert.Equal(HttpStatusCode.NotAcceptable, again.StatusCode);
            var errors = JsonConvert.DeserializeObject<Dictionary<int, string>>(server.Text(again));
            // Row numbers count the header as row 1, so the first data row is key 2 and the second
            // is key 3.
            Assert.Equal("Asha Traders Already Exist", errors[2]);
            Assert.Equal("Bharat Stores Already Exist", errors[3]);
            // Two ledgers are still in the group, which shows that the refused import wrote
            // nothing.
            Assert.Equal(2, Ledgers("Retail Customers").Count);
        }

        [Fact]
        public void TallySaleExportCarriesASavedSale()
        {
            Import("LedgerGroup", new[] { "Name", "Under" }, new object[] { "Wholesale Customers", "Sundry Debtors" });
            Import("Ledger", new[] { "Name", "GroupId" }, new object[] { "Chitra Foods", "Wholesale Customers" }, new object[] { "Grain Sales", "Sundry Debtors" });
            // The select takes the Id of the Grain Sales ledger as SaleLedgerId. That link is why
            // the exported voucher is expected to name Grain Sales as its ledger.
            Execute("Insert into TaxCategories(Id,Name,Alias,IsService,GST,SaleLedgerId,Branch_Id,NumId,EnteredBy,Status) "
                + "Select 'IMPT1','GST Nil','GST Nil',0,0,Id,'MHO',900,'MHO1',1 from Ledgers where Name = 'Grain Sales'");
            // The item refers to its tax category by the category's name, GST Nil.
            Import("Item", new[] { "Name", "TaxCategoryId", "SaleRate" }, new object[] { "Jowar", "GST Nil", 30 });
            var party = Ledgers("Wholesale Customers").Single();
            var item = server.Json(server.Send(HttpMethod.Get, "api/Item")).Single(o => (string)o["Name"] == "Jowar");

            // The amounts agree with each other: 10 × 30.05 = 300.50, which is the line amount,
            // the taxable amount and the voucher total.
            var sale = new
            {
                VoucherSeriesId = "MHO1",
                VoucherDate = 20220420,
                Ledger_Id = (string)party["Id"],
                Narration = "Jowar on credit",
                Amount = 300.50m,
                Metas = new[] { new { ItemId = (string)item["Id"], Quantity = 10m, Rate = 30.05m, Amount = 300.50m, TaxableAmount = 300.50m } },
            };
            var saved = server.Send(HttpMethod.Post, "api/Voucher", sale, new Dictionary<string, string> { { "Number", "701" } });
            // Passing the reply text as the assertion message shows the server's error when the
            // save fails.
            Assert.True(saved.StatusCode == HttpStatusCode.OK, server.Text(saved));

            // The date range covers only the sale's own day, 20220420.
            var response = server.Send(HttpMethod.Get, "api/TallyConn/Sale", null,
                new Dictionary<string, string> { { "FromDate", "20220420" }, { "ToDate", "20220420" }, { "Mode", "Business" } });
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // The reply is a JSON string that holds XML text, so it is deserialized to a string
            // before the XML fragments are searched.
            var voucher = JsonConvert.DeserializeObject<string>(server.Text(response));
            Assert.Contains("<VOUCHER ACTION=\"Create\" VCHTYPE=\"Sales\">", voucher);
            Assert.Contains("<DATE>20220420</DATE>", voucher);
            Assert.Contains("<NARRATION>Jowar on credit</NARRATION>", voucher);
            Assert.Contains("<PARTYLEDGERNAME>Chitra Foods</PARTYLEDGERNAME>", voucher);
            Assert.Contains("<LEDGERNAME>Grain Sales</LEDGERNAME>", voucher);
            // The amount is expected with four decimals, so 300.50 shows as 300.5000.
            Assert.Contains("<AMOUNT>300.5000</AMOUNT>", voucher);
        }

        [Fact]
        public void TallyPurchaseFileSavesItsPurchasesOnAFirmWithItsPartyLedger()
        {
            // TLYP1 is placed under MHO23, the group the master tests expect to be named SUNDRY
            // CREDITORS. It serves as both the purchase ledger and the sale ledger of the tax
            // category inserted next.
            Execute("Insert into Ledgers(Id,GroupId,Name,CreditLimit,DueDays,IgnoreNature,BalanceA,BalanceB,Status,Branch_Id,DefaultRebate,DefaultRebat2,"
                + "DefaultRebat3,DistanceKM,AllowPS,EnteredBy,NumId,TurnOver,IsTDS,MaintainBalanceAdjustment) "
                + "Select 'TLYP1','MHO23','Tally Purchase Account',0,0,0,0,0,1,'MHO',0,0,0,0,0,'MHO1',901,0,0,0");
            // The where not exists guard keeps an existing tax category with Id MHO1 as it is, so
            // the insert only adds the row when none exists.
            Execute("Insert into TaxCategories(Id,Name,Alias,IsService,GST,PurLedgerId,SaleLedgerId,Branch_Id,NumId,EnteredBy,Status) "
                + "Select 'MHO1','GST Nil Tally','GST Nil Tally',0,0,'TLYP1','TLYP1','MHO',1,'MHO1',1 where not exists (Select 1 from TaxCategories where Id = 'MHO1')");
            // The envelope holds one Purchase voucher with reference TP-101 and one Sales voucher.
            // The purchase line's quantity text " 25 Kgs" has a leading space and a unit, and the
            // test later expects it stored as 25.
            string file = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("<ENVELOPE><HEADER><TALLYREQUEST>Import Data</TALLYREQUEST></HEADER><BODY><IMPORTDATA>"
                + "<REQUESTDESC><REPORTNAME>Vouchers</REPORTNAME></REQUESTDESC><REQUESTDATA>"
                + "<TALLYMESSAGE><VOUCHER VCHTYPE=\"Purchase\" ACTION=\"Create\"><DATE>20220510</DATE><VOUCHERTYPENAME>Purchase</VOUCHERTYPENAME>"
                + "<REFERENCE>TP-101</REFERENCE><ALLINVENTORYENTRIES.LIST><STOCKITEMNAME>Tally Basmati</STOCKITEMNAME><ACTUALQTY> 25 Kgs</ACTUALQTY>"
                + "</ALLINVENTORYENTRIES.LIST></VOUCHER></TALLYMESSAGE>"
                + "<TALLYMESSAGE><VOUCHER VCHTYPE=\"Sales\" ACTION=\"Create\"><DATE>20220511</DATE><VOUCHERTYPENAME>Sales</VOUCHERTYPENAME>"
                + "<REFERENCE>TS-7</REFERENCE></VOUCHER></TALLYMESSAGE></REQUESTDATA></IMPORTDATA></BODY></ENVELOPE>"));
            // As the Import From Tally page sends it: the file's Base64 text as a JSON string.
            Func<HttpResponseMessage> send = () => server.Send(HttpMethod.Post, "api/ImportTallyConn/Purchase", "\"" + file + "\"");
            // This runs the query again on each call. The filter on ReferenceNumber limits the
            // result to vouchers saved from TP-101.
            Func<List<JToken>> purchases = () => server.Json(server.Send(HttpMethod.Get, "api/Voucher?where=Vouchers.ReferenceNumber eq 'TP-101'", null,
                new Dictionary<string, string> { { "Mode", "A" } })).ToList();

            // The purchases are saved on the party ledger MHO173; a firm without it is answered with the server's error.
            var refused = send();
            // Without ledger MHO173 the route answers 500, and the next check shows that no
            // voucher was saved.
            Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
            Assert.Empty(purchases());
            // This adds the missing party ledger MHO173 under the same group, with State_Id MHO1
            // and NumId 173.
            Execute("Insert into Ledgers(Id,GroupId,Name,State_Id,CreditLimit,DueDays,IgnoreNature,BalanceA,BalanceB,Status,Branch_Id,DefaultRebate,DefaultRebat2,"
                + "DefaultRebat3,DistanceKM,AllowPS,EnteredBy,NumId,TurnOver,IsTDS,MaintainBalanceAdjustment) "
                + "Select 'MHO173','MHO23','Tally Suppliers','MHO1',0,0,0,0,0,1,'MHO',0,0,0,0,0,'MHO1',173,0,0,0");
            var taken = send();
            Assert.True(taken.StatusCode == HttpStatusCode.OK, server.Text(taken));
            // Single shows that exactly one voucher was saved for TP-101.
            var purchase = purchases().Single();
            Assert.Equal("Purchase", (string)purchase["VoucherGroupsName"]);
            Assert.Equal("MHO173", (string)purchase["Ledger_Id"]);
            Assert.Equal(20220510, (int)purchase["VoucherDate"]);
            // The list reply is not used for the lines; the single-voucher route is queried to
            // read the voucher's Metas.
            var line = server.Json(server.Send(HttpMethod.Get, "api/Voucher/" + purchase["Id"], null, new Dictionary<string, string> { { "Mode", "A" } }))["Metas"].Single();
            Assert.Equal(25m, (decimal)line["Quantity"]);
            Assert.Equal("Tally Basmati", (string)server.Json(server.Send(HttpMethod.Get, "api/Item/" + line["ItemId"]))["Name"]);

            // A purchase whose stock row can't be written (its key is already taken) is refused and leaves none of its rows.
            Execute("Insert into StocksBooks(Id,VoucherId,Serial,Quantity,Weight,Amount,A,B,AB) "
                + "Select 'V|MHO' + cast(max(NumId) + 1 as nvarchar(10)) + '|1','MHO0',1,0,0,0,0,0,0 from Vouchers where Branch_Id = 'MHO'");
            // The row inserted above takes the Id the next voucher's first stock line is expected
            // to use. For example, if the largest MHO NumId is 40, that Id is V|MHO41|1, so the
            // write of that stock line collides and the save fails.
            Assert.Equal(HttpStatusCode.InternalServerError, send().StatusCode);
            // Only the earlier purchase is still there, so the failed save also left no voucher
            // row.
            Assert.Single(purchases());
            // The blocking row is found by its VoucherId MHO0 and removed, so it does not affect
            // later saves.
            Execute("Delete from StocksBooks where VoucherId = 'MHO0'");
        }

        /// <summary>Imports a one-sheet workbook as the client's Import page does and expects it taken.</summary>
        private string Import(string id, string[] header, params object[][] rows)
        {
            // The failure message carries the route id, the status and the body, so a refused
            // sheet shows the server's reason.
            var response = Send(id, Workbook(header, rows));
            Assert.True(response.StatusCode == HttpStatusCode.OK, id + ": " + response.StatusCode + " " + server.Text(response));
            return server.Text(response);
        }

        /// <summary>The body the client sends: the file's Base64 text as a JSON string.</summary>
        private HttpResponseMessage Send(string id, byte[] file)
        {
            // The Base64 alphabet contains no quote or backslash, so wrapping the text in quotes
            // is enough to make it a valid JSON string.
            return server.Send(HttpMethod.Post, "api/Import/" + id, "\"" + Convert.ToBase64String(file) + "\"");
        }

        /// <summary>
        /// The header goes in row 1 and each data row in the next row, starting at row 2, which is
        /// why the error keys start at 2. Rows may have different lengths; cells past a row's end
        /// stay empty.
        /// </summary>
        private static byte[] Workbook(string[] header, object[][] rows)
        {
            using (var workbook = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                var sheet = workbook.AddWorksheet("Sheet1");
                // ClosedXML counts cells from 1, so array index c goes to column c + 1.
                for (int c = 0; c < header.Length; c++) sheet.Cell(1, c + 1).Value = header[c];
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++) sheet.Cell(r + 2, c + 1).Value = rows[r][c];
                // The workbook is saved into the memory stream, and ToArray copies the bytes out
                // before both objects are disposed.
                workbook.SaveAs(stream);
                return stream.ToArray();
            }
        }

        private List<JToken> Ledgers(string group)
        {
            // The filter is URL-escaped, so the spaces and quotes in it reach the server as one
            // query value.
            var response = server.Send(HttpMethod.Get, "api/Ledger?where=" + Uri.EscapeDataString("LedgerGroupsName = '" + group + "'"));
            Assert.True(response.StatusCode == HttpStatusCode.OK, server.Text(response));
            // Sorting by Name gives callers a fixed order no matter how the server orders its
            // reply.
            return server.Json(response).OrderBy(o => (string)o["Name"]).ToList();
        }

        private void Execute(string query)
        {
            // The SQL is escaped and passed in the name-value dictionary that Send takes. A reply
            // other than 200 fails the test and shows the query.
            var response = server.Send(new HttpMethod("PATCH"), "api/ExecuteQuery", null,
                new Dictionary<string, string> { { "Query", Uri.EscapeDataString(query) } });
            Assert.True(response.StatusCode == HttpStatusCode.OK, query + ": " + response.StatusCode + " " + server.Text(response));
        }
    }
}
