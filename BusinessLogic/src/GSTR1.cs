/*
 * Defines a tree of plain classes whose lowercase property names are the JSON keys a default
 * property-name serializer writes. The GSTR1 root holds lists of B2b, Cdnr and B2cs entries plus
 * single DocIssue, Hsn and Nil sections. Inv and Nt each carry a list of Itm, and each Itm wraps
 * one Itm_Det.
 */
using System.Collections.Generic;

namespace BusinessLogic
{
    public class GSTR1
    {
        public string gstin { get; set; }
        /// <summary>
        /// version and hash start with fixed string defaults, which stay unless the caller assigns
        /// other values.
        /// </summary>
        public string version { get; set; } = "GST3.0.4";
        public string hash { get; set; } = "hash";
        public string fp { get; set; }
        public List<B2b> b2b { get; set; }
        public List<Cdnr> cdnr { get; set; }
        public List<B2cs> b2cs { get; set; }
        public DocIssue doc_issue { get; set; }
        public Hsn hsn { get; set; }
        public Nil nil { get; set; }
    }

    public class B2b
    {
        public string ctin { get; set; }
        public List<Inv> inv { get; set; }
    }

    /// <summary>
    /// Inv is shared by B2b and Nil. Its nullable amounts can be left unset, and Newtonsoft's
    /// default settings write an unset one as null rather than omitting it.
    /// </summary>
    public class Inv
    {
        public string inum { get; set; }
        public string idt { get; set; }
        public decimal? val { get; set; }
        public string pos { get; set; }
        public string rchrg { get; set; }
        public string inv_typ { get; set; }
        public List<Itm> itms { get; set; }
        public string sply_ty { get; set; }
        public decimal? expt_amt { get; set; }
        public int? nil_amt { get; set; }
        public int? ngsup_amt { get; set; }
    }

    public class Itm
    {
        public int num { get; set; }
        public Itm_Det itm_det { get; set; }
    }

    /// <summary>
    /// txval and csamt always hold a value, while iamt, samt and camt are nullable and may be left
    /// unset.
    /// </summary>
    public class Itm_Det
    {
        public int rt { get; set; }
        public decimal txval { get; set; }
        public decimal? iamt { get; set; }
        public decimal csamt { get; set; }
        public decimal? samt { get; set; }
        public decimal? camt { get; set; }
    }

    public class B2cs
    {
        public string sply_ty { get; set; }
        public int rt { get; set; }
        public string typ { get; set; }
        public string pos { get; set; }
        public decimal txval { get; set; }
        public decimal iamt { get; set; }
        public decimal camt { get; set; }
        public decimal samt { get; set; }
        public decimal csamt { get; set; }
    }

    public class Cdnr
    {
        public string ctin { get; set; }
        public List<Nt> nt { get; set; }
    }

    /// <summary>
    /// Nt uses the same Itm list as Inv, but its val is a non-nullable decimal.
    /// </summary>
    public class Nt
    {
        public string ntty { get; set; }
        public string nt_num { get; set; }
        public string nt_dt { get; set; }
        public string pos { get; set; }
        public string rchrg { get; set; }
        public string inv_typ { get; set; }
        public decimal val { get; set; }
        public List<Itm> itms { get; set; }
    }

    public class DocDet
    {
        public int doc_num { get; set; }
        public string doc_typ { get; set; }
        public List<Doc> docs { get; set; }
    }

    /// <summary>
    /// DocIssue nests two levels: a list of DocDet, each with its own list of Doc.
    /// </summary>
    public class DocIssue
    {
        public List<DocDet> doc_det { get; set; }
    }

    public class Doc
    {
        public int num { get; set; }
        public string from { get; set; }
        public string to { get; set; }
        public int totnum { get; set; }
        public int cancel { get; set; }
        public int net_issue { get; set; }
    }

    public class Hsn
    {
        public List<Datum> data { get; set; }
    }

    /// <summary>
    /// Datum rows sit under Hsn.data; here rt is a decimal, unlike the int rt in Itm_Det and B2cs.
    /// </summary>
    public class Datum
    {
        public int num { get; set; }
        public string hsn_sc { get; set; }
        public string desc { get; set; }
        public string uqc { get; set; }
        public decimal qty { get; set; }
        public decimal txval { get; set; }
        public decimal iamt { get; set; }
        public decimal camt { get; set; }
        public decimal samt { get; set; }
        public decimal rt { get; set; }
    }

    public class Nil
    {
        public List<Inv> inv { get; set; }
    }

}
