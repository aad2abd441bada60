/*
 * Carries the two string properties InvStDt and InvEndDt, kept as unparsed text.
 */
namespace MeldeTix.Models
{
    public class DocPerdDtls
    {
        public string InvStDt { get; set; }
        public string InvEndDt { get; set; }
    }
}
