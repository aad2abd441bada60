namespace MeldeTix.Models
{
    /// <summary>
    /// One column of a report's display clause: the field it shows, its header, whether it is
    /// shown, its alignment ("L", "C" or "R") and its star width.
    /// </summary>
    public class Display
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public string FieldName { get; set; }
        public string HeaderText { get; set; }
        public int DisplayOnGrid { get; set; }
        public string Alignment { get; set; }
        public float Width { get; set; } = 1;
    }
}
