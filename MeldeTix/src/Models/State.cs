namespace MeldeTix.Models
{
    /// <summary>
    /// A state master record; GSTCode is the two-character tax state code.
    /// </summary>
    public class State
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Alias { get; set; }

        public string GSTCode { get; set; }

        public string Branch_Id { get; set; }
        public virtual Branch BranchNav { get; set; }

        public string EnteredBy { get; set; }
        public virtual UserInfo EnteredByNav { get; set; }

        public int NumId { get; set; }

        public int Status { get; set; } = 1;
    }
}
