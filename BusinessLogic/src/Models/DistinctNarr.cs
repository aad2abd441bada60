/*
 * Plain class that carries a single Name string, with no key or mapping attributes.
 */
namespace BusinessLogic.Models
{
    public class DistinctNarr
    {
        public string Name { get; set; }
    }
}
