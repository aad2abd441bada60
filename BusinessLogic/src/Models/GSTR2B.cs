/*
 * Classes that mirror a nested document. The root holds chksum and data, and data holds header
 * strings plus three sections: a tax summary under itcsumm.itcavl.nonrevsup, a per-counterparty
 * summary under cpsumm.b2b, and per-counterparty invoice lists under docdata.b2b. The property
 * names stay lower-case as written, so a serializer that binds by name matches keys of that form.
 */
namespace BusinessLogic.Models
{
    public class GSTR2B
    {
        public string chksum { get; set; }

        public Data data { get; set; }
    }

    public class Data
    {
        public string gstin { get; set; }
        public string rtnprd { get; set; }
        public string gendt { get; set; }
        public Itcsumm itcsumm { get; set; }
        public Cpsumm cpsumm { get; set; }
        public Docdata docdata { get; set; }
    }

    public class Itcsumm
    {
        public Itcavl itcavl { get; set; }
    }

    public class Itcavl
    {
        public Nonrevsup nonrevsup { get; set; }
    }

    public class Nonrevsup
    {
        public decimal igst { get; set; }
        public decimal cgst { get; set; }
        public decimal sgst { get; set; }
        public decimal cess { get; set; }
    }

    public class Cpsumm
    {
        public B2b1[] b2b { get; set; }
    }

    /// <summary>
    /// There are two b2b types because the summary entry carries totals, while the docdata entry
    /// carries filing fields and an inv array.
    /// </summary>
    public class B2b1
    {
        public string ctin { get; set; }
        public string trdnm { get; set; }
        public int ttldocs { get; set; }
        public decimal txval { get; set; }
        public decimal igst { get; set; }
        public decimal cgst { get; set; }
        public decimal sgst { get; set; }
        public decimal cess { get; set; }
    }

    public class Docdata
    {
        public B2b2[] b2b { get; set; }
    }

    public class B2b2
    {
        public string ctin { get; set; }
        public string trdnm { get; set; }
        public string supfildt { get; set; }
        public string supprd { get; set; }
        public Inv[] inv { get; set; }
    }
}
