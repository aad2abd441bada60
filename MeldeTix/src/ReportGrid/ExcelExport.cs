/*
 * Writes a DataTable to an Excel workbook with ClosedXML, laying out optional centred title rows,
 * a bold column-header row, the data and aggregate footers. Export places the titles and headers.
 * It then either writes rows straight through when no groups are defined, or hands off to
 * DrawGroup, which recurses once per group level and writes group headers, detail rows and group
 * footers. Both methods advance the shared row cursor lno, so rows are appended in the order they
 * are produced and Export's grand-total row lands below whatever DrawGroup wrote. Nothing is saved
 * when the source has no rows.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MeldeTix.ReportGrid
{
    /// <summary>
    /// Each instance holds one report's data and layout, passed in through the constructor and read
    /// by Export and DrawGroup.
    /// </summary>
    public class ExcelExport
    {
        DataTable DataSource;

        List<string> _ReportHeader;
        List<GridReportColumn> DisplayColumns;
        List<GridReportGroup> GridReportGroups;
        /// <summary>
        /// Next worksheet row to write, 1-based as ClosedXML cells are. Export and DrawGroup both
        /// read and advance it; Export reassigns it only when a header list is given, otherwise it
        /// starts from its current value.
        /// </summary>
        int lno = 1;

        public ExcelExport(DataTable DataSource, List<GridReportColumn> DisplayColumns, List<string> ReportHeader, List<GridReportGroup> ReportGroup)
        {
            this.DataSource = DataSource;
            _ReportHeader = ReportHeader;
            this.DisplayColumns = DisplayColumns;
            GridReportGroups = ReportGroup;
        }

        public void Export(string filePath)
        {
            // An empty table returns before a workbook is created, so no file is written at
            // filePath.
            if (DataSource.Rows.Count == 0)
                return;

            var wb = new XLWorkbook();
            var ws = wb.Worksheets.Add("Sheet1");

            // Title lines take rows 1 to Count, so the column-header row goes right below them;
            // with 2 titles, headers go on row 3.
            if (_ReportHeader != null)
            {
                lno = _ReportHeader.Count + 1;
            }

            int colNo = 0;
            foreach (var itm in DisplayColumns)
            {
                ws.Cell(lno, colNo + 1).Value = itm.DisplayName;
                colNo++;
            }
            // Bolds the header row across exactly as many columns as are displayed.
            ws.Range(ws.Cell(lno, 1), ws.Cell(lno, DisplayColumns.Count)).Style.Font.Bold = true;
            // lno now points to the first row available for data.
            lno++;

            // Titles are written after the headers because their rows were reserved above; each is
            // merged and centred across the full table width.
            if (_ReportHeader != null)
            {
                for (int no = 0; no < _ReportHeader.Count; no++)
                {
                    ws.Cell(no + 1, 1).Value = _ReportHeader[no];
                    ws.Range(ws.Cell(no + 1, 1), ws.Cell(no + 1, DisplayColumns.Count)).Merge();
                    ws.Range(ws.Cell(no + 1, 1), ws.Cell(no + 1, DisplayColumns.Count)).Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    ws.Range(ws.Cell(no + 1, 1), ws.Cell(no + 1, DisplayColumns.Count)).Style.Font.Bold = true;
                }
            }

            // With no group definitions, rows are written in source order with no subtotals.
            if (GridReportGroups.Count == 0)
            {

                for (int i = 0; i < DataSource.Rows.Count; i++)
                {
                    int column = 1;
                    foreach (GridReportColumn itm in DisplayColumns)
                    {
                        // The value is first stored as text and then converted by SetDataType
                        // below, so the cell type follows the source column's type rather than the
                        // string.
                        ws.Cell(lno, column).Value = DataSource.Rows[i][itm.ColumnName].ToString();

                        if (DataSource.Columns[itm.ColumnName].DataType == typeof(DateTime))
                        {
                            ws.Cell(lno, column).SetDataType(XLDataType.DateTime);
                            // Excel format code: two-digit day, abbreviated month name, four-digit
                            // year.
                            ws.Cell(lno, column).Style.NumberFormat.SetFormat("dd-mmm-yyyy");
                        }
                        else if (DataSource.Columns[itm.ColumnName].DataType == typeof(decimal))
                        {
                            ws.Cell(lno, column).SetDataType(XLDataType.Number);
                            // Accounting-style format with thousands separators, two decimals and
                            // a dash in place of zero.
                            ws.Cell(lno, column).Style.NumberFormat.SetFormat("_ * #,##0.00_ ;_ * -#,##0.00_ ;_ * \" - \"??_ ;_ @_ ");
                        }
                        else
                        {
                            ws.Cell(lno, column).SetDataType(XLDataType.Text);
                        }

                        column++;
                    }
                    lno++;
                }
                // Grand-total row directly below the last data row. Footer holds a
                // DataTable.Compute aggregate expression, and the empty filter makes it cover
                // every row of DataSource.
                int footerColumn = 0;
                foreach (var itm in DisplayColumns)
                {
                    footerColumn++;
                    if (itm.Footer.Length > 0)
                    {
                        string sum = DataSource.Compute(itm.Footer, "").ToString();
                        decimal sum1;
                        // Numeric results get the accounting format; anything else, such as a text
                        // or date result, is written as Compute returned it.
                        bool result = decimal.TryParse(sum, out sum1);
                        if (result)
                        {
                            ws.Cell(lno, footerColumn).Value = sum1.ToString();
                            ws.Cell(lno, footerColumn).Style.NumberFormat.SetFormat("_ * #,##0.00_ ;_ * -#,##0.00_ ;_ * \" - \"??_ ;_ @_ ");
                            ws.Cell(lno, footerColumn).Style.Font.Bold = true;
                        }
                        else
                        {
                            ws.Cell(lno, footerColumn).Value = sum;
                            ws.Cell(lno, footerColumn).Style.Font.Bold = true;
                        }
                    }
                }
                // Wrapping covers titles, headers, data and footer, from row 1 to the footer row.
                ws.Range(1, 1, lno, DisplayColumns.Count).Style.Alignment.WrapText = true;
            }
            else
            {
                // Starts at the outermost level with the whole table; DrawGroup leaves lno on the
                // last row it wrote.
                DrawGroup(0, DataSource, ws);
                // Steps past the last group row so the grand total gets its own row.
                lno++;
                int footerColumn = 0;
                foreach (var itm in DisplayColumns)
                {
                    footerColumn++;
                    if (itm.Footer.Length > 0)
                    {
                        string sum = DataSource.Compute(itm.Footer, "").ToString();
                        decimal sum1;
                        bool result = decimal.TryParse(sum, out sum1);
                        if (result)
                        {
                            ws.Cell(lno, footerColumn).Value = sum1.ToString();
                            ws.Cell(lno, footerColumn).Style.NumberFormat.SetFormat("_ * #,##0.00_ ;_ * -#,##0.00_ ;_ * \" - \"??_ ;_ @_ ");
                            ws.Cell(lno, footerColumn).Style.Font.Bold = true;
                        }
                        else
                        {
                            ws.Cell(lno, footerColumn).Value = sum;
                            ws.Cell(lno, footerColumn).Style.Font.Bold = true;
                        }
                    }
                }
                ws.Range(1, 1, lno, DisplayColumns.Count).Style.Alignment.WrapText = true;
            }

            // Column widths are fitted after all content, footers included, has been written.
            ws.Columns().AdjustToContents();

            wb.SaveAs(filePath);
        }

        /// <summary>
        /// Recursively writes one group level. Levels run outer to inner by list index, and only
        /// the innermost level writes detail rows, so each row appears once under its deepest
        /// group. Returns at once when GroupIndex is past the last level, which ends the recursion.
        /// </summary>
        public void DrawGroup(int GroupIndex, DataTable Source, IXLWorksheet ws)
        {
            if (GroupIndex >= GridReportGroups.Count)
                return;

            var GroupData = GridReportGroups[GroupIndex];
            DataTable Grp = new DataTable();
            // An empty column name makes a single pseudo-group: a one-row table so the loop below
            // runs once with the whole Source.
            if (GroupData.ColumnName == "")
            {
                Grp = new DataTable();
                Grp.Columns.Add();
                Grp.Rows.Add();
            }
            else
            {
                // Sorting the default view before ToTable(true, ...) yields the distinct key
                // values in ascending order, so groups are written sorted.
                Source.DefaultView.Sort = GroupData.ColumnName;
                Grp = Source.DefaultView.ToTable(true, GroupData.ColumnName);
            }
            foreach (DataRow dr in Grp.Rows)
            {
                DataTable ds;
                // The pseudo-group takes the whole Source. A blank key in a named group column
                // takes only the rows holding that same null or empty value.
                if (GroupData.ColumnName == "")
                {
                    ds = Source.Copy();
                }
                else if (dr[0].ToString() == "")
                {
                    ds = Source.Rows.Cast<DataRow>().Where(r => r[GroupData.ColumnName].Equals(dr[0])).CopyToDataTable();
                }
                else
                {
                    // Non-blank keys are matched with a quoted filter; doubling single quotes
                    // keeps a key containing an apostrophe from ending the literal.
                    ds = Source.Select(GroupData.ColumnName + "='" + dr[0].ToString().Replace("'", "''") + "'").CopyToDataTable();
                }


                if (GroupData.HeaderVisible)
                {
                    // Each header takes a fresh row; lno is incremented before writing, as in
                    // every other writer here.
                    lno++;
                    // Date keys are reformatted with the .NET pattern dd-MMM-yyyy; blank keys skip
                    // this branch because parsing an empty string would throw.
                    if (GroupData.ColumnName != "" && dr[0].ToString() != "" && DataSource.Columns[GroupData.ColumnName].DataType == typeof(DateTime))
                    {
                        ws.Cell(lno, 1).Value = DateTime.Parse(dr[0].ToString()).ToString("dd-MMM-yyyy");
                        ws.Cell(lno, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
                    }
                    else
                    {
                        ws.Cell(lno, 1).Value = dr[0];
                    }
                    ws.Cell(lno, 1).Style.Font.Bold = true;
                }

                // Inner levels are drawn before this level's detail rows and footer, so a footer
                // follows everything under its group.
                DrawGroup(GroupIndex + 1, ds, ws);

                // True only for the innermost level; for it the recursive call above returned at
                // once, so detail rows follow the header directly.
                if (GroupIndex == (GridReportGroups.Count - 1))
                {
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        int column = 0;
                        lno++;
                        foreach (GridReportColumn itm in DisplayColumns)
                        {
                            column++;

                            if (DataSource.Columns[itm.ColumnName].DataType == typeof(DateTime))
                            {
                                // Null or unparsable dates throw in DateTime.Parse; the catch
                                // writes the raw text instead, which is empty for DBNull.
                                try
                                {
                                    ws.Cell(lno, column).Value = DateTime.Parse(ds.Rows[i][itm.ColumnName].ToString()).ToString("dd-MMM-yyyy");
                                }
                                catch
                                {
                                    ws.Cell(lno, column).Value = ds.Rows[i][itm.ColumnName].ToString();
                                }
                            }
                            else if (DataSource.Columns[itm.ColumnName].DataType == typeof(decimal))
                            {
                                // Decimals are stored as numbers; a DBNull value becomes an empty
                                // string, fails to parse and is written as text.
                                try
                                {
                                    decimal d = decimal.Parse(ds.Rows[i][itm.ColumnName].ToString());
                                    ws.Cell(lno, column).Value = d;
                                }
                                catch 
                                {
                                    ws.Cell(lno, column).Value = ds.Rows[i][itm.ColumnName].ToString();
                                }
                            }
                            else
                            {
                                ws.Cell(lno, column).Value = ds.Rows[i][itm.ColumnName].ToString();
                            }
                        }
                    }
                }

                // Group subtotal: the same Footer expressions computed over only this group's rows
                // in ds.
                if (GroupData.FooterVisible)
                {
                    lno++;
                    int footerColumn = 0;
                    foreach (var itm in DisplayColumns)
                    {
                        footerColumn++;
                        if (itm.Footer.Length > 0)
                        {
                            string sum = ds.Compute(itm.Footer, "").ToString();
                            ws.Cell(lno, footerColumn).Value = sum;
                            ws.Cell(lno, footerColumn).Style.NumberFormat.SetFormat("_ * #,##0.00_ ;_ * -#,##0.00_ ;_ * \" - \"??_ ;_ @_ ");
                            ws.Cell(lno, footerColumn).Style.Font.Bold = true;
                        }
                    }
                }
            }
        }
    }
}
