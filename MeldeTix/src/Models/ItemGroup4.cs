/*
 * A bare id-and-name pair, which Item's fourth group level points to through ItemGroup4Nav.
 */
namespace MeldeTix.Models
{
    public class ItemGroup4
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
