/*
 * Plain data classes shaped like the JSON exchanged with the GST e-invoice and e-way bill
 * services. A serializer with default settings reads and writes each property under its declared
 * name, so the PascalCase e-invoice names and lowerCamel EWayBill names must stay as written.
 * EInvoice nests the header, party, item and value sections. Responses arrive as EInvoiceResult,
 * whose Data text is parsed a second time into RespPlGenIRNDec or, for a saved response, MyJSON.
 * Extractedsignedinvoicedata reuses several request types but swaps in Sellerdtls1 and Buyerdtls1.
 */
using System;
using System.Collections.Generic;

namespace BusinessLogic.ViewModels
{
    //------------------E-Invoice (IRN) request, as the e-invoice schema names its fields
    public class EInvoice
    {
        public string Version { get; set; }
        public Trandtls TranDtls { get; set; }
        public Docdtls DocDtls { get; set; }
        public Sellerdtls SellerDtls { get; set; }
        public Buyerdtls BuyerDtls { get; set; }
        public Dispdtls DispDtls { get; set; }
        public Shipdtls ShipDtls { get; set; }
        public List<Itemlist> ItemList { get; set; }
        public Valdtls ValDtls { get; set; }
        public Ewbdtls EwbDtls { get; set; }
    }

    public class Docdtls
    {
        public string Typ { get; set; }
        public string No { get; set; }
        public string Dt { get; set; }
    }

    public class Sellerdtls
    {
        public string Gstin { get; set; }
        public string LglNm { get; set; }
        public string TrdNm { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Loc { get; set; }
        public int Pin { get; set; }
        /// <summary>
        /// Stcd is text in the request party types and an int in Sellerdtls1 and Buyerdtls1, so
        /// values copied between them need a conversion.
        /// </summary>
        public string Stcd { get; set; }
        public string Ph { get; set; }
        public string Em { get; set; }
    }

    public class Buyerdtls
    {
        public string Gstin { get; set; }
        public string LglNm { get; set; }
        public string TrdNm { get; set; }
        public string Pos { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Loc { get; set; }
        public int Pin { get; set; }
        public string Stcd { get; set; }
    }

    public class Dispdtls
    {
        public string Nm { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Loc { get; set; }
        public int Pin { get; set; }
        public string Stcd { get; set; }
    }

    public class Shipdtls
    {
        public string Gstin { get; set; }
        public string LglNm { get; set; }
        public string TrdNm { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Loc { get; set; }
        public int Pin { get; set; }
        public string Stcd { get; set; }
    }

    public class Itemlist
    {
        public string SlNo { get; set; }
        public string PrdDesc { get; set; }
        /// <summary>
        /// IsServc is a string rather than a bool, so whatever text is assigned is sent unchanged.
        /// </summary>
        public string IsServc { get; set; }
        public string HsnCd { get; set; }
        /// <summary>
        /// BchDtls is typed object, so any shape, or null, is serialised exactly as assigned, with
        /// no class checking it.
        /// </summary>
        public object BchDtls { get; set; }
        public decimal Qty { get; set; }
        public string Unit { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotAmt { get; set; }
        public decimal Discount { get; set; }
        public decimal PreTaxVal { get; set; }
        public decimal AssAmt { get; set; }
        public decimal GstRt { get; set; }
        public decimal IgstAmt { get; set; }
        public decimal CgstAmt { get; set; }
        public decimal SgstAmt { get; set; }
        public decimal CesRt { get; set; }
        /// <summary>
        /// CesAmt is float while the amounts beside it are decimal. C# has no implicit conversion
        /// between the two, so arithmetic mixing them needs an explicit cast, and the value carries
        /// float's roughly seven significant digits.
        /// </summary>
        public float CesAmt { get; set; }
        public decimal CesNonAdvlAmt { get; set; }
        public decimal StateCesRt { get; set; }
        /// <summary>
        /// StateCesAmt is float as well, like CesAmt and Valdtls.StCesVal.
        /// </summary>
        public float StateCesAmt { get; set; }
        public decimal StateCesNonAdvlAmt { get; set; }
        public decimal OthChrg { get; set; }
        public decimal TotItemVal { get; set; }
        /// <summary>
        /// AttribDtls reuses Attribdtl from the Controllers namespace, so this view model depends
        /// on that type.
        /// </summary>
        public List<Controllers.Attribdtl> AttribDtls { get; set; }
    }

    public class Valdtls
    {
        public decimal AssVal { get; set; }
        public decimal CgstVal { get; set; }
        public decimal SgstVal { get; set; }
        public decimal IgstVal { get; set; }
        public decimal CesVal { get; set; }
        public float StCesVal { get; set; }
        public decimal Discount { get; set; }
        public decimal OthChrg { get; set; }
        public decimal RndOffAmt { get; set; }
        public decimal TotInvVal { get; set; }
        public decimal TotInvValFc { get; set; }
    }

    //------------------E-Invoice response
    /// <summary>
    /// Data is itself a JSON text and is deserialised again into RespPlGenIRNDec; InfoDtls is kept
    /// as object and parsed into ErrorDetail entries when the IRN already exists.
    /// </summary>
    public class EInvoiceResult
    {
        public string Data { get; set; }
        /// <summary>
        /// ErrorDetails and InfoDtls are typed object so that any JSON shape, or none, binds
        /// without a matching class; reading their contents needs a further parse.
        /// </summary>
        public object ErrorDetails { get; set; }
        public object InfoDtls { get; set; }
    }

    public class RespPlGenIRNDec
    {
        /// <summary>
        /// AckNo is text here but a long in Desc, so the same value is held as a string from a
        /// fresh response and as a number in the duplicate details.
        /// </summary>
        public string AckNo { get; set; }
        public string AckDt { get; set; }
        public string Irn { get; set; }
        public string EwbNo { get; set; }
        /// <summary>
        /// Base64 PNG of the signed QR code.
        /// </summary>
        public string QrCodeImage { get; set; }
    }

    /// <summary>
    /// The Data part of a saved e-invoice response, with the signed invoice as it was registered.
    /// </summary>
    public class MyJSON
    {
        public string Irn { get; set; }
        public string EwbNo { get; set; }
        public string EwbDt { get; set; }
        public string EwbValidTill { get; set; }
        /// <summary>
        /// Extractedsignedinvoicedata has no ItemList, so only the header, party and value sections
        /// of the signed data are bound, and item entries are not read.
        /// </summary>
        public Extractedsignedinvoicedata ExtractedSignedInvoiceData { get; set; }
    }

    public class Extractedsignedinvoicedata
    {
        public Docdtls DocDtls { get; set; }
        public Sellerdtls1 SellerDtls { get; set; }
        public Buyerdtls1 BuyerDtls { get; set; }
        /// <summary>
        /// DispDtls, ShipDtls and ValDtls reuse the request classes, so a field added there is read
        /// back here too.
        /// </summary>
        public Dispdtls DispDtls { get; set; }
        public Shipdtls ShipDtls { get; set; }
        public Valdtls ValDtls { get; set; }
        public Ewbdtls EwbDtls { get; set; }
    }

    /// <summary>
    /// Seller and buyer as read back from the signed invoice: Stcd is numeric here.
    /// </summary>
    public class Sellerdtls1
    {
        public string Gstin { get; set; }
        public string TrdNm { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Loc { get; set; }
        public int Pin { get; set; }
        public int Stcd { get; set; }
    }

    public class Buyerdtls1
    {
        public string Gstin { get; set; }
        public string TrdNm { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Loc { get; set; }
        public int Pin { get; set; }
        public int Stcd { get; set; }
    }

    //------------------E-Way Bill request and response
    public class EWayBill
    {
        public string supplyType { get; set; }
        public string subSupplyType { get; set; }
        public string subSupplyDesc { get; set; }
        public string docType { get; set; }
        public string docNo { get; set; }
        public string docDate { get; set; }
        public string fromGstin { get; set; }
        public string fromTrdName { get; set; }
        public string fromAddr1 { get; set; }
        public string fromAddr2 { get; set; }
        public string fromPlace { get; set; }
        /// <summary>
        /// fromPincode is an int but toPincode is a string, so one goes out as a JSON number and
        /// the other as quoted text.
        /// </summary>
        public int fromPincode { get; set; }
        public int actFromStateCode { get; set; }
        public int fromStateCode { get; set; }
        public string toGstin { get; set; }
        public string toTrdName { get; set; }
        public string toAddr1 { get; set; }
        public string toAddr2 { get; set; }
        public string toPlace { get; set; }
        public string toPincode { get; set; }
        public int actToStateCode { get; set; }
        public int toStateCode { get; set; }
        public int transactionType { get; set; }
        public string dispatchFromGSTIN { get; set; }
        public string dispatchFromTradeName { get; set; }
        public string shipToGSTIN { get; set; }
        public string shipToTradeName { get; set; }
        public string transporterId { get; set; }
        public string transporterName { get; set; }
        public string transDocNo { get; set; }
        public string transDocDate { get; set; }
        public string transMode { get; set; }
        public int transDistance { get; set; }
        public string vehicleNo { get; set; }
        public string vehicleType { get; set; }
        /// <summary>
        /// itemList uses EwayItemlist, a flat per-item shape separate from the e-invoice Itemlist.
        /// </summary>
        public List<EwayItemlist> itemList { get; set; }
    }

    public class EwayItemlist
    {
        public string productName { get; set; }
        public string productDesc { get; set; }
        public string hsnCode { get; set; }
        public decimal quantity { get; set; }
        public string qtyUnit { get; set; }
        public decimal taxableAmount { get; set; }
        /// <summary>
        /// Each item here carries separate sgst, cgst, igst and cess rates and no tax amounts,
        /// unlike Itemlist, which has one GstRt plus per-tax amounts.
        /// </summary>
        public decimal sgstRate { get; set; }
        public decimal cgstRate { get; set; }
        public decimal igstRate { get; set; }
        public decimal cessRate { get; set; }
        public decimal cessNonAdvol { get; set; }
    }

    public class EwayResult
    {
        /// <summary>
        /// All three fields stay strings, so the bill date and validity are kept as the service
        /// sent them and need parsing before any date arithmetic.
        /// </summary>
        public string ewayBillNo { get; set; }
        public string ewayBillDate { get; set; }
        public string validUpto { get; set; }
    }
}

namespace BusinessLogic
{
    //------------------E-Invoice token and duplicate-IRN details
    public class TokenData
    {
        public string AuthToken { get; set; }
        /// <summary>
        /// TokenExpiry is a DateTime, so it can be compared with the current time before AuthToken
        /// is reused.
        /// </summary>
        public DateTime TokenExpiry { get; set; }
    }

    public class Desc
    {
        public long AckNo { get; set; }
        public string AckDt { get; set; }
        public string Irn { get; set; }
    }
}
