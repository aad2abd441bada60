/*
 * Groups a business name, a database key and a URL as three plain strings.
 */
namespace MeldeTix.Models
{
    public class FirmFile
    {
        public string BusinessName { get; set; }

        public string DbKey { get; set; }

        public string Url { get; set; }
    }
}
