/*
 * Pairs a string InfCd with a Desc object; neither is checked or defaulted here.
 */
namespace MeldeTix.Models
{
    public class DublicateError
    {
        public string InfCd { get; set; }
        public Desc Desc { get; set; }
    }
}
