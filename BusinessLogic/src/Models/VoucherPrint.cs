/*
 * Flat carrier for everything a voucher print reads about one line: the item with its quantities,
 * amounts and taxes; the bill-to, ship-to and cash-customer parties; business, branch and bank
 * details; and dispatch, transport and extra ledger fields. Dates and times are held as yyyyMMdd
 * or HHmmss integers and shown as text through the properties whose names end in V. Those getters
 * also write: reading one while its integer is zero stores the current date or time in it, so the
 * first read fixes the value. No member computes a total, tax or rebate.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BusinessLogic.Models
{
/// <summary>
/// Item-level fields such as ItemName, Quantity and Amount sit beside voucher-level fields such as
/// BillTo and BusinessName, so one instance holds everything a layout needs for a line.
/// </summary>
public	class VoucherPrint  {

        public  string Id{ get;set;}
		public  string SeriesId{ get;set;}
		public  int Serial{ get;set;}
		public  string VoucherSeries{ get;set;}
        public  string ItemName{ get;set;}
        public  string CashCustGSTIN{ get;set;}
        public  string CashCustPAN{ get;set;}
		public  string Variant{ get;set;}
		public  string HSNCode{ get;set;}
		public  string Remark{ get;set;}
        public string RateOn { get; set; }
        public  string Remark2{ get;set;}
		public  string Remark3{ get;set;}
		/// <summary>
		/// These decimals keep exact money fractions. Amount, TaxableAmount, GridAmount, RoundOff
		/// and the tax amounts are never derived from one another here, so whatever fills the
		/// object must keep them consistent.
		/// </summary>
		public  decimal Weight{ get;set;}
		public  decimal Quantity{ get;set;}
		public  decimal Rate{ get;set;}
		public  decimal Amount{ get;set;}
		public  decimal VAmount{ get;set;}
		public  decimal IAmt{ get;set;}
		public  decimal SAmt{ get;set;}
		public  decimal CAmt{ get;set;}
		public  decimal TAmt{ get;set;}
		public  decimal TDSAmt{ get;set;}
		public  decimal RoundOff{ get;set;}
		public  decimal TaxCategory{ get;set;}
		/// <summary>
		/// Each rebate is a value and amount pair, with Rebate1Nature to Rebate3Nature under Meta,
		/// and no member turns one into the other.
		/// </summary>
		public  decimal Rebate1{ get;set;}
		public  decimal Rebate1Amount{ get;set;}
		public  decimal Rebate2{ get;set;}
		public  decimal Rebate2Amount{ get;set;}
		public  decimal Rebate3{ get;set;}
		public  decimal Rebate3Amount{ get;set;}
		public  decimal TaxableAmount{ get;set;}
		public  decimal GridAmount{ get;set;}
		/// <summary>
		/// VNumber and FormatedNumber are set separately; this class neither formats the number nor
		/// applies the Prefix field kept below.
		/// </summary>
		public  int VNumber{ get;set;}
		public  string FormatedNumber{ get;set;}
		/// <summary>
		/// A yyyyMMdd integer where zero means unset; it is replaced by today's date the first time
		/// VoucherDateV or VoucherDateTimeV is read.
		/// </summary>
		public  int VoucherDate{ get;set;}
        public  string Other1{ get;set;}
		public  string Other2{ get;set;}
		public  string Other5{ get;set;}
		public  string Other6{ get;set;}
		public  string Other7{ get;set;}
		public  string Other8{ get;set;}
		public  string Other9{ get;set;}
		public  string Other10{ get;set;}

        /// <summary>
        /// Returns dd-MMM-yyyy text, converting a non-zero VoucherDate through Utility.ToDate
        /// before formatting.
        /// </summary>
        public string VoucherDateV
        {
            get
            {
                // Stores today's yyyyMMdd before returning, so a later read or a save sees today
                // rather than zero.
                if (VoucherDate == 0)
                {
                    VoucherDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now.ToString("dd-MMM-yyyy");
                }
                else
                    return Utility.ToDate(VoucherDate).ToString("dd-MMM-yyyy");
            }
            // Takes the yyyyMMdd digits the getter stores, not the dd-MMM-yyyy text it returns;
            // other text or null makes int.Parse throw.
            set
            {
                VoucherDate = int.Parse(value);
            }
        }

        /// <summary>
        /// Adds HH:mm tt to the date. VoucherDate holds no time, so for a stored date the time
        /// shown is whatever Utility.ToDate returns. A zero date shows the current clock and is
        /// filled in for VoucherDateV too.
        /// </summary>
        public string VoucherDateTimeV
        {
            get
            {
                if (VoucherDate == 0)
                {
                    VoucherDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now.ToString("dd-MMM-yyyy HH:mm tt");
                }
                else
                    return Utility.ToDate(VoucherDate).ToString("dd-MMM-yyyy HH:mm tt");
            }
            set
            {
                VoucherDate = int.Parse(value);
            }
        }
        /// <summary>
        /// The B-prefixed fields up to BEmail describe the bill-to party, and those from ShipTo to
        /// SEmail mirror them for ship-to. BPAN and SPAN, BMobile2 and SMobile2, and BLicenceNumber
        /// and SLicenceNumber further down follow the same pairing.
        /// </summary>
        public  string BillTo{ get;set;}
		public  string BAddress1{ get;set;}
		public  string BAddress2{ get;set;}
		public  string BCity{ get;set;}
		public  string BPincode{ get;set;}
		public  string BState{ get;set;}
		public  string BGSTCode{ get;set;}
		public  string BGSTIN{ get;set;}
		public  string BMobile{ get;set;}
		public  string BAdhaar{ get;set;}
		public  string BEmail{ get;set;}
		public  string ShipTo{ get;set;}
		public  string SAddress1{ get;set;}
		public  string SAddress2{ get;set;}
		public  string SCity{ get;set;}
		public  string SPincode{ get;set;}
		public  string SState{ get;set;}
		public  string SGSTCode{ get;set;}
		public  string SGSTIN{ get;set;}
		public  string SMobile{ get;set;}
		public  string SAdhaar{ get;set;}
		public  string SEmail{ get;set;}
		/// <summary>
		/// BusinessName through BranchGSTCode describe the issuing business and branch; BranchName,
		/// BranchContactPerson and BusinessOther1 further down extend the same group.
		/// </summary>
		public  string BusinessName{ get;set;}
		public  string BranchOther1{ get;set;}
		public  string BranchOther2{ get;set;}
		public  string BranchOther3{ get;set;}
		public  string BusinessTAN{ get;set;}
		public  string BusinessPAN{ get;set;}
		public  string BusinessCIN{ get;set;}
		public  string BranchAdd1{ get;set;}
		public  string BranchAdd2{ get;set;}
		public  string BranchPincode{ get;set;}
		public  string BranchEmail{ get;set;}
		public  string BranchNum{ get;set;}
		/// <summary>
		/// First of three bank blocks, each with a name, IFSC, account number and branch.
		/// Bank1Branch sits under Meta, the Bank2 fields follow SundryAmount and the Bank3 fields
		/// follow the Banks comment.
		/// </summary>
		public  string Bank1Name{ get;set;}
		public  string Bank1IFSC{ get;set;}
		public  string Bank1AccountNumber{ get;set;}
		public  string BranchGSTIN{ get;set;}
		public  string BranchCity{ get;set;}
		public  string BranchState{ get;set;}
		public  string BranchGSTCode{ get;set;}
		public  string DispatchFrom{ get;set;}
		public  string UOM{ get;set;}
		public  string Narration{ get;set;}
		public  string VRemark{ get;set;}
		public  string VRemark2{ get;set;}
		public  string VehicleNumber{ get;set;}
		public  string DocNumber{ get;set;}
		/// <summary>
		/// Four rates kept beside IAmt, SAmt, CAmt and TAmt; no amount is derived from them here.
		/// </summary>
		public  decimal IPer{ get;set;}
		public  decimal SPer{ get;set;}
		public  decimal CPer{ get;set;}
		public  decimal TPer{ get;set;}
		public  string BPAN{ get;set;}
		public  string SPAN{ get;set;}
		public  string EwayBill{ get;set;}
		public  decimal TransportWeight{ get;set;}
		public  decimal BoxQuantity{ get;set;}
		public  decimal MetaBoxQuantity{ get;set;}
		public  string TName{ get;set;}
		public  string TGSTIN{ get;set;}
		/// <summary>
		/// A yyyyMMdd integer behind DocDateV. Like VoucherDateV, that property stores today's date
		/// when read at zero and parses yyyyMMdd digits when set.
		/// </summary>
		public  int DocDate{ get;set;}
		public  string ItemGroup1{ get;set;}
		public  string VAgent{ get;set;}
		/// <summary>
		/// Third party block beside bill-to and ship-to, completed by CashCustGSTIN, CashCustPAN,
		/// CashCustAdhaar, CashCustStateName and the CashParty fields under Meta.
		/// </summary>
		public  string CashCustomerName{ get;set;}
		public  string CashAddress1{ get;set;}
		public  string CashAddress2{ get;set;}
		public  string CashMobile{ get;set;}
		public  string CashCity{ get;set;}
		public  string CashPincode{ get;set;}
		/// <summary>
		/// EntryDate is a yyyyMMdd integer and EntryTime an HHmmss integer, shown through
		/// EntryDateV and EntryTimeV.
		/// </summary>
		public  string EnteredBy{ get;set;}
		public  int EntryDate{ get;set;}
		public  int EntryTime{ get;set;}

		public  decimal BoxTotal{ get;set;}
		public  decimal NOSTotal{ get;set;}

        public string DocDateV
        {
            get
            {
                if (DocDate == 0)
                {
                    DocDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now.ToString("dd-MMM-yyyy");
                }
                else
                    return Utility.ToDate(DocDate).ToString("dd-MMM-yyyy");
            }
            set
            {
                DocDate = int.Parse(value);
            }
        }

        /// <summary>
        /// Applies VoucherDateV's zero-fill, Utility.ToDate conversion and yyyyMMdd setter to
        /// EntryDate.
        /// </summary>
        public string EntryDateV
        {
            get
            {
                if (EntryDate == 0)
                {
                    EntryDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now.ToString("dd-MMM-yyyy");
                }
                else
                    return Utility.ToDate(EntryDate).ToString("dd-MMM-yyyy");
            }
            set
            {
                EntryDate = int.Parse(value);
            }
        }

        /// <summary>
        /// Read through Utility.ToTime when set; a zero EntryTime is filled with the current
        /// HHmmss time, as a saved voucher stores it, when read.
        /// </summary>
        public string EntryTimeV
        {
            // Time is stored as 24-hour HHmmss but shown as 12-hour hh:mm tt without seconds. A
            // zero read at 14:05:09 stores 140509 and returns 02:05 PM, while 09:05:00 is held as
            // 90500 because the integer drops the leading zero.
            get
            {
                if (EntryTime == 0)
                {
                    EntryTime = int.Parse(DateTime.Now.ToString("HHmmss"));
                    return DateTime.Now.ToString("hh:mm tt");
                }
                else
                    return Utility.ToTime(EntryTime).ToString("hh:mm tt");
            }
            // Expects HHmmss digits such as 140509; the hh:mm tt text the getter returns contains
            // a colon, so int.Parse would throw on it.
            set
            {
                EntryTime = int.Parse(value);
            }
        }

        public int VoucherSeriesA { get; set; }
        public int VoucherSeriesB { get; set; }
        public int VoucherSeriesAB { get; set; }

        public string BillToGroupName { get; set; }
        public string BillToGroupHierarchyId { get; set; }
        public string BCode { get; set; }
        public string TransporterName { get; set; }
        public string SalesManName { get; set; }

        //Meta
        public string CashPartyId{ get;set;}
        /// <summary>
        /// TaxCategoryId is text while TaxCategory above is a decimal, and nothing here links the
        /// two.
        /// </summary>
        public string CashCustomerCode{ get;set;}
        public string CashPartyState{ get;set;}
        public string CashPartyStateGSTCode{ get;set;}
        public string TaxCategoryId { get; set; }
        public decimal Rebate1Nature { get; set;}
        public decimal Rebate2Nature{ get;set;}
        public decimal Rebate3Nature{ get;set;}
        public decimal MetaTaxCategoryGST{ get;set;}

        public decimal  MRP{ get;set;}

        /// <summary>
        /// MDated is an integer date like DocDate, but no V property formats it.
        /// </summary>
        public string  M1Name{ get;set;}
        public string  MRef{ get;set;}
        public int  MDated{ get;set;}

        public string   Bank1Branch{ get;set;}
        public string   Prefix{ get;set;}
        /// <summary>
        /// AcknowledgementDate is text rather than an integer date, so it is printed exactly as
        /// set.
        /// </summary>
        public string   AcknowledgementNumber{ get;set;}
        public string   Irn{ get;set;}
        public string   AcknowledgementDate{ get;set;}
        public string   BranchName{ get;set;}
        public string   DispatchFromPincode{ get;set;}
        public string   DispatchFromAddress2{ get;set;}
        public string   DispatchFromAddress1{ get;set;}
        public string   DispatchFromCity{ get;set;}
        public string   DispatchFromGSTIN{ get;set;}
        public string   LicenceNumber{ get;set;}
        public int   MetaIsService{ get;set;}
        public string   BLicenceNumber{ get;set;}
        public string   SLicenceNumber{ get;set;}
        public string   CashLicenceNumber{ get;set;}
        public decimal   SundryAmount{ get;set;}
        public string   Bank2Name{ get;set;}
        public string   Bank2IFSC{ get;set;}
        public string   Bank2AccountNumber{ get;set;}
        public string   Bank2Branch{ get;set;}
        public string   LUTNumber{ get;set;}
        public string   MetaMultiWeight{ get;set;}
        public string   LegalName{ get;set;}
        public string   TransporterGSTIN{ get;set;}

        // Banks
        public string   Bank3Name{ get;set;}
        public string   Bank3IFSC{ get;set;}
        public string   Bank3AccountNumber{ get;set;}
        public string   Bank3Branch{ get;set;}
        public string   BMobile2{ get;set;}
        public string   SMobile2{ get;set;}
        public string   ItemCode{ get;set;}
        public string   BusinessOther1{ get;set;}
        /// <summary>
        /// RateDis, RatePer, Rate2 and RateDivider are separate decimals beside Rate; no member
        /// here applies them to Rate.
        /// </summary>
        public decimal  RateDis{ get;set;}
        public decimal  RatePer{ get;set;}
        public string   IEC{ get;set;}
        public string   BoxType{ get;set;}
        public decimal  VariantValue{ get;set;}
        public decimal   Rate2{ get;set;}
        public string   BGroupId{ get;set;}
        public string   BContactPerson{ get;set;}
        public string   BranchContactPerson{ get;set;} 
        /// <summary>
        /// The M1 and M2 blocks below share the same field set, with M1IsTDS and M2IsTDS held as
        /// integers.
        /// </summary>
        public string   MLedgerId{ get;set;}
        public string   MLedgerId2{ get;set;}
        public string   M1Alias{ get;set;}
        public int   M1IsTDS{ get;set;}
        public string   M1GSTIN{ get;set;}
        public string   M1Address1{ get;set;}
        public string   M1Address2{ get;set;}
        public string   M1City{ get;set;}
        public string   M1State{ get;set;}
        public string   M1PAN{ get;set;}
        public string   M1TAN{ get;set;}
        public string   M1Pincode{ get;set;}
        public string   M2Name{ get;set;}
        public string   M2Alias{ get;set;}
        public int   M2IsTDS{ get;set;}
        public string   M2GSTIN{ get;set;}
        public string   M2Address1{ get;set;}
        public string   M2Address2{ get;set;}
        public string   M2City{ get;set;}
        public string   M2State{ get;set;}
        public string   M2PAN{ get;set;}
        public string   M2TAN{ get;set;}
        public string   M2Pincode{ get;set;}
        public string BatchNo { get; set; }
        public string MetaHSNCode { get; set; }
        public string DispatchFromState { get; set; }
        public string CashCustStateName { get; set; }
        public string VRef{ get;set;}
        public int VDated{ get;set;}
        /// <summary>
        /// Applies VoucherDateV's zero-fill and yyyyMMdd parsing to VDated.
        /// </summary>
        public string VDatedV
        {
            get
            {
                if (VDated == 0)
                {
                    VDated = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                    return DateTime.Now.ToString("dd-MMM-yyyy");
                }
                else
                    return Utility.ToDate(VDated).ToString("dd-MMM-yyyy");
            }
            set
            {
                VDated = int.Parse(value);
            }
        }
        public string CashCustAdhaar { get; set;}
        public decimal RateDivider { get; set; }
        public string MetaUOM { get; set; }
        public string DispatchFromStateCode { get; set; }
    }
}
