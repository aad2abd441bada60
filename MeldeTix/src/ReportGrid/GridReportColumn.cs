/*
 * Settings objects for the report grid: each column names a DataTable column with display options
 * and an optional Compute aggregate, and each group names the grouping column.
 */
namespace MeldeTix.ReportGrid
{
    public class GridReportColumn
    {
        public string ColumnName { get; set; }
        public string DisplayName { get; set; }
        public int DisplayIndex { get; set; }
        public int Width { get; set; } = 1;
        public bool IsVisible { get; set; } = true;
        public string Footer { get; set; } = "";
    }

    public class GridReportGroup
    {
        /// <summary>
        /// An empty name makes one pseudo-group holding every row.
        /// </summary>
        public string ColumnName { get; set; }
        public bool HeaderVisible { get; set; } = false;
        public bool FooterVisible { get; set; } = false;
    }
}
