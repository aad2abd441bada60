/*
 * Describes an XML message tree for XmlSerializer. ENVELOPE holds a HEADER with a TALLYREQUEST
 * string and a BODY whose IMPORTDATA carries a REQUESTDESC and a REQUESTDATA list of
 * clsTALLYMESSAGE items, and each item may hold a voucher, a ledger or a group. Vouchers branch
 * into repeated ledger and inventory entry elements, while ledgers and groups carry name lists.
 * UNIT, GODOWN and STOCKITEM, with their GST and language-name children, form a second set of
 * types outside that envelope tree. Element and attribute names come from property names unless an
 * XmlElement, XmlAttribute, XmlArrayItem or XmlRoot attribute renames them, which is how dotted
 * names such as NAME.LIST are produced.
 */
using System.Collections.Generic;

namespace BusinessLogic
{
    /// <summary>
    /// With no XmlRoot attribute, the root element name is taken from the class name, so a
    /// serialized instance starts with an ENVELOPE element that has HEADER and BODY children.
    /// </summary>
    public class ENVELOPE
    {
        public clsHEADER HEADER { get; set; }
        public clsBODY BODY { get; set; }
    }

    public class clsHEADER
    {
        public string TALLYREQUEST { get; set; }
    }

    public class clsBODY
    {
        public clsIMPORTDATA IMPORTDATA { get; set; }
    }

    public class clsIMPORTDATA
    {
        public clsREQUESTDESC REQUESTDESC { get; set; }
        /// <summary>
        /// With no XmlArray attribute, the list is written as a REQUESTDATA wrapper element whose
        /// children are each named TALLYMESSAGE. A null list emits no REQUESTDATA element, while an
        /// empty list emits an empty one.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("TALLYMESSAGE")]
        public List<clsTALLYMESSAGE> REQUESTDATA { get; set; }
    }

    public class clsREQUESTDESC
    {
        public string REPORTNAME { get; set; }
    }
    /// <summary>
    /// Flag-like members such as ISGSTEXCLUDED are plain strings, so the serializer copies their
    /// text as written and checks it against no set of values.
    /// </summary>
    public class UNIT
    {
        public string NAME { get; set; }
        public string ASORIGINAL { get; set; }
        public string ISGSTEXCLUDED { get; set; }
        public string ISSIMPLEUNIT { get; set; }
    }
    /// <summary>
    /// Mixes child elements with an XmlText member, so loose text placed directly inside the
    /// element lands in Text rather than in a named property.
    /// </summary>
    public class GODOWN
    {
        public string GUID { get; set; }
        /// <summary>
        /// Members typed as object are not tied to any model class here, so their element content
        /// is not mapped to typed properties.
        /// </summary>
        public object PARENT { get; set; }
        public object JOBNAME { get; set; }
        public object ARE1SERIALMASTER { get; set; }
        public object ARE2SERIALMASTER { get; set; }
        public object ARE3SERIALMASTER { get; set; }
        public object TAXUNITNAME { get; set; }
        public string ISUPDATINGTARGETID { get; set; }
        public string ASORIGINAL { get; set; }
        public string HASNOSPACE { get; set; }
        public string HASNOSTOCK { get; set; }
        public string ISEXTERNAL { get; set; }
        public string ISINTERNAL { get; set; }
        public string ENABLEEXPORT { get; set; }
        public string ISPRIMARYEXCISEUNIT { get; set; }
        public string ALLOWEXPORTREBATE { get; set; }
        public string ISTRADERRGNUMBERON { get; set; }
        /// <summary>
        /// Value-type members such as ALTERID are always written and stay 0 when the element is
        /// absent. An element whose text is not a number makes deserialization fail.
        /// </summary>
        public int ALTERID { get; set; }
        public LANGUAGENAMELIST LANGUAGENAMELIST { get; set; }
        public object SCHVIDETAILSLIST { get; set; }
        public object EXCISETARIFFDETAILSLIST { get; set; }
        public object SERIALNUMBERLISTLIST { get; set; }
        public object EXCISEMFGDETAILSLIST { get; set; }
        public object EXCISELUTDETAILSLIST { get; set; }
        public object EXCISEBONDDETAILSLIST { get; set; }
        public object EXCISERANGEDETAILSLIST { get; set; }
        public object EXCISEDIVISIONDETAILSLIST { get; set; }
        public object EXCISECOMMISSIONERATEDETAILSLIST { get; set; }
        public object EXTARIFFDUTYHEADDETAILSLIST { get; set; }
        public string NAME { get; set; }
        public object RESERVEDNAME { get; set; }
        [System.Xml.Serialization.XmlText]
        public string Text { get; set; }
    }
    /// <summary>
    /// Unlike GODOWN, Text here has no XmlText attribute, so it maps to a child element named Text.
    /// </summary>
    public class STOCKITEM
    {
        public object TRADEREXCISEDUTIESLIST { get; set; }
        public object STANDARDCOSTLISTLIST { get; set; }
        public object STANDARDPRICELISTLIST { get; set; }
        public object EXCISEITEMGODOWNLIST { get; set; }
        public object MULTICOMPONENTLISTLIST { get; set; }
        public object LBTDETAILSLIST { get; set; }
        public object PRICELEVELLISTLIST { get; set; }
        public object GSTCLASSFNIGSTRATESLIST { get; set; }
        public object EXTARIFFDUTYHEADDETAILSLIST { get; set; }
        public object TEMPGSTITEMSLABRATESLIST { get; set; }
        public string NAME { get; set; }
        public object RESERVEDNAME { get; set; }
        public string Text { get; set; }
        public string GUID { get; set; }
        public object PARENT { get; set; }
        public object CATEGORY { get; set; }
        public string GSTAPPLICABLE { get; set; }
        public object TAXCLASSIFICATIONNAME { get; set; }
        public string GSTTYPEOFSUPPLY { get; set; }
        public string EXCISEAPPLICABILITY { get; set; }
        public object SALESTAXCESSAPPLICABLE { get; set; }
        public string VATAPPLICABLE { get; set; }
        public string COSTINGMETHOD { get; set; }
        public string VALUATIONMETHOD { get; set; }
        public string BASEUNITS { get; set; }
        public object ADDITIONALUNITS { get; set; }
        public object EXCISEITEMCLASSIFICATION { get; set; }
        public string VATBASEUNIT { get; set; }
        public string ISCOSTCENTRESON { get; set; }
        public string ISBATCHWISEON { get; set; }
        public string ISPERISHABLEON { get; set; }
        public string ISENTRYTAXAPPLICABLE { get; set; }
        public string ISCOSTTRACKINGON { get; set; }
        public string ISUPDATINGTARGETID { get; set; }
        public string ASORIGINAL { get; set; }
        public string ISRATEINCLUSIVEVAT { get; set; }
        public string IGNOREPHYSICALDIFFERENCE { get; set; }
        public string IGNORENEGATIVESTOCK { get; set; }
        public string TREATSALESASMANUFACTURED { get; set; }
        public string TREATPURCHASESASCONSUMED { get; set; }
        public string TREATREJECTSASSCRAP { get; set; }
        public string HASMFGDATE { get; set; }
        public string ALLOWUSEOFEXPIREDITEMS { get; set; }
        public string IGNOREBATCHES { get; set; }
        public string IGNOREGODOWNS { get; set; }
        public string CALCONMRP { get; set; }
        public string EXCLUDEJRNLFORVALUATION { get; set; }
        public string ISMRPINCLOFTAX { get; set; }
        public string ISADDLTAXEXEMPT { get; set; }
        public string ISSUPPLEMENTRYDUTYON { get; set; }
        public string GVATISEXCISEAPPL { get; set; }
        public string REORDERASHIGHER { get; set; }
        public string MINORDERASHIGHER { get; set; }
        public string ISEXCISECALCULATEONMRP { get; set; }
        public string INCLUSIVETAX { get; set; }
        /// <summary>
        /// The ElementName given here matches the property name, so these attributes leave the
        /// element name unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "GSTCALCSLABONMRP")]
        public string GSTCALCSLABONMRP { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "MODIFYMRPRATE")]
        public string MODIFYMRPRATE { get; set; }
        public int ALTERID { get; set; }
        public int DENOMINATOR { get; set; }
        /// <summary>
        /// BASICRATEOFEXCISE is parsed as a decimal, while the VAT figures below are ints, so a
        /// fractional VAT value such as 12.5 fails to deserialize.
        /// </summary>
        public decimal BASICRATEOFEXCISE { get; set; }
        public int RATEOFVAT { get; set; }
        public int VATBASENO { get; set; }
        public int VATTRAILNO { get; set; }
        public int VATACTUALRATIO { get; set; }
        public object SERVICETAXDETAILSLIST { get; set; }
        public object VATDETAILSLIST { get; set; }
        public object SALESTAXCESSDETAILSLIST { get; set; }
        /// <summary>
        /// With no XmlElement attribute, these two child elements are named after the properties,
        /// GSTDETAILSLIST and LANGUAGENAMELIST, not the dotted form used inside GSTDETAILSLIST.
        /// </summary>
        public GSTDETAILSLIST GSTDETAILSLIST { get; set; }
        public LANGUAGENAMELIST LANGUAGENAMELIST { get; set; }
        public object SCHVIDETAILSLIST { get; set; }
        public object EXCISETARIFFDETAILSLIST { get; set; }
        public object TCSCATEGORYDETAILSLIST { get; set; }
        public object TDSCATEGORYDETAILSLIST { get; set; }
        public object EXCLUDEDTAXATIONSLIST { get; set; }
        public object OLDAUDITENTRIESLIST { get; set; }
        public object ACCOUNTAUDITENTRIESLIST { get; set; }
        public object AUDITENTRIESLIST { get; set; }
        public object MRPDETAILSLIST { get; set; }
        public object VATCLASSIFICATIONDETAILSLIST { get; set; }
        public object COMPONENTLISTLIST { get; set; }
        public object ADDITIONALLEDGERSLIST { get; set; }
        public object SALESLISTLIST { get; set; }
        public object PURCHASELISTLIST { get; set; }
        public object FULLPRICELISTLIST { get; set; }
        /// <summary>
        /// OPENINGBALANCE and OPENINGRATE are strings while OPENINGVALUE is a double, so only the
        /// value is parsed as a number when read.
        /// </summary>
        public string OPENINGBALANCE { get; set; }
        public double OPENINGVALUE { get; set; }
        public string OPENINGRATE { get; set; }
    }
    /// <summary>
    /// XmlRoot renames the element to NAME.LIST only when a NAMELIST is serialized as the top-level
    /// object. When it is reached through LANGUAGENAMELIST.NAMELIST, the element takes the property
    /// name instead.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "NAME.LIST")]
    public class NAMELIST
    {
        public string NAME { get; set; }
        public string TYPE { get; set; }
        /// <summary>
        /// TYPE is a child element here, unlike clsNAMELISTGrp where it is an attribute, and loose
        /// text inside the element goes to Text.
        /// </summary>
        [System.Xml.Serialization.XmlText]
        public string Text { get; set; }
    }
    public class LANGUAGENAMELIST
    {
        public NAMELIST NAMELIST { get; set; }
        /// <summary>
        /// LANGUAGEID is an int, so it is always written and reads as 0 when missing.
        /// </summary>
        public int LANGUAGEID { get; set; }
    }
    /// <summary>
    /// Most ElementName values repeat the property name. Only STATEWISEDETAILS.LIST and
    /// TEMPGSTDETAILSLABRATES.LIST change it, adding the dot that a C# identifier cannot hold.
    /// </summary>
    public class GSTDETAILSLIST
    {
        [System.Xml.Serialization.XmlElement(ElementName = "APPLICABLEFROM")]
        public int APPLICABLEFROM { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "CALCULATIONTYPE")]
        public string CALCULATIONTYPE { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "HSNMASTERNAME")]
        public object HSNMASTERNAME { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "TAXABILITY")]
        public string TAXABILITY { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "ISREVERSECHARGEAPPLICABLE")]
        public string ISREVERSECHARGEAPPLICABLE { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "ISNONGSTGOODS")]
        public string ISNONGSTGOODS { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "GSTINELIGIBLEITC")]
        public string GSTINELIGIBLEITC { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "INCLUDEEXPFORSLABCALC")]
        public string INCLUDEEXPFORSLABCALC { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "STATEWISEDETAILS.LIST")]
        public STATEWISEDETAILSLIST STATEWISEDETAILSLIST { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "TEMPGSTDETAILSLABRATES.LIST")]
        public object TEMPGSTDETAILSLABRATESLIST { get; set; }
    }
    public class STATEWISEDETAILSLIST
    {
        [System.Xml.Serialization.XmlElement(ElementName = "STATENAME")]
        public string STATENAME { get; set; }
        /// <summary>
        /// Because XmlElement sits on a list, each rate is its own RATEDETAILS.LIST element
        /// directly inside STATEWISEDETAILS.LIST with no wrapper; three such elements deserialize
        /// into a list of three.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "RATEDETAILS.LIST")]
        public List<RATEDETAILSLIST> RATEDETAILSLIST { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "GSTSLABRATES.LIST")]
        public object GSTSLABRATESLIST { get; set; }

    }
    public class RATEDETAILSLIST
    {
        [System.Xml.Serialization.XmlElement(ElementName = "GSTRATEDUTYHEAD")]
        public string GSTRATEDUTYHEAD { get; set; }
        [System.Xml.Serialization.XmlElement(ElementName = "GSTRATEVALUATIONTYPE")]
        public string GSTRATEVALUATIONTYPE { get; set; }
        /// <summary>
        /// Parsed with XML number rules, which are culture-invariant, so text such as 18 or 2.5
        /// reads correctly but a comma decimal separator fails.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "GSTRATE")]
        public decimal GSTRATE { get; set; }

    }

    /// <summary>
    /// Backs clsLEDGER's NAME.LIST element and holds only a NAME child, with no TYPE.
    /// </summary>
    public class clsNAMELIST
    {
        public string NAME { get; set; }
    }

    public class clsLANGUAGENAMELIST
    {
        /// <summary>
        /// Produces LANGUAGENAME.LIST containing one NAME.LIST, whose TYPE is written as an
        /// attribute and NAME as a child element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("NAME.LIST")]
        public clsNAMELISTGrp NAME_LIST { get; set; }
    }
    public class clsNAMELISTGrp
    {
        [System.Xml.Serialization.XmlAttribute]
        public string TYPE { get; set; }
        public string NAME { get; set; }
    }

    public class clsALLINVENTORYENTRIESLIST
    {
        public string STOCKITEMNAME { get; set; }
        public string ISDEEMEDPOSITIVE { get; set; }
        public string ISLASTDEEMEDPOSITIVE { get; set; }
        /// <summary>
        /// The Column attribute comes from the data annotations used for database mapping and does
        /// not affect XmlSerializer. Rate is carried as text while Amount is parsed as a decimal.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column(TypeName = "money")]
        public string Rate { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Quantities are strings, so their text is kept as written, with no numeric parsing.
        /// </summary>
        public string ACTUALQTY { get; set; }
        public string BILLEDQTY { get; set; }

    }

    /// <summary>
    /// A null member is left out when serializing, so one message can carry a voucher, a ledger, a
    /// group, or any mix of them.
    /// </summary>
    public class clsTALLYMESSAGE
    {
        public clsVOUCHER VOUCHER { get; set; }
        public clsLEDGER LEDGER { get; set; }
        public clsGROUP GROUP { get; set; }
    }

    public class clsVOUCHER
    {
        /// <summary>
        /// ACTION and VCHTYPE are attributes of the VOUCHER element; the rest are child elements.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string ACTION { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string VCHTYPE { get; set; }
        /// <summary>
        /// Dates are strings, so the serializer neither checks nor reformats them.
        /// </summary>
        public string DATE { get; set; }
        public string REFERENCEDATE { get; set; }
        public string NARRATION { get; set; }
        public string VOUCHERTYPENAME { get; set; }
        public string REFERENCE { get; set; }
        public string VOUCHERNUMBER { get; set; }
        public string PARTYLEDGERNAME { get; set; }
        /// <summary>
        /// Each entry is its own ALLLEDGERENTRIES.LIST element directly under VOUCHER, with no
        /// wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ALLLEDGERENTRIES.LIST")]
        public List<clsALLLEDGERENTRIESLIST> ALLLEDGERENTRIES_LIST { get; set; }
        /// <summary>
        /// Inventory entries follow the same unwrapped pattern, repeating ALLINVENTORYENTRIES.LIST
        /// under VOUCHER, and a null list writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElement("ALLINVENTORYENTRIES.LIST")]
        public List<clsALLINVENTORYENTRIESLIST> ALLINVENTORYENTRIES_LIST { get; set; }
    }

    public class clsALLLEDGERENTRIESLIST
    {
        public string LEDGERNAME { get; set; }
        public string ISDEEMEDPOSITIVE { get; set; }
        public string ISLASTDEEMEDPOSITIVE { get; set; }
        /// <summary>
        /// AMOUNT is a decimal, so it is always written, as 0 when unset, and must hold numeric
        /// text when read.
        /// </summary>
        public decimal AMOUNT { get; set; }
    }

    /// <summary>
    /// NAME and ACTION sit on the LEDGER element as attributes, and NAME.LIST repeats a name as a
    /// child element.
    /// </summary>
    public class clsLEDGER
    {
        [System.Xml.Serialization.XmlAttribute]
        public string NAME { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string ACTION { get; set; }
        [System.Xml.Serialization.XmlElement("NAME.LIST")]
        public clsNAMELIST NAME_LIST { get; set; }
        public string PARENT { get; set; }
        public string GSTREGISTRATIONTYPE { get; set; }
        public string PARTYGSTIN { get; set; }
        public string LEDSTATENAME { get; set; }
        public string PINCODE { get; set; }
        public string ISBILLWISEON { get; set; }
        public string AFFECTSSTOCK { get; set; }
        /// <summary>
        /// OPENINGBALANCE is a decimal, so it is always emitted, even as 0, unlike the string
        /// members, which are dropped when null.
        /// </summary>
        public decimal OPENINGBALANCE { get; set; }
    }

    /// <summary>
    /// RESERVEDNAME is an attribute beside NAME, and a name is also nested as LANGUAGENAME.LIST,
    /// then NAME.LIST, then NAME.
    /// </summary>
    public class clsGROUP
    {
        [System.Xml.Serialization.XmlAttribute]
        public string NAME { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string RESERVEDNAME { get; set; }
        public string PARENT { get; set; }
        public string ISSUBLEDGER { get; set; }
        public string ISBILLWISEON { get; set; }
        public string ISCOSTCENTRESON { get; set; }
        [System.Xml.Serialization.XmlElement("LANGUAGENAME.LIST")]
        public clsLANGUAGENAMELIST LANGUAGENAME_LIST { get; set; }
    }

}
