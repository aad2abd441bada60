/*
 * Writes a DataTable to a PDF file with iTextSharp as one table of the given display columns, on
 * A4 or A5 in portrait or landscape. Export turns column widths into percentages and then fills
 * the table. With no groups it reads the source rows directly; with groups it reads TempDt, which
 * DrawGroup fills recursively with bold group headers, formatted detail rows and bold subtotal
 * rows. A grand total row computed over the whole source always ends the table. A nested
 * page-event handler repeats the report header lines and column captions on each new page and
 * writes a page-number line at the foot.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;


namespace MeldeTix.ReportGrid
{
    public class PdfExport
    {
        public DataTable DataSource;
        public List<string> _ReportHeader;
        public enumPageSize _ExportPageSize { get; set; }
        bool _IsLandscape { get; set; }

        /// <summary>
        /// The order of this list sets the order of PDF columns. ColumnName picks the source field
        /// and Width gives its relative width.
        /// </summary>
        List<GridReportColumn> DisplayColumns;
        /// <summary>
        /// Nesting order of the groups: index 0 is the outermost level, and an empty list means no
        /// grouping.
        /// </summary>
        List<GridReportGroup> GridReportGroups;
        /// <summary>
        /// Holds the grouped rows already turned into text, with an IsBold flag in column 0. It is
        /// built in the constructor and only appended to by DrawGroup.
        /// </summary>
        DataTable TempDt;
        public PdfExport(DataTable DataSource, List<GridReportColumn> DisplayColumns, List<string> ReportHeader,   List<GridReportGroup> GridReportGroups,  enumPageSize ExportPageSize = enumPageSize.A4, bool IsLandscape = false)
        {
            this._ExportPageSize = ExportPageSize;
            this._IsLandscape = IsLandscape;
            this.DataSource = DataSource;
            this.DisplayColumns = DisplayColumns;
            this.GridReportGroups = GridReportGroups;
            this._ReportHeader = ReportHeader;

            TempDt = new DataTable();
            // IsBold goes first so that row[0] is the bold flag. The display columns are added by
            // name only, which makes them string columns.
            TempDt.Columns.Add("IsBold",typeof(bool));
      
            // A display column named IsBold, or two columns with the same ColumnName, makes
            // Columns.Add throw DuplicateNameException.
            foreach (GridReportColumn col in DisplayColumns)
            {
                TempDt.Columns.Add(col.ColumnName);
            }
        
        }

        public void Export(string tPath)
        {
            List<string> lstDC = new List<string>();
            int colCounter = 0;

            foreach (GridReportColumn col in DisplayColumns)
            {
                lstDC.Add(col.ColumnName);
                colCounter += 1;
            }

            // FileMode.Create replaces any existing file at tPath, and FileShare.None keeps others
            // from opening it while it is being written.
            FileStream fs = new FileStream(tPath, FileMode.Create, FileAccess.Write, FileShare.None);
            Document doc = new Document();

            // Widths become percentages of the total: Width values of 100, 50 and 50 give 50, 25
            // and 25.
            var totalWidth = DisplayColumns.Sum(o => o.Width);
            float[] widths = new float[(lstDC.Count)];

            for (int i = 0; i < lstDC.Count; i++)
            {
                widths[i] = (float)DisplayColumns.Where(o => o.ColumnName == lstDC[i]).FirstOrDefault().Width /(float)totalWidth * 100.0f;
            }

            // Any page size other than A4 or A5 keeps this portrait A4.
            Rectangle envelope = PageSize.A4;
           
            if (_ExportPageSize == enumPageSize.A4 && !_IsLandscape)
            {
                envelope = PageSize.A4;
            }
            else if (_ExportPageSize == enumPageSize.A4 && _IsLandscape)
            {
                envelope = PageSize.A4.Rotate();
            }
            else if (_ExportPageSize == enumPageSize.A5 && !_IsLandscape)
            {
                envelope = PageSize.A5;
            }
            else if (_ExportPageSize == enumPageSize.A5 && _IsLandscape)
            {
                envelope = PageSize.A5.Rotate();
            }

            // Margins are in points: left 10, right 10, top 20, bottom 10. The page-number line
            // drawn at y 5 falls inside the bottom margin.
            doc = new Document(envelope, 10, 10, 20, 10);

            PdfWriter pw = PdfWriter.GetInstance(doc, fs);
            // The handler is registered before doc.Open, so the header and footer events also
            // cover the first page.
            pw.PageEvent = new MainTextEventsHandler(DataSource, DisplayColumns, widths, _ReportHeader);

            Font FnRegular = FontFactory.GetFont("Helvetica", 9);


            PdfPTable dt = new PdfPTable(lstDC.Count);

            doc.Open();
            // The widths sum to 100 against a 100-unit-wide rectangle, so the table takes the full
            // width between the margins. The handler uses the same call so that captions line up
            // with the body.
            dt.SetWidthPercentage(widths, new Rectangle(0f, 0f, 100f, 300f));


            // With no groups, cells come straight from DataSource. The table wraps after
            // lstDC.Count cells, so each source row becomes one PDF row.
            if (GridReportGroups.Count == 0)
            {
                for (int i = 0; i < DataSource.Rows.Count; i++)
                {
                    for (int j = 0; j < lstDC.Count; j++)
                    {
                        string val = "";
                        // A DBNull cell is not null, so it becomes "". An empty value is
                        // written as plain text instead of being parsed.
                        if (DataSource.Rows[i][lstDC[j]] != null)
                        {
                            val = DataSource.Rows[i][lstDC[j]].ToString();
                        }
                        PdfPCell cell;

                        // Date and decimal text came from ToString in the current culture and is
                        // parsed back in it. It is then shown as dd-MMM-yy, or as right-aligned
                        // currency without a symbol.
                        if (DataSource.Columns[lstDC[j]].DataType == typeof(DateTime) && val != "")
                        {
                            cell = new PdfPCell(new Phrase((DateTime.Parse(val).ToString("dd-MMM-yy")), new Font() { Size = 9f }));
                        }
                        else if (DataSource.Columns[lstDC[j]].DataType == typeof(decimal) && val != "")
                        {
                            cell = new PdfPCell(new Phrase((decimal.Parse(val).IndianCurrencyWithoutSymbol()), new Font() { Size = 9f }));
                            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                        }
                        else
                        {
                            cell = new PdfPCell(new Phrase(val, new Font() { Size = 9f }));
                        }

                        dt.AddCell(cell);
                    }
                }
            }
            else
            {
                // DrawGroup must fill TempDt before this loop reads it.
                DrawGroup(0, DataSource, TempDt);

                for (int i = 0; i < TempDt.Rows.Count; i++)
                {
                    for (int j = 0; j < lstDC.Count; j++)
                    {
                        string val = "";
                        if (TempDt.Rows[i][lstDC[j]] != null)
                        {
                            val = TempDt.Rows[i][lstDC[j]].ToString();
                        }

                        PdfPCell cell;

                        Font fn;

                        // Rows added without setting IsBold hold DBNull, which gives empty text
                        // and so the regular font. Header and footer rows hold true and print
                        // bold.
                        if(!string.IsNullOrEmpty(TempDt.Rows[i][0].ToString()) && Convert.ToBoolean(TempDt.Rows[i][0]))
                        {
                            fn = new Font(Font.HELVETICA, 9, Font.BOLD);
                        }
                        else
                        {
                            fn = new Font(Font.HELVETICA, 9);
                        }

                        if (TempDt.Columns[lstDC[j]].DataType == typeof(DateTime))
                        {
                            cell = new PdfPCell(new Phrase(DateTime.Parse(val).ToString("dd-MMM-yy"), fn));
                        }
                        else if (TempDt.Columns[lstDC[j]].DataType == typeof(decimal))
                        {
                            cell = new PdfPCell(new Phrase(decimal.Parse(val).IndianCurrencyWithoutSymbol(), fn));
                            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                        }
                        else
                        {
                            cell = new PdfPCell(new Phrase(val, fn));
                        }

                        dt.AddCell(cell);
                    }
                }

            }


            //footer for columns in pdf

            foreach (GridReportColumn col in DisplayColumns)
            {

                // Grand totals are computed over the whole DataSource, for example from a Footer
                // of Sum(Amount). Numeric results print as right-aligned currency and anything
                // else as text, both bold (style 1).
                if (col.Footer.Length > 0)
                {
                    string results = DataSource.Compute(col.Footer, "").ToString();
                    decimal numVal;

                    bool result = decimal.TryParse(results, out numVal);

                    PdfPCell cell;
                    if (result)
                    {
                        Font font = new Font(Font.HELVETICA, 9, 1);
                        cell = new PdfPCell(new Phrase((numVal.IndianCurrencyWithoutSymbol()), font));
                        cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                    }
                    else
                    {
                        Font fontw = new Font(Font.HELVETICA, 9,1);

                        cell = new PdfPCell(new Phrase(results, fontw));

                    }

                    dt.AddCell(cell);
                }
                else
                {
                    // An empty cell keeps the row at lstDC.Count cells, so this totals row is
                    // always added even when no column has a footer.
                    dt.AddCell(new PdfPCell());
                }

            }

            // The whole table is added in one call. iTextSharp splits it across pages, and each
            // new page fires the page events.
            doc.Add(dt);
            doc.Close();
        }

        /// <summary>
        /// Recursively writes one group level into TempDt. For each distinct value of the group
        /// column it adds an optional header row, recurses into the next level with only that
        /// value's rows, adds detail rows at the last level, and then adds an optional subtotal
        /// row. With groups Region then Branch, the order is Region header, Branch header, details,
        /// Branch footer, the next Branch, and finally the Region footer.
        /// </summary>
        public void DrawGroup(int GroupIndex, DataTable Source, DataTable TempDt)
        {
            // Stops past the last level; the call at the last level adds the detail rows itself.
            if (GroupIndex >= GridReportGroups.Count)
            {
                return;
            }
            var Group = GridReportGroups[GroupIndex];

            DataTable dt = new DataTable();

            // An empty ColumnName makes one dummy row, so the loop runs once over a copy of all
            // source rows: a single group around everything.
            if (Group.ColumnName == "")
            {
                dt = new DataTable();
                dt.Columns.Add();
                dt.Rows.Add();
            }
            else
            {
                // Sort Group Column
                Source.DefaultView.Sort = Group.ColumnName;

                // Find distinct vlaue in Group Column
                dt = Source.DefaultView.ToTable(true, Group.ColumnName);
            }


            // foreach distinct vlaue
            foreach (DataRow dr in dt.Rows)
            {
                DataTable tmp;

                if (Group.ColumnName == "")
                {
                    tmp = Source.Copy();
                }
                else if (dr[0].ToString() == "")
                {
                    // Empty or DBNull group values are matched with Equals rather than a Select
                    // filter string. DBNull.Value equals DBNull.Value, so null-valued rows form
                    // their own group.
                    tmp = Source.Rows.Cast<DataRow>().Where(r => r[Group.ColumnName].Equals(dr[0])).CopyToDataTable();
                }
                else
                {
                    // Other values go through a Select filter with single quotes doubled, so a
                    // value such as it's becomes 'it''s'.
                    tmp = Source.Select(Group.ColumnName + "='" + dr[0].ToString().Replace("'", "''") + "'").CopyToDataTable();
                }

                if (Group.HeaderVisible == true)
                {
                    // The header row shows the group value in the first visible display column,
                    // with dates as dd-MMM-yyyy, and is marked bold.
                    var row = TempDt.Rows.Add();

                    if (dt.Columns[0].DataType == typeof(DateTime) && !dr.IsNull(0))
                    {
                        row[DisplayColumns.Where(o => o.IsVisible == true).FirstOrDefault().ColumnName] = DateTime.Parse(dr[0].ToString()).ToString("dd-MMM-yyyy");
                    }
                    else
                    {
                        row[DisplayColumns.Where(o => o.IsVisible == true).FirstOrDefault().ColumnName] = dr[0];
                    }

                    row["IsBold"] = true;
                }

                DrawGroup(GroupIndex + 1, tmp, TempDt);

                // Draw ChildGroup or Draw Reqular Data
                if (GroupIndex == GridReportGroups.Count - 1)
                {
                    // Details are written only at the last level, after the recursive call has
                    // returned at once. Every display column is filled, whether visible or not.
                    for (int i = 0; i < tmp.Rows.Count; i++)
                    {

                        var row = TempDt.Rows.Add();

                        foreach (GridReportColumn col in DisplayColumns)
                        {
                            if (tmp.Columns[col.ColumnName].DataType == typeof(DateTime))
                            {
                                try
                                {
                                    // A value that does not parse, such as an empty DBNull cell,
                                    // falls back to its raw text.
                                    row[col.ColumnName] = DateTime.Parse(tmp.Rows[i][col.ColumnName].ToString()).ToString("dd-MMM-yyyy");
                                }
                                catch
                                {
                                    row[col.ColumnName] = tmp.Rows[i][col.ColumnName].ToString();
                                }
                            }
                            else if (tmp.Columns[col.ColumnName].DataType == typeof(decimal))
                            {
                                try
                                {
                                    decimal t = decimal.Parse(tmp.Rows[i][col.ColumnName].ToString());

                                    // Zero amounts print as a dash; all others print as currency
                                    // without a symbol.
                                    if (t == 0)
                                    {
                                        row[col.ColumnName] = "-";
                                    }
                                    else
                                    {
                                        row[col.ColumnName] = t.IndianCurrencyWithoutSymbol(); 
                                    }

                                  
                                }
                                catch
                                {
                                    row[col.ColumnName] = tmp.Rows[i][col.ColumnName].ToString();
                                }
                            }
                            else
                            {
                                row[col.ColumnName] = tmp.Rows[i][col.ColumnName].ToString();
                            }
                        }
                    }
                }

                if (Group.FooterVisible == true)
                {
                    var row = TempDt.Rows.Add();
                    row["IsBold"] = true;
                    foreach (GridReportColumn col in DisplayColumns)
                    {

                        if (col.Footer.Length > 0)
                        {
                            // Subtotals use only this group's rows: for rows with Amount 10 and
                            // 15, Sum(Amount) gives 25. Columns without a Footer stay DBNull and
                            // print empty.
                            string results = tmp.Compute(col.Footer, "").ToString();
                            decimal numVal;

                            bool result = decimal.TryParse(results, out numVal);
                           
                            if (result)
                            {
                                row[col.ColumnName] = numVal.IndianCurrencyWithoutSymbol();
                            }
                            else
                            {
                                row[col.ColumnName] = results;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Page events for the export: each page starts with the report header lines and a caption
        /// row, and ends with a page-number line.
        /// </summary>
        internal class MainTextEventsHandler: PdfPageEventHelper
        {
            private List<string> _Headers;
            private DataTable DataSource;
            private List<string> _lstDC;
            List<GridReportColumn> DisplayColumns;
            float[] _widths;
            public MainTextEventsHandler(DataTable dgv, List<GridReportColumn> DisplayColumns, float[] widths, List<string> Headers = null)
            {
                DataSource = dgv;
                _Headers = Headers;
                _widths = widths;
                this.DisplayColumns = DisplayColumns;

                // A null header list becomes empty, so only the blank spacer line is printed above
                // the captions.
                if (_Headers == null)
                {
                    _Headers = new List<string>();
                }

                _lstDC = new List<string>();

                foreach (GridReportColumn column in DisplayColumns)
                {
                    // Captions use DisplayName, while the body looks up ColumnName.
                    _lstDC.Add(column.DisplayName);
                }
            }

          
            public override void OnStartPage(PdfWriter writer, Document document)
            {
                base.OnStartPage(writer, document);

                PdfPTable ReportHeader = new PdfPTable(1);
                PdfPCell cell = new PdfPCell();
                cell.BorderWidth = 0;
                // Borderless, centred cells (alignment 1), with one row per header line.
                cell.HorizontalAlignment = 1;

                foreach (var head in _Headers)
                {
                    cell.Phrase = new Phrase(head);
                    ReportHeader.AddCell(cell);
                }

                // Report Header
                // Adding ReportHeader to main table
                cell.Phrase = new Phrase("\n");
                ReportHeader.AddCell(cell);
                document.Add(ReportHeader);

                // Captions are bold Times 10 in Cp1252, not embedded, and each caption cell is at
                // least 15 points high.
                BaseFont timesBold = BaseFont.CreateFont("Times-Bold", "Cp1252", false);
                Font font = new Font(timesBold, 10, 1, BaseColor.Black);

                //Coloum Header
                PdfPTable dt = new PdfPTable(_lstDC.Count);
                dt.SetWidthPercentage(_widths, new Rectangle(0f, 0f, 100f, 300f));

                for (int i = 0; i < _lstDC.Count; i++)
                {
                    cell = new PdfPCell(new Phrase(_lstDC[i], font));
                    cell.MinimumHeight = 15;
                    dt.AddCell(cell);
                }

                // Adding Coloumn Header to main table

                document.Add(dt);
            }

            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);
                string text = "";

                // Drawn straight onto the page content at x 20, y 5 in the default Helvetica 9,
                // below the body. The page number is the document's current page.
                text = "Generated By:  MeldeTix                                                   Page No-" + document.PageNumber.ToString();

                PdfContentByte cb = writer.DirectContent;
                cb.BeginText();
                BaseFont bf = BaseFont.CreateFont();
                cb.SetFontAndSize(bf, 9);
                cb.SetTextMatrix(20, 5);
                cb.ShowText(text);
                cb.EndText();
            }

        }

      

    }
}
