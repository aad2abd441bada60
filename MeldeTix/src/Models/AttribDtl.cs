/*
 * Holds one name-value pair as the two string properties Nm and Val, with no checks.
 */
namespace MeldeTix.Models
{
    public class AttribDtl
    {
        public string Nm { get; set; }
        public string Val { get; set; }
    }
}
