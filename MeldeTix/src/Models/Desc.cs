namespace MeldeTix.Models
{
    /// <summary>
    /// The acknowledgement of an IRN that was already generated, as sent with a duplicate error.
    /// </summary>
    public class Desc
    {
        public long AckNo { get; set; }
        public string AckDt { get; set; }
        public string Irn { get; set; }
    }
}
