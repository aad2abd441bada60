using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Concurrent;
using System.IO;

namespace BusinessLogic
{
    /// <summary>
    /// Draws text, rules, boxes and images straight onto a PDF page. Positions are points from the
    /// bottom-left corner of the page, colours are "r,g,b" strings with parts from 0 to 255.
    /// </summary>
    public static class OblazoPdf
    {
        private static readonly ConcurrentDictionary<string, BaseFont> fonts = new ConcurrentDictionary<string, BaseFont>();

        /// <summary>
        /// Writes one line of text anchored at (x, y) on its baseline. align is 0 left, 1 centre,
        /// 2 right (3, justify, draws as left on a single line); rotation is in degrees.
        /// fontStyle "Bold" (any case) picks the bold face and "underline" underlines; fontName
        /// is a font file name without ".ttf" ("timesbd", "Arial"), or "" for Helvetica.
        /// The content byte keeps that font and size for text a layout then writes on it directly.
        /// </summary>
        public static void DrawText(PdfContentByte cb, string fontStyle, string fontName, string rgb, float size, int align, string text, float x, float y, float rotation = 0)
        {
            var style = (fontStyle ?? "").ToLowerInvariant().Contains("underline") ? Font.UNDERLINE : Font.NORMAL;
            var font = new Font(GetBaseFont(fontStyle, fontName), size, style, GetColor(rgb));
            ColumnText.ShowTextAligned(cb, align, new Phrase(text ?? "", font), x, y, rotation);
            cb.SetFontAndSize(font.BaseFont, size);
        }

        public static void DrawLine(PdfContentByte cb, string rgb, float width, float x1, float y1, float x2, float y2)
        {
            cb.SaveState();
            cb.SetColorStroke(GetColor(rgb));
            cb.SetLineWidth(width);
            cb.MoveTo(x1, y1);
            cb.LineTo(x2, y2);
            cb.Stroke();
            cb.RestoreState();
        }

        /// <summary>
        /// Fills and outlines the four-cornered shape through the given corners, in order.
        /// </summary>
        public static void DrawRectangle(PdfContentByte cb, string fillRgb, string strokeRgb, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float width)
        {
            cb.SaveState();
            cb.SetColorFill(GetColor(fillRgb));
            cb.SetColorStroke(GetColor(strokeRgb));
            cb.SetLineWidth(width);
            cb.MoveTo(x1, y1);
            cb.LineTo(x2, y2);
            cb.LineTo(x3, y3);
            cb.LineTo(x4, y4);
            cb.ClosePathFillStroke();
            cb.RestoreState();
        }

        public static void DrawCircle(PdfContentByte cb, string fillRgb, string strokeRgb, float width, float x, float y, float radius)
        {
            cb.SaveState();
            cb.SetColorFill(GetColor(fillRgb));
            cb.SetColorStroke(GetColor(strokeRgb));
            cb.SetLineWidth(width);
            cb.Circle(x, y, radius);
            cb.FillStroke();
            cb.RestoreState();
        }

        /// <summary>
        /// Wraps the phrase inside the box (llx, lly)-(urx, ury). The first baseline sits one
        /// leading below the top; text that does not fit is cut off.
        /// </summary>
        public static void DrawColumnText(PdfContentByte cb, Phrase phrase, float llx, float lly, float urx, float ury, float leading, int alignment = Element.ALIGN_LEFT)
        {
            var ct = new ColumnText(cb);
            ct.SetSimpleColumn(phrase, llx, lly, urx, ury, leading, alignment);
            ct.Go();
        }

        /// <summary>
        /// Draws the image file with its lower-left corner at (x, y), stretched to width by height.
        /// </summary>
        public static void DrawImage(PdfWriter writer, string path, float x, float y, float width, float height)
        {
            if (!File.Exists(path))
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
            }
            DrawImage(writer, Image.GetInstance(File.ReadAllBytes(path)), x, y, width, height);
        }

        public static void DrawImage(PdfWriter writer, System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format, float x, float y, float width, float height)
        {
            using (var ms = new MemoryStream())
            {
                image.Save(ms, format);
                DrawImage(writer, Image.GetInstance(ms.ToArray()), x, y, width, height);
            }
        }

        private static void DrawImage(PdfWriter writer, Image image, float x, float y, float width, float height)
        {
            image.ScaleAbsolute(width, height);
            image.SetAbsolutePosition(x, y);
            writer.DirectContent.AddImage(image);
        }

        private static BaseColor GetColor(string rgb)
        {
            var parts = (rgb ?? "").Split(',');
            if (parts.Length < 3)
            {
                return BaseColor.Black;
            }
            return new BaseColor(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
        }

        private static BaseFont GetBaseFont(string fontStyle, string fontName)
        {
            var name = (fontName ?? "").Trim().ToLowerInvariant();
            var bold = (fontStyle ?? "").ToLowerInvariant().Contains("bold") || name.EndsWith("bd");
            return fonts.GetOrAdd(name + (bold ? "|bold" : ""), key =>
            {
                if (name != "")
                {
                    foreach (var folder in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "Fonts", "" })
                    {
                        var file = Path.Combine(folder, fontName.Trim() + ".ttf");
                        if (File.Exists(file) || File.Exists(file = Path.Combine(folder, fontName.Trim() + ".TTF")))
                        {
                            return BaseFont.CreateFont(file, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
                        }
                    }
                    if (name.StartsWith("times"))
                    {
                        return BaseFont.CreateFont(bold ? BaseFont.TIMES_BOLD : BaseFont.TIMES_ROMAN, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                    }
                    if (name.StartsWith("cour"))
                    {
                        return BaseFont.CreateFont(bold ? BaseFont.COURIER_BOLD : BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                    }
                }
                return BaseFont.CreateFont(bold ? BaseFont.HELVETICA_BOLD : BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            });
        }
    }

    /// <summary>Alignment values for OblazoPdf.DrawText.</summary>
    public static class TEXT_ALIGN
    {
        public const int LEFT = Element.ALIGN_LEFT;
        public const int CENTER = Element.ALIGN_CENTER;
        public const int RIGHT = Element.ALIGN_RIGHT;
        public const int JUSTIFY = Element.ALIGN_JUSTIFIED;
    }

    /// <summary>Alignment values for OblazoPdf.DrawText.</summary>
    public static class TextAlign
    {
        public const int LEFT = Element.ALIGN_LEFT;
        public const int CENTER = Element.ALIGN_CENTER;
        public const int RIGHT = Element.ALIGN_RIGHT;
        public const int JUSTIFIED = Element.ALIGN_JUSTIFIED;
    }
}
