/*
 * Wraps a single Name string, for results that carry only a name.
 */
namespace MeldeTix.Models
{
    public class DistinctNarr
    {
        public string Name { get; set; }
    }
}
