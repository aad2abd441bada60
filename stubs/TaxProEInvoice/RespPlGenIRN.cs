// Stand-in for the e-invoice SDK's reply types (TaxProEInvoice), which are not served here: the
// IRN generation reply as the client reads it back from JSON to print the e-way bill.
namespace TaxProEInvoice.API
{
    public class RespPlGenIRN
    {
        public string Irn { get; set; }
        public string EwbNo { get; set; }
        public string EwbDt { get; set; }
        public string EwbValidTill { get; set; }
        public SignedInvoice ExtractedSignedInvoiceData { get; set; }

        public class SignedInvoice
        {
            public Party SellerDtls { get; set; }
            public Party BuyerDtls { get; set; }
            public Party ShipDtls { get; set; }
            public Document DocDtls { get; set; }
            public Values ValDtls { get; set; }
            public EwayBill EwbDtls { get; set; }
        }

        public class Party
        {
            public string Gstin { get; set; }
            public string LglNm { get; set; }
            public string Addr1 { get; set; }
            public string Addr2 { get; set; }
            public string Loc { get; set; }
            public int Pin { get; set; }
            public int Stcd { get; set; }
        }

        public class Document
        {
            public string Typ { get; set; }
            public string No { get; set; }
            public string Dt { get; set; }
        }

        public class Values
        {
            public decimal AssVal { get; set; }
            public decimal CgstVal { get; set; }
            public decimal SgstVal { get; set; }
            public decimal IgstVal { get; set; }
            public decimal CesVal { get; set; }
            public decimal StCesVal { get; set; }
            public decimal OthChrg { get; set; }
            public decimal TotInvVal { get; set; }
        }

        public class EwayBill
        {
            public string TransId { get; set; }
            public string TransName { get; set; }
            public string TransMode { get; set; }
            public string TransDocNo { get; set; }
            public string TransDocDt { get; set; }
            public string VehNo { get; set; }
            public int Distance { get; set; }
        }
    }
}
