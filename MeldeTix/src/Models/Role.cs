/*
 * A role reduced to an identifier and a name.
 */
namespace MeldeTix.Models
{
    public class Role
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
