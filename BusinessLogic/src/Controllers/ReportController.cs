/*
 * Serves GET requests for many business reports by using the id value to pick one report builder
 * and passing it parameters read from request headers. Each case reads its own headers, turns
 * date, count and rate headers into numbers, and returns whatever HttpResponseMessage the chosen
 * builder produces. Some headers must be present, while others fall back to a default such as
 * "Business" for Mode or an empty string for filters. Requests from any origin, with any header or
 * method, are accepted for cross-origin calls.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.UI;
using BusinessLogic.Models;
using Dapper;

namespace BusinessLogic.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public partial class ReportController : ApiController
    {
        /// <summary>
        /// Only id comes from the request's routing or query data; every other parameter is read
        /// from HTTP headers, so a client has to send dates, ledgers and modes as headers, not as
        /// query values. The action's own work is confined to picking the builder and parsing
        /// numbers. A header that must be present but is missing makes GetValues throw
        /// InvalidOperationException, and a non-numeric date makes int.Parse throw FormatException.
        /// Either exception leaves this action without a response.
        /// </summary>
        [HttpGet]
        public HttpResponseMessage GetReports(string id)
        {
            // The switch compares id with ordinal string equality, so a match must be exact and is
            // case-sensitive: "DayBook" matches, "daybook" falls to default. A null id matches no
            // case and also reaches default. Locals declared in any case share the scope of the
            // whole switch block, which is why each case uses its own suffixed names such as
            // fromDateE and fromDateH. Reusing a name like fromDate in another case would not
            // compile.
            switch (id)
            {
                // This report takes no parameters beyond id, so no headers are read and none are
                // required.
                case "PhoneBook":
                    return PhoneBook();
                case "CustomerDetailByPhone":
                    // MobileNo is required. If the header appears with several values,
                    // FirstOrDefault keeps only the first, and the text goes to
                    // CustomerDetailByPhone unparsed. Header names are matched case-insensitively,
                    // so "mobileno" is found as well.
                    string mobileno = Request.Headers.GetValues("MobileNo").FirstOrDefault();
                    return CustomerDetailByPhone(mobileno);
                case "ReferenceNumber":
                    // Both SeriesId and LedgerId are required and stay strings, so they are not
                    // checked for format here. The m-prefixed names keep them apart from serid in
                    // the VoucherNumber case, which shares the switch scope.
                    string mserid = Request.Headers.GetValues("SeriesId").FirstOrDefault();
                    string mlid = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return NextReferenceNumber(mserid,mlid);
                case "VoucherNumber":
                    string serid = Request.Headers.GetValues("SeriesId").FirstOrDefault();
                    // MyDate must be an integer string. For example, "abc" or "" throws
                    // FormatException, and a value beyond the Int32 range throws
                    // OverflowException, before NextVoucherNumber is called.
                    int fdt = int.Parse(Request.Headers.GetValues("MyDate").FirstOrDefault());
                    return NextVoucherNumber(serid, fdt);
                case "VoucherByIRN":
                    // IRN is required and goes through as raw text.
                    string vir = Request.Headers.GetValues("IRN").FirstOrDefault();
                    return VoucherByIRN(vir);
                case "DayBook":
                    // FromDate, ToDate and Mode are all required here. Unlike the later cases,
                    // Mode has no "Business" fallback, so omitting it throws instead of using a
                    // default.
                    int fromDateE = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateE= int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodE = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return DayBook(fromDateE, toDateE, remmodE);
                case "InwardSupply":
                    // This case uses the same three required headers as DayBook. Only the builder
                    // called differs.
                    int fromDateH = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateH = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodH = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return InwardSupply(fromDateH, toDateH, remmodH);
                case "HSNPurchase":
                    // This case requires FromDate, ToDate and Mode, with no default for Mode.
                    int fromDateI = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateI = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodI = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return HSNPurchase(fromDateI, toDateI, remmodI);
                case "HSNSale":
                    // This has the same header set as HSNPurchase. The I1 suffix only keeps the
                    // names unique within the switch.
                    int fromDateI1 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateI1 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodI1 = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return HSNSale(fromDateI1, toDateI1,remmodI1);
                case "OutwardSupply":
                    // FromDate, ToDate and Mode are all required, with no default for Mode.
                    int fromDateI2 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateI2 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodI2 = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return OutwardSupply(fromDateI2, toDateI2, remmodI2);
                case "OpeningTrial":
                    // No dates are read for this report. Mode alone is required, with no fallback.
                    string remmodN = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return OpeningTrial(remmodN);
                case "StandardTrial":
                    // Only ToDate is read, so this report takes a single cut-off date rather than
                    // a range.
                    int toDateM = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    // Contains is checked before GetValues so that a missing Mode header gives
                    // "Business" instead of an exception. For example, a request without Mode
                    // passes StandardTrial(toDateM, "Business"), while "Mode: Other" passes
                    // "Other". A Mode header sent with an empty value still counts as present, so
                    // its empty text is passed.
                    string remmodM = Request.Headers.Contains("Mode")? Request.Headers.GetValues("Mode").FirstOrDefault():"Business";
                    return StandardTrial(toDateM, remmodM);
                // The headers are read in the order dates, Mode, LedgerId, but the builder takes
                // LedgerId first. Keep this argument order if the reads are reordered. LedgerId is
                // required here.
                case "PaymentCollectorOutstanding":
                    int fromDatePCO = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDatePCO = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string rmodPCO = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerPCO = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return PaymentCollectorOutstanding(ledgerPCO,fromDatePCO, toDatePCO, rmodPCO);
                case "SupplierBillDue":
                    int fromDateSBD = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateSBD = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodSBD = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    // LedgerId is optional in this case and falls back to an empty string, so
                    // SupplierBillDue receives "" when the client does not name a ledger.
                    string ledgerIdSBD = Request.Headers.Contains("LedgerId") ? Request.Headers.GetValues("LedgerId").FirstOrDefault() : "";
                    return SupplierBillDue(ledgerIdSBD, fromDateSBD, toDateSBD, remmodSBD);
                case "SalesManOutstanding":
                    // Apart from Mode, all eight headers read here are required: SalesManId,
                    // FromDate, ToDate, Group1, Group2, Department, Rates and Party. Rates and
                    // Party stay strings and are not parsed here.
                    string salesmanId= Request.Headers.GetValues("SalesManId").FirstOrDefault();
                    int fromDateSM = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateSM = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodSM = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string grp1 = Request.Headers.GetValues("Group1").FirstOrDefault();
                    string grp2 = Request.Headers.GetValues("Group2").FirstOrDefault();
                    string dept= Request.Headers.GetValues("Department").FirstOrDefault();
                    string rates = Request.Headers.GetValues("Rates").FirstOrDefault();
                    string party = Request.Headers.GetValues("Party").FirstOrDefault();
                    // The argument order differs from the read order: salesman, both groups, the
                    // two dates, then department, rates, party and mode last.
                    return SalesManOutstanding(salesmanId, grp1, grp2, fromDateSM, toDateSM,dept,rates,party, remmodSM);
                case "MovedAccSummary":
                    // Only the date range and an optional Mode are needed. The range is passed on
                    // without checking that FromDate is not after ToDate.
                    int fromDateMAS = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateMAS = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodMAS = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    return MovedAccSummary( fromDateMAS, toDateMAS, remmodMAS);
                case "GroupTrial":
                    // Like StandardTrial, this case reads a single ToDate and an optional Mode.
                    int toDateGT = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodGT = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    return GroupTrial(toDateGT, remmodGT);
                case "CashLedger":
                    // The date range is required and Mode is optional. No ledger header is read
                    // for this report.
                    int fromDateCL = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateCL = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodCL = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    return CashLedger(fromDateCL, toDateCL, remmodCL);
                case "Ledger":
                    // Ledger, ItemWiseLedger, DetailedLedger and AgentReport read the same four
                    // headers. LedgerId is required, Mode falls back to "Business", and the ledger
                    // id is passed before the dates.
                    int fromDateF = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateF = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodF = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerG = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return Ledger(ledgerG,fromDateF, toDateF, remmodF);
                case "ItemWiseLedger":
                    // This case mirrors the Ledger case header for header, with its own suffixed
                    // names.
                    int fromDateF1 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateF1 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodF1 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerG1 = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return ItemWiseLedger(ledgerG1, fromDateF1, toDateF1, remmodF1);
                case "CrissCrossLedger":
                    // This case needs two ledgers. LedgerId goes first and LedgerId2 second, and
                    // both are required.
                    int fromDateF2 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateF2 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodF2 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerG2 = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string ledgerJ= Request.Headers.GetValues("LedgerId2").FirstOrDefault();
                    return CrissCrossLedger(ledgerG2, ledgerJ,fromDateF2, toDateF2, remmodF2);
                case "DetailedLedger":
                    // Same header set as Ledger: LedgerId is required and Mode is optional.
                    int fromDateIE = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateIE = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodIE = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerGIE = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return DetailedLedger(ledgerGIE, fromDateIE, toDateIE, remmodIE);
                case "AgentReport":
                    // This case also uses the Ledger header set, with LedgerId required.
                    int fromDateC = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateC = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodC = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerGC = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return AgentReport(ledgerGC, fromDateC, toDateC, remmodC);
                case "TcsSale":
                    // The TCS and TDS register cases read only FromDate and ToDate, with no Mode
                    // or ledger header, and hand the two integers straight to their builders.
                    int fromDateC2 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateC2 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return TcsSaleRegister(fromDateC2, toDateC2);
                case "TcsPur":
                    // Only the date range is read for this register.
                    int fromDateC3 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateC3 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return TcsPurRegister(fromDateC3, toDateC3);
                case "TdsSale":
                    // This register also takes only the two dates.
                    int fromDateC4 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateC4 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return TdsSaleRegister(fromDateC4, toDateC4);
                case "TdsPur":
                    // Same as the other tax registers: dates only.
                    int fromDateC5 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateC5 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return TdsPurRegister(fromDateC5, toDateC5);
                case "SaleFilter":
                    // Apart from the required dates, every filter is optional and falls back to an
                    // empty string. This includes the item, three item-group levels, variant and
                    // ledger. For example, sending only ItemGroupId passes "" for ItemId,
                    // ItemGroup2Id, ItemGroup3Id, Variant and LedgerId.
                    int fromDateF3 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateF3 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string filter_itemF3 = Request.Headers.Contains("ItemId") ? Request.Headers.GetValues("ItemId").FirstOrDefault() : "";
                    string filter_itemGroupF3 = Request.Headers.Contains("ItemGroupId") ? Request.Headers.GetValues("ItemGroupId").FirstOrDefault() : "";
                    string filter_itemGroup2F3 = Request.Headers.Contains("ItemGroup2Id") ? Request.Headers.GetValues("ItemGroup2Id").FirstOrDefault() : "";
                    string filter_itemGroup3F3 = Request.Headers.Contains("ItemGroup3Id") ? Request.Headers.GetValues("ItemGroup3Id").FirstOrDefault() : "";
                    string filter_variantF3 = Request.Headers.Contains("Variant") ? Request.Headers.GetValues("Variant").FirstOrDefault() : "";
                    string clId = Request.Headers.Contains("LedgerId") ? Request.Headers.GetValues("LedgerId").FirstOrDefault() : "";
                    return SaleFilter(fromDateF3, toDateF3, filter_itemF3, filter_itemGroupF3, filter_itemGroup2F3, filter_itemGroup3F3, filter_variantF3,clId);
                case "Sale":
                    // Unlike SaleFilter, this case reads only the date range and sends no item or
                    // ledger filters.
                    int fromDateE1 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateE1= int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return Sale(fromDateE1, toDateE1);
                case "PurchaseFilter":
                    // This case has the same optional filters as SaleFilter plus an optional
                    // DateType header, which is passed as the ninth argument and defaults to "".
                    int fromDateF2C = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateF2C = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string filter_itemF2C = Request.Headers.Contains("ItemId") ? Request.Headers.GetValues("ItemId").FirstOrDefault() : "";
                    string filter_itemGroupF2C = Request.Headers.Contains("ItemGroupId") ? Request.Headers.GetValues("ItemGroupId").FirstOrDefault() : "";
                    string filter_itemGroup2F2C = Request.Headers.Contains("ItemGroup2Id") ? Request.Headers.GetValues("ItemGroup2Id").FirstOrDefault() : "";
                    string filter_itemGroup3F2C = Request.Headers.Contains("ItemGroup3Id") ? Request.Headers.GetValues("ItemGroup3Id").FirstOrDefault() : "";
                    string filter_variantF2C = Request.Headers.Contains("Variant") ? Request.Headers.GetValues("Variant").FirstOrDefault() : "";
                    string clId2C = Request.Headers.Contains("LedgerId") ? Request.Headers.GetValues("LedgerId").FirstOrDefault() : "";
                    string dateTP = Request.Headers.Contains("DateType") ? Request.Headers.GetValues("DateType").FirstOrDefault() : "";
                    return PurchaseFilter(fromDateF2C, toDateF2C, filter_itemF2C, filter_itemGroupF2C, filter_itemGroup2F2C, filter_itemGroup3F2C, filter_variantF2C, clId2C,dateTP);
                case "Purchase":
                    // This case reads only the date range. Its names carry no suffix, so no other
                    // case can declare fromDate or toDate.
                    int fromDate = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDate = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return Purchase(fromDate, toDate);
                case "DOReport":
                    // Mill and Branch are read with GetValues without a Contains check, so both
                    // headers have to be sent. Branch may still arrive as any text, including an
                    // empty value.
                    int fromDateD = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateD = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string millI = Request.Headers.GetValues("Mill").FirstOrDefault()?? "";
                    string branchI = Request.Headers.GetValues("Branch").FirstOrDefault();
                    return DOReport(fromDateD, toDateD,millI,branchI);
                case "DebtorAddressBook":
                    // Neither address book reads any header. The id alone selects the report.
                    return DebtorAddressBook();
                case "CreditorAddressBook":
                    return CreditorAddressBook();
                case "HistoryDetails":
                    // Seven headers are required here, with no defaults: FromDate, ToDate, Mode,
                    // LedgerId, ItemId, VouGroup and Count. Count must parse as an int. The
                    // builder takes ledger, dates, count, item, voucher group and mode in that
                    // order.
                    int fromDateHD = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateHD = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remModHD = Request.Headers.GetValues("Mode").FirstOrDefault();
                    string ledgerHD = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string itmNmHD= Request.Headers.GetValues("ItemId").FirstOrDefault();
                    string vTyHD = Request.Headers.GetValues("VouGroup").FirstOrDefault();
                    int Count = int.Parse(Request.Headers.GetValues("Count").FirstOrDefault());
                    return HistoryDetails(ledgerHD, fromDateHD, toDateHD, Count, itmNmHD, vTyHD, remModHD);
                case "StockSummary":
                    // Godown is required. Mode defaults to "Business", and Group1 to Group4 and
                    // Variant default to "". The builder takes the four groups and variant first,
                    // then the dates, godown and mode.
                    int fromDateS = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateS = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string godownS = Request.Headers.GetValues("Godown").FirstOrDefault();
                    string modeS = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string grpn1 = Request.Headers.Contains("Group1") ? Request.Headers.GetValues("Group1").FirstOrDefault() : "";
                    string grpn2 = Request.Headers.Contains("Group2") ? Request.Headers.GetValues("Group2").FirstOrDefault() : "";
                    string grpn3 = Request.Headers.Contains("Group3") ? Request.Headers.GetValues("Group3").FirstOrDefault() : "";
                    string grpn4 = Request.Headers.Contains("Group4") ? Request.Headers.GetValues("Group4").FirstOrDefault() : "";
                    string variant = Request.Headers.Contains("Variant") ? Request.Headers.GetValues("Variant").FirstOrDefault() : "";
                    return StockSummary(grpn1,grpn2,grpn3,grpn4,variant,fromDateS, toDateS, godownS, modeS);
                case "StockValuation":
                    // This case reads the same headers as StockSummary, plus an optional Valuation
                    // header that defaults to "" and is passed last.
                    int fromDateSV = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateSV = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string godownSV = Request.Headers.GetValues("Godown").FirstOrDefault();
                    string modeSV = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string grpn1SV = Request.Headers.Contains("Group1") ? Request.Headers.GetValues("Group1").FirstOrDefault() : "";
                    string grpn2SV = Request.Headers.Contains("Group2") ? Request.Headers.GetValues("Group2").FirstOrDefault() : "";
                    string grpn3SV = Request.Headers.Contains("Group3") ? Request.Headers.GetValues("Group3").FirstOrDefault() : "";
                    string grpn4SV = Request.Headers.Contains("Group4") ? Request.Headers.GetValues("Group4").FirstOrDefault() : "";
                    string variantSV = Request.Headers.Contains("Variant") ? Request.Headers.GetValues("Variant").FirstOrDefault() : "";
                    string valuation = Request.Headers.Contains("Valuation") ? Request.Headers.GetValues("Valuation").FirstOrDefault() : "";
                    return StockValuation(grpn1SV, grpn2SV, grpn3SV, grpn4SV, variantSV, fromDateSV, toDateSV, godownSV, modeSV, valuation);
                case "ItemStock":

                    // Only ToDate is parsed for this report. Mode is read without a fallback, so
                    // it is required here even though ItemLedger treats it as optional.
                    int toDateIS = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string modeIS = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return ItemStock( toDateIS, modeIS);
                case "ItemLedger":
                    // ItemId and Godown are required and Mode is optional. The item is passed
                    // first, followed by the dates, godown and mode.
                    int fromDateIL = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateIL = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string modeIL = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string godownIL = Request.Headers.GetValues("Godown").FirstOrDefault();
                    string itemNameIL = Request.Headers.GetValues("ItemId").FirstOrDefault();
                    return ItemLedger(itemNameIL, fromDateIL,toDateIL,godownIL,  modeIL);
                // The case label contains a space, so the id value must carry it (URL-encoded as
                // %20 in a path) to match. Mode is the only optional header. LedgerId, VType,
                // RegStatus, VState, TaxStatus and TaxSlab are all required, along with the dates.
                case "GST Register":
                    string modeGR = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    int fromDateGR = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateGR = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string ledgerGR = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string vTypeGR = Request.Headers.GetValues("VType").FirstOrDefault();
                    string regStatusGR = Request.Headers.GetValues("RegStatus").FirstOrDefault();
                    string stateGR = Request.Headers.GetValues("VState").FirstOrDefault();
                    string taxStatusGR = Request.Headers.GetValues("TaxStatus").FirstOrDefault();
                    string taxSlabLRGR = Request.Headers.GetValues("TaxSlab").FirstOrDefault();
                    return GSTRegister(ledgerGR,fromDateGR, toDateGR, vTypeGR, regStatusGR, stateGR, taxStatusGR, taxSlabLRGR, modeGR);
                case "LedgerBalance":
                    // GroupId, ToDate and IncludeChild are required. IncludeChild must be an
                    // integer string, because the builder receives an int, not a boolean; "true"
                    // would throw FormatException.
                    string gr_1st = Request.Headers.GetValues("GroupId").FirstOrDefault();
                    int toDtLB = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    int chilDt = int.Parse(Request.Headers.GetValues("IncludeChild").FirstOrDefault());
                    string type = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    return LedgerBalance(gr_1st, toDtLB, chilDt, type);
                
                case "Order":
                    // The Type header is required and passed as-is. OrderPS reads the same header
                    // for its own builder.
                    string ServeLevel = Request.Headers.GetValues("Type").FirstOrDefault();
                    return Order(ServeLevel);
                case "OrderPS":
                    // Same required Type header as the Order case.
                    string ServeLevel1 = Request.Headers.GetValues("Type").FirstOrDefault();
                    return OrderPS(ServeLevel1);
                case "PendingSaudaBrandWise":
                    // Both pending-sauda summaries take only a date range. PendingSaudaDetail adds
                    // a required LedgerId, passed ahead of the dates.
                    int fd1 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int td1 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return PendingSaudaBrandWise(fd1,td1);
                case "PendingSaudaDetail":
                    int fd2 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int td2 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    // LedgerId is required and becomes the first argument.
                    string led = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return PendingSaudaDetail(led,fd2, td2);
                case "PendingSaudaItemWise":
                    // Only the date range is read.
                    int fd4 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int td4 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return PendingSaudaItemWise(fd4, td4);
                case "CommissionReport":
                    // The dates and Mode are all required. Mode has no default here.
                    int fd3 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int td3 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string rm = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return CommissionReport(fd3, td3,rm);
                case "DetailedCommissionReport":
                    // All five headers are required. ItemGroupId is passed first, then LedgerId,
                    // the dates and Mode, which is not the order in which they are read.
                    int fdc31 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int tdc31 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string rmc31 = Request.Headers.GetValues("Mode").FirstOrDefault();
                    string lego31 = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string cat31 = Request.Headers.GetValues("ItemGroupId").FirstOrDefault();
                    return DetailedCommissionReport(cat31,lego31, fdc31, tdc31, rmc31);
                case "Outstanding":
                    // Mode and LedgerId are required here, with no defaults. OnlyPending is
                    // optional and defaults to "Y", so a caller that omits it gets the builder's
                    // "Y" behaviour.
                    int fromDateK = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateK = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodK = Request.Headers.GetValues("Mode").FirstOrDefault();
                    string ledgerK = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string onlyPendingK = Request.Headers.Contains("OnlyPending") ? Request.Headers.GetValues("OnlyPending").FirstOrDefault() : "Y";
                    return Outstanding(ledgerK,fromDateK, toDateK, remmodK, onlyPendingK);
                case "CrissCrossOutstanding":
                    // This case has the Outstanding headers plus a required CrissCrossLedger
                    // header, which goes in as the second argument, after LedgerId.
                    int fromDateKC = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateKC = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodKC = Request.Headers.GetValues("Mode").FirstOrDefault();
                    string ledgerKC = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string ccKC = Request.Headers.GetValues("CrissCrossLedger").FirstOrDefault();
                    string onlyPendingKC = Request.Headers.Contains("OnlyPending") ? Request.Headers.GetValues("OnlyPending").FirstOrDefault() : "Y";
                    return CrissCrossOutstanding(ledgerKC, ccKC, fromDateKC, toDateKC, remmodKC, onlyPendingKC);
                case "GroupOutstanding":
                    // GroupOutstanding, OutstandingAll and AgentWiseOutstandingAll all require
                    // FromDate, ToDate and Mode, with no defaults, and take no ledger header.
                    int fromDateO = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateO = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodO = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return GroupOutstanding(fromDateO, toDateO, remmodO);
                case "OutstandingAll":
                    // Same three required headers as GroupOutstanding.
                    int fromDateOA = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateOA = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodOA = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return OutstandingAll(fromDateOA, toDateOA, remmodOA);
                case "AgentWiseOutstandingAll":
                    // Same three required headers again, sent to the agent-wise builder.
                    int fromDateOAA = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateOAA = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodOAA = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return AgentWiseOutstandingAll(fromDateOAA, toDateOAA, remmodOAA);
                case "DetailOutstanding":
                    // No dates are read for this report. Mode, LedgerId, Remark and ReffNo are all
                    // required and passed as text.
                    string remmodL = Request.Headers.GetValues("Mode").FirstOrDefault();
                    string ledgerL = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string remarkL = Request.Headers.GetValues("Remark").FirstOrDefault();
                    string reffNoL = Request.Headers.GetValues("ReffNo").FirstOrDefault();
                    return DetailOutstanding(ledgerL, remarkL, reffNoL, remmodL);
                case "Dispatch":
                    // Only the date range is read, and the builder called is DispatchReport rather
                    // than a method named after the id.
                    int fromDateDR = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateDR = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return DispatchReport(fromDateDR, toDateDR);
                case "CashierReport":
                    // The dates are required and Mode falls back to "Business".
                    int fromDateCR = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateCR = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remModOCR = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    return CashierReport(fromDateCR, toDateCR, remModOCR);
                case "ProfitnLoss":
                    int fromDatePL = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDatePL = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remModOPL = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    // LedgerGroup is optional and defaults to "". It is passed after Mode, and
                    // BalanceSheet follows the same pattern.
                    string dapGrpPL = Request.Headers.Contains("LedgerGroup") ? Request.Headers.GetValues("LedgerGroup").FirstOrDefault() : "";
                    return ProfitnLoss(fromDatePL, toDatePL, remModOPL, dapGrpPL);
                case "BalanceSheet":
                    // This case has the same header set as ProfitnLoss, with both dates required.
                    int fromDateBS = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateBS = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remModOBS = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string dapGrpBS = Request.Headers.Contains("LedgerGroup") ? Request.Headers.GetValues("LedgerGroup").FirstOrDefault() : "";
                    return BalanceSheet(fromDateBS, toDateBS, remModOBS, dapGrpBS);
                case "CashSaleByMobile":
                    string remModOCA = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    // The phone header here is MobileNumber, not the MobileNo used by
                    // CustomerDetailByPhone. Both it and Mode are optional, so a request with no
                    // headers passes ("", "Business").
                    string mobileCA = Request.Headers.Contains("MobileNumber") ? Request.Headers.GetValues("MobileNumber").FirstOrDefault() : "";
                    return CashSaleByMobile(mobileCA, remModOCA);
                case "CashCustomerDetail":
                    string remModOCH = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    // The dates are required and Mode is optional. Mode is read first, but the
                    // builder takes the dates first.
                    int fromDateCH = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateCH = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return CashCustomerDetail(fromDateCH, toDateCH, remModOCH);
                case "InterestCal":
                    int fromDateII = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateII = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    // AsonDate, Days and Rate are required. Days and Rate use decimal.Parse with
                    // the current thread culture, so a header of "12.5" parses as twelve and a
                    // half only where the culture uses a dot as decimal separator. LedgerId is
                    // optional and defaults to "".
                    int asonII = int.Parse(Request.Headers.GetValues("AsonDate").FirstOrDefault());
                    decimal dayIS = decimal.Parse(Request.Headers.GetValues("Days").FirstOrDefault());
                    decimal rateII = decimal.Parse(Request.Headers.GetValues("Rate").FirstOrDefault());
                    string remModOII = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerII= Request.Headers.Contains("LedgerId") ? Request.Headers.GetValues("LedgerId").FirstOrDefault() : "";
                    return InterestCal(ledgerII,fromDateII, toDateII, asonII, dayIS, rateII, remModOII);
                case "PurSaleFromSauda":
                    // Every header in this case is optional: Mode falls back to "Business", and
                    // VType and SaudaVId fall back to "". The sauda id is passed first.
                    string remmodPFS = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string vtype = Request.Headers.Contains("VType") ? Request.Headers.GetValues("VType").FirstOrDefault() : "";
                    string saudaId = Request.Headers.Contains("SaudaVId") ? Request.Headers.GetValues("SaudaVId").FirstOrDefault() : "";
                    return PurSaleFromSauda(saudaId, vtype, remmodPFS);

                case "ReceiptSummary":
                    // RegNo is required and the dates are parsed. Mode is optional and is passed
                    // last.
                    string rmodRSum = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    int fromDateRSum = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateRSum = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string regNo = Request.Headers.GetValues("RegNo").FirstOrDefault();
                    return ReceiptSummary(fromDateRSum,toDateRSum,regNo, rmodRSum);

                case "DetailReceipt":
                    // This case takes an optional Mode plus the required date range.
                    string rmodDR = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    int frmDRSt = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDRSt = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return DetailReceipt(frmDRSt, toDRSt, rmodDR);

                case "SundryTDSReport":
                    // LedgerId is required here and passed first, ahead of the dates and Mode.
                    string rmodAP = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    int sartA = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDaA = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string ledgA = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return SundryTDSReport(ledgA, sartA, toDaA, rmodAP);
                case "PurchaNakal":
                    // This case reads a single AsonDate rather than a range, with Mode optional.
                    int asonD = int.Parse(Request.Headers.GetValues("AsonDate").FirstOrDefault());
                    string rmodnakal = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    return PurchaNakal(asonD, rmodnakal);
                case "MelvaVio":
                    // The dates and Mode are all required.
                    int fD = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int tD = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string rmodSB = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return MelvaVio(fD, tD, rmodSB);
                case "Kanta":
                    // The dates and Mode are required, and the builder called is KantaReport.
                    int fDK = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int tDK = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string rmodK1 = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return KantaReport(fDK, tDK, rmodK1);
                
                    
                case "LedgerGroup":
                    // LedgerId is required and Mode is optional. The ledger is passed ahead of the
                    // dates.
                    int f_dater = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int t_dater = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string rmoderR = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledger = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return LedgerGroup( ledger, f_dater, t_dater, rmoderR);
          

                case "BarStockSummary":
                    // This case reads the same headers as StockSummary and passes them in the same
                    // order to BarStockSummary.
                    int fromDateSM1 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateSM1 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string godownSM1 = Request.Headers.GetValues("Godown").FirstOrDefault();
                    string modeSM1 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string grpn1SM1 = Request.Headers.Contains("Group1") ? Request.Headers.GetValues("Group1").FirstOrDefault() : "";
                    string grpn2SM1 = Request.Headers.Contains("Group2") ? Request.Headers.GetValues("Group2").FirstOrDefault() : "";
                    string grpn3SM1 = Request.Headers.Contains("Group3") ? Request.Headers.GetValues("Group3").FirstOrDefault() : "";
                    string grpn4SM1 = Request.Headers.Contains("Group4") ? Request.Headers.GetValues("Group4").FirstOrDefault() : "";
                    string variantSM1 = Request.Headers.Contains("Variant") ? Request.Headers.GetValues("Variant").FirstOrDefault() : "";
                    return BarStockSummary(grpn1SM1, grpn2SM1, grpn3SM1, grpn4SM1, variantSM1, fromDateSM1, toDateSM1, godownSM1, modeSM1);
                case "BarItemLedger":
                    // The item comes from an ItemName header, not the ItemId that ItemLedger
                    // reads. A client reusing ItemLedger's headers would hit a missing-header
                    // exception. Godown is required.
                    int fromDateSMBIL = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateSMBIL = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remmodSMBIL = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string godownSMBIL = Request.Headers.GetValues("Godown").FirstOrDefault();
                    string itemNameSMBIL = Request.Headers.GetValues("ItemName").FirstOrDefault();
                    return BarItemLedger( itemNameSMBIL,fromDateSMBIL, toDateSMBIL, godownSMBIL, remmodSMBIL);
                case "SugarDifferenceBalance":
                    // Two ledgers are needed, LedgerId and LedgerId2, and both are required. No
                    // dates are read.
                    string ledgerSDB1 = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string ledgerSDB2 = Request.Headers.GetValues("LedgerId2").FirstOrDefault();
                    return SugarDifferenceBalance(ledgerSDB1, ledgerSDB2);

                case "Register":
                    // PurLedger, SaleLedger, FromDate, ToDate and Mill are all required. Mill is
                    // passed third, between the two ledgers and the dates.
                    string purchaseLedger = Request.Headers.GetValues("PurLedger").FirstOrDefault();
                    string saleLedger = Request.Headers.GetValues("SaleLedger").FirstOrDefault();
                    int from = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int to = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string millR = Request.Headers.GetValues("Mill").FirstOrDefault();
                    return Register(purchaseLedger,saleLedger,millR,from,to);

                case "MutualSale":
                    // LedgerId, LedgerId2 and Series are required strings, followed by the date
                    // range.
                    string pl = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    string sl = Request.Headers.GetValues("LedgerId2").FirstOrDefault();
                    string series = Request.Headers.GetValues("Series").FirstOrDefault();
                    int froMutu = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toMutu = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return MutualSale(pl, sl, series, froMutu, toMutu);

                case "AuditTrail":
                    // Only the date range is read.
                    int fromAudit = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toAudit = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    return AuditTrail(fromAudit, toAudit);
                case "StockIssueReport":
                    // The dates and Mode are required, with no default for Mode.
                    int fromDateDSI = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateDSI = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remModOSI = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return  StockIssueReport(fromDateDSI, toDateDSI, remModOSI);
                case "CashSummary":
                    // The dates and Mode are all required here.
                    int fromDate41 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDate41 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remMod41 = Request.Headers.GetValues("Mode").FirstOrDefault();
                    return CashSummary(fromDate41, toDate41, remMod41);
                case "ClosingBalance":
                    // AsonDate and LedgerId are required and Mode is optional. The ledger is
                    // passed first.
                    int ason = int.Parse(Request.Headers.GetValues("AsonDate").FirstOrDefault());
                    string remmod = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerClb= Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return ClosingBalance(ledgerClb, ason,remmod);
                case "Stock":
                    // This case uses the same header set and argument order as StockSummary, sent
                    // to Stock.
                    int fromDateS1 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDateS1 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string godownS1 = Request.Headers.GetValues("Godown").FirstOrDefault();
                    string modeS1 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string grpn1S1 = Request.Headers.Contains("Group1") ? Request.Headers.GetValues("Group1").FirstOrDefault() : "";
                    string grpn2S1 = Request.Headers.Contains("Group2") ? Request.Headers.GetValues("Group2").FirstOrDefault() : "";
                    string grpn3S1 = Request.Headers.Contains("Group3") ? Request.Headers.GetValues("Group3").FirstOrDefault() : "";
                    string grpn41 = Request.Headers.Contains("Group4") ? Request.Headers.GetValues("Group4").FirstOrDefault() : "";
                    string variant1 = Request.Headers.Contains("Variant") ? Request.Headers.GetValues("Variant").FirstOrDefault() : "";
                    return Stock(grpn1S1, grpn2S1, grpn3S1, grpn41, variant1, fromDateS1, toDateS1, godownS1, modeS1);
                
                case "CustomerBrokerage":
                    // LedgerId is required and goes first. Mode defaults to "Business".
                    int from42 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int to42 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remMod42 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    string ledgerCB = Request.Headers.GetValues("LedgerId").FirstOrDefault();
                    return CustomerBrokerage(ledgerCB,from42, to42,  remMod42);
                case "SupplierInBillDiscount":
                    int fromDate86 = int.Parse(Request.Headers.GetValues("FromDate").FirstOrDefault());
                    int toDate86 = int.Parse(Request.Headers.GetValues("ToDate").FirstOrDefault());
                    string remMod86 = Request.Headers.Contains("Mode") ? Request.Headers.GetValues("Mode").FirstOrDefault() : "Business";
                    // LedgerId is optional here and defaults to "". The dates are required.
                    string ledger86 = Request.Headers.Contains("LedgerId") ? Request.Headers.GetValues("LedgerId").FirstOrDefault() : "";
                    return SupplierInBillDiscount(ledger86, fromDate86, toDate86, remMod86);
                    
                default:
                    // Any id not listed above, including null, gets HTTP 204 with a text naming
                    // the id. For example, id "Foo" produces "Foo report does not exist.", and a
                    // null id gives " report does not exist." because null interpolates as empty.
                    return Request.CreateResponse(HttpStatusCode.NoContent, $"{id} report does not exist.");
            }
        }
    }
}
