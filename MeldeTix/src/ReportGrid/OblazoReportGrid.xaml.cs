/*
 * WPF user control that shows a DataTable as a report in two DataGrids: the main grid lists group
 * headers, detail rows and group subtotals, and a second grid shows grand totals. DataBind reads
 * DataSource, DisplayColumns and GridReportGroups, so those must be set first. It rebuilds the
 * grid columns, then flattens the grouped data into a string-column table through the recursive
 * DrawGroup before binding it. Values are pre-formatted as text, so the grids display strings
 * rather than typed values. The export methods pass the same data, visible columns, headers and
 * groups to the Excel and PDF writers.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;

namespace MeldeTix.ReportGrid
{
    /// <summary>
    /// Interaction logic for OblazoReportGrid.xaml
    /// </summary>
    public partial class OblazoReportGrid : UserControl
    {
        public OblazoReportGrid()
        {
            InitializeComponent();
        }

        public DataTable DataSource { get; set; }

        public List<GridReportColumn> DisplayColumns { get; set; }

        public List<string> ReportHeaders { get; set; }

        /// <summary>
        /// Defaults to one unnamed group, which DrawGroup treats as a single group holding every
        /// row with no header or footer, so a plain list is shown.
        /// </summary>
        public List<GridReportGroup> GridReportGroups { get; set; } = new List<GridReportGroup>()
        {
            new GridReportGroup() { ColumnName ="" }
        };

        /// <summary>
        /// Rebuilds both grids from scratch; calling it again replaces all columns and rows.
        /// </summary>
        public void DataBind()
        {
            // Display table: an IsBold flag plus one untyped (string) column per display column.
            // IsBold is set to true on group header and footer rows.
            DataTable result = new DataTable();
            result.Columns.Add("IsBold", typeof(bool));

            OblazoGrid.Columns.Clear();

            foreach (var itm in DisplayColumns)
            {
                result.Columns.Add(itm.ColumnName);

                DataGridTextColumn txt = new DataGridTextColumn();
                txt.Header = itm.DisplayName;
                txt.Binding = new Binding(itm.ColumnName);
                // Width is a star share, so a column with Width 2 gets twice the room of one with
                // the default 1.
                txt.Width = new DataGridLength(itm.Width, DataGridLengthUnitType.Star);
                if (!itm.IsVisible)
                {
                    txt.Visibility = Visibility.Collapsed;
                }

                // Decimal columns are right-aligned in header and cells, every other type
                // left-aligned. Each ColumnName must exist in DataSource for this lookup.
                if (DataSource.Columns[itm.ColumnName].DataType == typeof(decimal))
                {
                    txt.HeaderStyle = new Style(typeof(DataGridColumnHeader));
                    txt.HeaderStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right));

                    Style cellStyle = new Style(typeof(DataGridCell));
                    cellStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));

                    txt.CellStyle = cellStyle;
                }
                else
                {
                    txt.HeaderStyle = new Style(typeof(DataGridColumnHeader));
                    txt.HeaderStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));

                    Style cellStyle = new Style(typeof(DataGridCell));
                    cellStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Left));

                    txt.CellStyle = cellStyle;
                }
                OblazoGrid.Columns.Add(txt);
            }

            // Fills result with group headers, detail rows and group footers in display order.
            DrawGroup(0, DataSource, result);

            // The footer grid is rebuilt only when some column defines a Footer. Otherwise it is
            // cleared.
            if (DisplayColumns.Where(o => o.Footer.Length > 0).Count() > 0)
            {
                // One-row table of grand totals over the whole DataSource, shown in a grid whose
                // columns mirror the main one so totals line up under their columns.
                DataTable resultfooter = new DataTable();

                OblazoGridFooter.Columns.Clear();


                foreach (var itm in DisplayColumns)
                {
                    resultfooter.Columns.Add(itm.ColumnName);

                    DataGridTextColumn txt = new DataGridTextColumn();
                    txt.Header = itm.DisplayName;
                    txt.Binding = new Binding(itm.ColumnName);
                    txt.Width = new DataGridLength(itm.Width, DataGridLengthUnitType.Star);
                    if (!itm.IsVisible)
                    {
                        txt.Visibility = Visibility.Collapsed;
                    }

                    if (DataSource.Columns[itm.ColumnName].DataType == typeof(decimal))
                    {
                        txt.HeaderStyle = new Style(typeof(DataGridColumnHeader));
                        txt.HeaderStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right));

                        Style cellStyle = new Style(typeof(DataGridCell));
                        cellStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
                        // Using a Binding as the Setter value makes the tooltip show the cell's
                        // own value, which helps when a total is wider than its column.
                        cellStyle.Setters.Add(new Setter(ToolTipProperty, txt.Binding));

                        txt.CellStyle = cellStyle;
                    }
                    else
                    {
                        txt.HeaderStyle = new Style(typeof(DataGridColumnHeader));
                        txt.HeaderStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));

                        Style cellStyle = new Style(typeof(DataGridCell));
                        cellStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Left));
                        cellStyle.Setters.Add(new Setter(ToolTipProperty, txt.Binding));

                        txt.CellStyle = cellStyle;
                    }
                    OblazoGridFooter.Columns.Add(txt);
                }

                DataRow dr = resultfooter.Rows.Add();
                foreach (var itm in DisplayColumns)
                {
                    if (itm.Footer.Length > 0)
                    {
                        string sum = DataSource.Compute(itm.Footer, "").ToString();

                        decimal sum1;
                        bool result2 = decimal.TryParse(sum, out sum1);
                        if (result2)
                        {
                            // Parsable totals are formatted with IndianCurrencyWithoutSymbol;
                            // others are shown as Compute returned them.
                            dr[itm.ColumnName] = sum1.IndianCurrencyWithoutSymbol();
                        }
                        else
                        {
                            dr[itm.ColumnName] = sum;
                        }
                    }
                }
                OblazoGridFooter.ItemsSource = resultfooter.AsDataView();
            }
            else
            {
                OblazoGridFooter.Columns.Clear();
                OblazoGridFooter.ItemsSource = null;
            }

            // Bound last, after DrawGroup has added every row.
            OblazoGrid.ItemsSource = result.AsDataView();
        }
        /// <summary>
        /// Same recursion as ExcelExport.DrawGroup, but it appends rows to TempDt. For each level
        /// it takes the distinct sorted keys and adds a header row per key when enabled. Inner
        /// levels follow, then detail rows at the innermost level only, then a subtotal row when
        /// enabled.
        /// </summary>
        public void DrawGroup(int GroupIndex, DataTable Source, DataTable TempDt)
        {
            if (GroupIndex >= GridReportGroups.Count)
                return;

            var GroupData = GridReportGroups[GroupIndex];
            DataTable Grp = new DataTable();
            if (GroupData.ColumnName == "")
            {
                Grp = new DataTable();
                Grp.Columns.Add();
                Grp.Rows.Add();
            }
            else
            {
                Source.DefaultView.Sort = GroupData.ColumnName;
                Grp = Source.DefaultView.ToTable(true, GroupData.ColumnName);
            }
            foreach (DataRow dr in Grp.Rows)
            {
                DataTable ds;
                if (GroupData.ColumnName == "")
                {
                    ds = Source.Copy();
                }
                else if (dr.IsNull(0))
                {
                    // Null keys need IS NULL because an equality filter does not match null
                    // values.
                    ds = Source.Select(GroupData.ColumnName + " IS NULL").CopyToDataTable();
                }
                else
                {
                    ds = Source.Select(GroupData.ColumnName + "='" + dr[0].ToString().Replace("'", "''") + "'").CopyToDataTable();
                }

                if (GroupData.HeaderVisible)
                {
                    var drr = TempDt.Rows.Add();
                    // ToTable keeps the key column's type, so date keys are detected here and
                    // shown as dd-MMM-yyyy.
                    if (Grp.Columns[0].DataType == typeof(DateTime) && !dr.IsNull(0))
                    {
                        // The key label goes in the first visible column, so at least one column
                        // must be visible when headers are shown.
                        drr[DisplayColumns.Where(o => o.IsVisible).FirstOrDefault().ColumnName] = DateTime.Parse(dr[0].ToString()).ToString("dd-MMM-yyyy");
                    }
                    else
                    {
                        drr[DisplayColumns.Where(o => o.IsVisible).FirstOrDefault().ColumnName] = dr[0];
                    }
                    drr["IsBold"] = true;
                }

                DrawGroup(GroupIndex + 1, ds, TempDt);

                if (GroupIndex == (GridReportGroups.Count - 1))
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        var drr = TempDt.Rows.Add();

                        foreach (GridReportColumn itm in DisplayColumns)
                        {
                            if (ds.Columns[itm.ColumnName].DataType == typeof(DateTime))
                            {
                                try
                                {
                                    drr[itm.ColumnName] = DateTime.Parse(ds.Rows[i][itm.ColumnName].ToString()).ToString("dd-MMM-yyyy");
                                }
                                catch
                                {
                                    drr[itm.ColumnName] = ds.Rows[i][itm.ColumnName].ToString();
                                }
                            }
                            else if (ds.Columns[itm.ColumnName].DataType == typeof(decimal))
                            {
                                try
                                {
                                    decimal d = decimal.Parse(ds.Rows[i][itm.ColumnName].ToString());
                                    // Zero is shown as a dash, so 0.00 becomes "-"; every other
                                    // value goes through IndianCurrencyWithoutSymbol.
                                    if (d == 0)
                                    {
                                        drr[itm.ColumnName] = "-";
                                    }
                                    else
                                    {
                                        drr[itm.ColumnName] = d.IndianCurrencyWithoutSymbol();
                                    }
                                }
                                catch
                                {
                                    // DBNull reads as an empty string, which fails to parse and
                                    // lands here as empty text.
                                    drr[itm.ColumnName] = ds.Rows[i][itm.ColumnName].ToString();
                                }
                            }
                            else
                            {
                                drr[itm.ColumnName] = ds.Rows[i][itm.ColumnName].ToString();
                            }
                        }
                    }
                }

                if (GroupData.FooterVisible)
                {
                    // Subtotal row, computed over this group's rows only and marked bold.
                    var drr = TempDt.Rows.Add();
                    drr["IsBold"] = true;
                    foreach (var itm in DisplayColumns)
                    {
                        if (itm.Footer.Length > 0)
                        {
                            string sum = ds.Compute(itm.Footer, "").ToString();

                            decimal sum1;
                            bool result = decimal.TryParse(sum, out sum1);
                            if (result)
                            {
                                drr[itm.ColumnName] = sum1.IndianCurrencyWithoutSymbol();
                            }
                            else
                            {
                                drr[itm.ColumnName] = sum;
                            }
                        }
                    }
                }
            }
        }

        public void ExportExcel(string _path)
        {
            // Only visible columns are exported; ReportHeaders may be null, which ExcelExport
            // treats as no title rows.
            ExcelExport e = new ExcelExport(DataSource, DisplayColumns.Where(o => o.IsVisible).ToList(), ReportHeaders, GridReportGroups);
            e.Export(_path);
        }

        public void ExportPdf(string _path)
        {
            // Uses the same visible-column filter as ExportExcel, with A4 page size.
            PdfExport e = new PdfExport(DataSource, DisplayColumns.Where(o => o.IsVisible).ToList(), ReportHeaders, GridReportGroups, enumPageSize.A4, false);
            e.Export(_path);
        }
    }
}
