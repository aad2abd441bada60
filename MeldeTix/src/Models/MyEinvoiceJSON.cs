
/*
 * Plain classes whose property names follow JSON keys. MyEinvoiceJSON holds a status, a data
 * string, loosely typed error details and an array of Infodtl code and description pairs. Trandtls
 * and Ewbdtls are separate shapes that it does not reference.
 */
namespace MeldeTix.Models
{
    //------------------Generate Eway Bill By IRN Model
    public class MyEinvoiceJSON
    {
        public string Status { get; set; }
        public string Data { get; set; }
        public object ErrorDetails { get; set; }
        public Infodtl[] InfoDtls { get; set; }
    }
    public class Infodtl
    {
        public string InfCd { get; set; }
        public string Desc { get; set; }
    }

    public class Trandtls
    {
        public string TaxSch { get; set; }
        public string SupTyp { get; set; }
        public object RegRev { get; set; }
        public object EcmGstin { get; set; }
        public string IgstOnIntra { get; set; }
    }

    public class Ewbdtls
    {
        /// <summary>
        /// These are typed as object so the keys accept any JSON value, including null.
        /// </summary>
        public object TransId { get; set; }
        public object TransName { get; set; }
        public string TransMode { get; set; }
        public int Distance { get; set; }
        public object TransDocNo { get; set; }
        public object TransDocDt { get; set; }
        public string VehNo { get; set; }
        public string VehType { get; set; }
    }

}
