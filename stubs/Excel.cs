// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel): Excel itself can't be had.
// It holds only what the add-in calls. A Range is a block of cell values at a top-left cell, and
// what it returns is computed from them; a Picture holds a bitmap.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlRangeValueDataType { xlRangeValueDefault = 10, xlRangeValueXMLSpreadsheet = 11 }
    public enum XlPictureAppearance { xlScreen = 1, xlPrinter = 2 }
    public enum XlCopyPictureFormat { xlPicture = -4147, xlBitmap = 2 }

    public class Application
    {
        public Workbook ActiveWorkbook { get; set; } = new Workbook();
        public Window ActiveWindow { get; set; } = new Window();
        /// <summary>What is selected: a Range, a Picture or DrawingObjects.</summary>
        public object Selection { get; set; }
    }

    public class Workbook
    {
        public Microsoft.Vbe.Interop.VBProject VBProject { get; } = new Microsoft.Vbe.Interop.VBProject();
    }

    public class Window
    {
        public Range RangeSelection { get; set; }
    }

    public class Range
    {
        readonly int row_, column_;     // 1-based top-left cell
        readonly object[,] cells_;      // 0-based block of values; null is an empty cell
        readonly int count_;

        public Range(int row, int column, object[,] cells) : this(row, column, cells, cells.Length) { }

        Range(int row, int column, object[,] cells, int count)
        {
            row_ = row;
            column_ = column;
            cells_ = cells;
            count_ = count;
        }

        int Rows_ { get { return cells_.GetLength(0); } }
        int Columns_ { get { return cells_.GetLength(1); } }

        /// <summary>Cells for a block; for EntireRow the selection's rows, for EntireColumn its columns.</summary>
        public int Count { get { return count_; } }
        public Range EntireRow { get { return new Range(row_, column_, cells_, Rows_); } }
        public Range EntireColumn { get { return new Range(row_, column_, cells_, Columns_); } }

        /// <summary>The absolute A1 address, such as "$B$2:$C$4".</summary>
        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null,
            XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
        {
            var first = "$" + ColumnName(column_) + "$" + row_;
            if (cells_.Length == 1)
                return first;
            return first + ":$" + ColumnName(column_ + Columns_ - 1) + "$" + (row_ + Rows_ - 1);
        }

        static string ColumnName(int column)
        {
            var name = "";
            for (; column > 0; column = (column - 1) / 26)
                name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }

        /// <summary>One cell's value, or a 1-based object[,] of them, as Excel gives it.</summary>
        object Block(Func<object, object> cell)
        {
            if (cells_.Length == 1)
                return cell(cells_[0, 0]);
            var block = (object[,])System.Array.CreateInstance(typeof(object), new[] { Rows_, Columns_ }, new[] { 1, 1 });
            for (int r = 0; r < Rows_; r++)
                for (int c = 0; c < Columns_; c++)
                    block[r + 1, c + 1] = cell(cells_[r, c]);
            return block;
        }

        public object Value { get { return Block(v => v); } }
        /// <summary>As Value, with dates as their serial numbers.</summary>
        public object Value2 { get { return Block(v => v is DateTime d ? d.ToOADate() : v); } }
        /// <summary>The cells hold constants, so each one's formula is its text ("" when empty).</summary>
        public object FormulaR1C1 { get { return Block(v => Convert.ToString(v, CultureInfo.InvariantCulture) ?? ""); } }

        /// <summary>XML Spreadsheet text of the block for xlRangeValueXMLSpreadsheet, else Value.</summary>
        public object get_Value(object RangeValueDataType = null)
        {
            if (!(RangeValueDataType is XlRangeValueDataType t) || t != XlRangeValueDataType.xlRangeValueXMLSpreadsheet)
                return Value;
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var table = new XElement(ss + "Table",
                Enumerable.Range(0, Rows_).Select(r => new XElement(ss + "Row",
                    Enumerable.Range(0, Columns_).Select(c => XmlCell(ss, cells_[r, c])))));
            var book = new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss.NamespaceName),
                new XElement(ss + "Worksheet", new XAttribute(ss + "Name", "Sheet1"), table));
            return "<?xml version=\"1.0\"?>\r\n" + book.ToString();
        }

        static XElement XmlCell(XNamespace ss, object value)
        {
            if (value == null)
                return new XElement(ss + "Cell");
            string type = value is bool ? "Boolean" : value is DateTime ? "DateTime" : value is string ? "String" : "Number";
            string text = value is bool b ? (b ? "1" : "0")
                : value is DateTime d ? d.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            return new XElement(ss + "Cell", new XElement(ss + "Data", new XAttribute(ss + "Type", type), text));
        }
    }

    /// <summary>A picture on a sheet.</summary>
    public class Picture
    {
        public Picture(string name, Bitmap image)
        {
            Name = name;
            Image_ = image;
        }

        public Bitmap Image_ { get; }
        public string Name { get; set; }
        public double Width { get { return Image_.Width; } }
        public double Height { get { return Image_.Height; } }

        /// <summary>Puts the picture on the clipboard as a bitmap.</summary>
        public object CopyPicture(XlPictureAppearance Appearance, XlCopyPictureFormat Format)
        {
            System.Windows.Forms.Clipboard.SetImage(Image_);
            return true;
        }
    }

    /// <summary>Several selected drawing objects.</summary>
    public class DrawingObjects
    {
        readonly Picture[] pictures_;

        public DrawingObjects(params Picture[] pictures)
        {
            pictures_ = pictures;
        }

        public int Count { get { return pictures_.Length; } }

        /// <summary>Puts one bitmap of the objects, side by side, on the clipboard.</summary>
        public object CopyPicture(XlPictureAppearance Appearance, XlCopyPictureFormat Format)
        {
            using (var image = new Bitmap(Math.Max(1, pictures_.Sum(p => p.Image_.Width)), Math.Max(1, pictures_.Max(p => p.Image_.Height))))
            {
                using (var g = Graphics.FromImage(image))
                {
                    int x = 0;
                    foreach (var p in pictures_)
                    {
                        g.DrawImage(p.Image_, x, 0);
                        x += p.Image_.Width;
                    }
                }
                System.Windows.Forms.Clipboard.SetImage(image);
            }
            return true;
        }
    }
}
