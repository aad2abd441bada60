/*
 * Shapes for reading e-invoice JSON: a response envelope with a status, a data string, error
 * details and info entries, plus blocks for transaction details and e-way bill details.
 */
namespace BusinessLogic.ViewModels
{
    public class MyEinvoiceJSON
    {
        public string Status { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Typed as object so that any JSON shape, or null, deserializes into it; the same holds
        /// for the other object properties below.
        /// </summary>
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
