// Stand-in for DevExpress XtraReports, which is not served here: loads a .repx layout saved as XML
// and writes its bands as a PDF, the detail band once for each row of the data source. Labels and
// table cells print their text or bound expression ([Field], [Parameters.Name], 'text', + and
// sumSum/sumCount), lines print as rules. Drawing is handed on to iTextSharp.
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DevExpress.XtraReports.UI
{
    public class XtraReport
    {
        private XElement layout;

        public object DataSource { get; set; }

        /// <summary>
        /// Parameters is a plain name-to-value dictionary here, read by [Parameters.Name]; in
        /// DevExpress it is a ParameterCollection of Parameter objects.
        /// </summary>
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public static XtraReport FromFile(string path, bool loadState)
        {
            return new XtraReport { layout = XDocument.Load(path).Root };
        }

        public void ExportToPdf(Stream stream)
        {
            var rows = (DataSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            float unit = ((string)layout.Attribute("ReportUnit") ?? "").Contains("Millimeter") ? 72f / 254f : 0.72f;
            float width = Number(layout, "PageWidth", 827) * unit, height = Number(layout, "PageHeight", 1169) * unit;
            var margins = ((string)layout.Attribute("Margins") ?? "100, 100, 100, 100").Split(',').Select(m => float.Parse(m, CultureInfo.InvariantCulture) * unit).ToArray();
            var bands = layout.Element("Bands")?.Elements().ToList() ?? new List<XElement>();
            Func<string, IEnumerable<XElement>> band = kind => bands.Where(b => ((string)b.Attribute("ControlType") ?? "").StartsWith(kind));

            var document = new Document(new Rectangle(width, height), 0, 0, 0, 0);
            var writer = PdfWriter.GetInstance(document, stream);
            writer.CloseStream = false;
            document.Open();
            float top = height - margins[2];
            float y = top;
            Action<XElement, object> print = null;
            print = (b, row) =>
            {
                float bandHeight = Number(b, "HeightF", 0) * unit;
                if (y - bandHeight < margins[3] && y < top)
                {
                    document.NewPage();
                    y = top;
                    foreach (var header in band("PageHeader")) print(header, rows.FirstOrDefault());
                }
                DrawControls(writer.DirectContent, b, row, rows, margins[0], y, unit);
                y -= bandHeight;
            };
            // Group headers print once, before all rows, with no regard to group fields;
            // DevExpress prints a group band anew whenever its group fields change.
            foreach (var kind in new[] { "ReportHeader", "PageHeader", "GroupHeader" })
                foreach (var b in band(kind)) print(b, rows.FirstOrDefault());
            foreach (var row in rows)
                foreach (var b in band("Detail")) print(b, row);
            // The page footer prints once, after the report footer, not at the foot of every page
            // as DevExpress prints it.
            foreach (var kind in new[] { "GroupFooter", "ReportFooter", "PageFooter" })
                foreach (var b in band(kind)) print(b, rows.FirstOrDefault());
            document.Close();
        }

        private void DrawControls(PdfContentByte cb, XElement container, object row, List<object> rows, float left, float top, float unit)
        {
            foreach (var control in container.Element("Controls")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var location = Pair(control, "LocationFloat");
                var size = Pair(control, "SizeF");
                float x = left + location[0] * unit, y = top - location[1] * unit, w = size[0] * unit, h = size[1] * unit;
                string type = (string)control.Attribute("ControlType") ?? "";
                if (type.EndsWith("XRTable"))
                {
                    var tableRows = control.Element("Rows")?.Elements().ToList() ?? new List<XElement>();
                    float rowTop = y;
                    foreach (var tableRow in tableRows)
                    {
                        float rowHeight = h / tableRows.Count, cellLeft = x;
                        var cells = tableRow.Element("Cells")?.Elements().ToList() ?? new List<XElement>();
                        float weights = cells.Sum(c => Number(c, "Weight", 1));
                        foreach (var cell in cells)
                        {
                            float cellWidth = w * Number(cell, "Weight", 1) / weights;
                            DrawText(cb, cell, row, rows, cellLeft, rowTop, cellWidth, rowHeight);
                            cellLeft += cellWidth;
                        }
                        rowTop -= rowHeight;
                    }
                }
                else if (type.EndsWith("XRLine"))
                {
                    cb.SetLineWidth(Number(control, "LineWidth", 1) * unit);
                    bool vertical = ((string)control.Attribute("LineDirection") ?? "") == "Vertical";
                    cb.MoveTo(vertical ? x + w / 2 : x, vertical ? y : y - h / 2);
                    cb.LineTo(vertical ? x + w / 2 : x + w, vertical ? y - h : y - h / 2);
                    cb.Stroke();
                }
                else if (type.EndsWith("XRPanel"))
                {
                    DrawControls(cb, control, row, rows, x, y, unit);
                }
                else
                {
                    DrawText(cb, control, row, rows, x, y, w, h);
                }
            }
        }

        private void DrawText(PdfContentByte cb, XElement control, object row, List<object> rows, float x, float top, float w, float h)
        {
            var binding = control.Descendants().FirstOrDefault(e => (string)e.Attribute("PropertyName") == "Text");
            string expression = (string)binding?.Attribute("Expression") ?? ((string)binding?.Attribute("DataMember") is string member ? "[" + member + "]" : null);
            string text = expression != null ? Evaluate(expression, row, rows) : (string)control.Attribute("Text") ?? "";
            if (text == "") return;
            var fontText = (string)control.Attribute("Font") ?? "";
            var sizeMatch = Regex.Match(fontText, @"([0-9.]+)pt");
            float size = sizeMatch.Success ? float.Parse(sizeMatch.Groups[1].Value, CultureInfo.InvariantCulture) : 9.75f;
            var font = FontFactory.GetFont(fontText.Contains("Bold") ? FontFactory.HELVETICA_BOLD : FontFactory.HELVETICA, size);
            string align = (string)control.Attribute("TextAlignment") ?? "";
            var column = new ColumnText(cb);
            column.SetSimpleColumn(new Phrase(text, font), x + 2, top - h, x + w - 2, top, size * 1.2f,
                align.Contains("Right") ? Element.ALIGN_RIGHT : align.Contains("Center") ? Element.ALIGN_CENTER : Element.ALIGN_LEFT);
            column.Go();
        }

        private string Evaluate(string expression, object row, List<object> rows)
        {
            var result = "";
            foreach (Match term in Regex.Matches(expression, @"'(?<text>(?:[^']|'')*)'|(?<fn>sum(?:Sum|Count))\(\s*\[(?<agg>[^\]]+)\]\s*\)|\[(?<field>[^\]]+)\]|(?<number>[0-9.]+)"))
            {
                if (term.Groups["text"].Success) result += term.Groups["text"].Value.Replace("''", "'");
                else if (term.Groups["number"].Success) result += term.Groups["number"].Value;
                else if (term.Groups["fn"].Value == "sumCount") result += rows.Count.ToString();
                else if (term.Groups["fn"].Success) result += rows.Sum(r => Convert.ToDecimal(Value(r, term.Groups["agg"].Value) ?? 0m)).ToString("0.00", CultureInfo.InvariantCulture);
                else
                {
                    var value = Value(row, term.Groups["field"].Value);
                    result += value is decimal || value is double || value is float ? string.Format(CultureInfo.InvariantCulture, "{0:0.00}", value) : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            return result;
        }

        private object Value(object row, string field)
        {
            if (field.StartsWith("Parameters."))
            {
                Parameters.TryGetValue(field.Substring("Parameters.".Length), out var parameter);
                return parameter;
            }
            return row?.GetType().GetProperty(field)?.GetValue(row);
        }

        private static float Number(XElement element, string name, float fallback)
        {
            var value = (string)element.Attribute(name);
            return value == null ? fallback : float.Parse(value, CultureInfo.InvariantCulture);
        }

        private static float[] Pair(XElement element, string name)
        {
            var value = (string)element.Attribute(name);
            return value == null ? new float[] { 0, 0 } : value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
