// Stand-in for Microsoft.Office.Interop.Excel, which is not served here (it drives an installed
// Excel through COM): the members the GSTR-1 export calls. The workbook is opened, filled and
// saved through ClosedXML instead, in the same process and without Excel.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlOpenXMLWorkbook = 51
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public enum XlSaveConflictResolution
    {
        xlUserResolution = 1
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>Closes every workbook this application opened, without saving.</summary>
        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> open = new List<Workbook>();

        public Workbook Open(string Filename)
        {
            var workbook = new Workbook(Filename);
            open.Add(workbook);
            return workbook;
        }

        internal void Close()
        {
            foreach (var workbook in open)
                workbook.Close();
            open.Clear();
        }
    }

    public interface _Workbook
    {
        string Name { get; }
        Sheets Worksheets { get; }
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
    }

    public class Workbook : _Workbook
    {
        private readonly XLWorkbook book;

        internal Workbook(string path)
        {
            book = new XLWorkbook(path);
            Name = Path.GetFileName(path);
            Worksheets = new Sheets(book);
        }

        /// <summary>The file name of the workbook, without its folder.</summary>
        public string Name { get; private set; }

        public Sheets Worksheets { get; }

        /// <summary>Saves the workbook as an .xlsx file under Filename; it then goes by that name.
        /// Only the Open XML workbook format is written, and passwords are not set.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
            XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            if (FileFormat is XlFileFormat format && format != XlFileFormat.xlOpenXMLWorkbook)
                throw new NotSupportedException("Only XlFileFormat.xlOpenXMLWorkbook can be saved.");
            var path = (string)Filename;
            book.SaveAs(path);
            Name = Path.GetFileName(path);
        }

        internal void Close()
        {
            book.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        /// <summary>The worksheet of the given tab name.</summary>
        public Worksheet this[string Index] => new Worksheet(book.Worksheet(Index));
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>Every cell of the sheet; Cells[row, column] counts both from 1.</summary>
        public Range Cells => new Range(sheet, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);

        /// <summary>Range[cell1, cell2] is the block with the two cells at opposite corners.</summary>
        public Range Range => Cells;

        public Range get_Range(object Cell1, object Cell2)
        {
            return Range[(Range)Cell1, (Range)Cell2];
        }
    }

    public class Range
    {
        private readonly IXLWorksheet sheet;
        private readonly int firstRow, firstColumn, lastRow, lastColumn;

        internal Range(IXLWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            this.sheet = sheet;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        /// <summary>The single cell RowIndex rows and ColumnIndex columns into this range, counting
        /// from 1 at its top-left cell.</summary>
        public Range this[int RowIndex, int ColumnIndex]
        {
            get
            {
                int row = firstRow + RowIndex - 1, column = firstColumn + ColumnIndex - 1;
                return new Range(sheet, row, column, row, column);
            }
        }

        /// <summary>The block from the top-left to the bottom-right of the two ranges, in whatever
        /// order they are given.</summary>
        public Range this[Range Cell1, Range Cell2] => new Range(sheet,
            Math.Min(Cell1.firstRow, Cell2.firstRow), Math.Min(Cell1.firstColumn, Cell2.firstColumn),
            Math.Max(Cell1.lastRow, Cell2.lastRow), Math.Max(Cell1.lastColumn, Cell2.lastColumn));

        /// <summary>A two-dimensional array is written row by row from the top-left cell, as far as
        /// both the array and the range reach; any other value goes into every cell.</summary>
        public object Value
        {
            set
            {
                var values = value as object[,];
                for (int row = firstRow; row <= lastRow; row++)
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        if (values == null)
                            sheet.Cell(row, column).Value = value ?? string.Empty;
                        else if (row - firstRow < values.GetLength(0) && column - firstColumn < values.GetLength(1))
                            sheet.Cell(row, column).Value = values[row - firstRow, column - firstColumn] ?? string.Empty;
                    }
            }
        }
    }
}
