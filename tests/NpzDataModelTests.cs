/*
 * Exercises NpzDataModel against two numpy archives. It lists each array with its row and column
 * counts, loads column metadata and then a row range, and reads matrix-valued structured fields as
 * two-dimensional double arrays. It also writes selected columns to CSV or bytes and handles names
 * the archive lacks. The calls run in this order: read_database_list, then load_data_column for a
 * name, then load_data or write_csv for a range; Open and Rows wrap that sequence.
 */
using System;
using System.IO;
using System.Linq;
using MxCheckDataComparisonTool;
using MxExcelAddInUI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// data/sample.npz was made with numpy 2.4 by:
    ///   matrix = np.array([[1.5, 2.0], [3.25, -4.0], [5.0, 6.5]])
    ///   ints = np.array([10, 20, 30, 40], dtype='&lt;i8')
    ///   table = np.array([(1, 0.5, b'ab', 'xy', True, [[1, 2, 3], [4, 5, 6]]),
    ///                     (2, -1.25, b'cdefg', 'zzz', False, [[7, 8, 9], [10, 11, 12]])],
    ///                    dtype=[('id', '&lt;i4'), ('value', '&lt;f8'), ('name', 'S5'), ('label', '&lt;U3'),
    ///                           ('flag', '?'), ('vec', '&lt;f8', (2, 3))])
    ///   np.savez('sample.npz', matrix=matrix, ints=ints, table=table)
    /// and data/large.npz, whose first array is over 64 KiB, by:
    ///   big = np.zeros((4100, 2))
    ///   cells = np.array([([[1.5, 2.0], [3.0, 4.25]], [[1, 2], [3, -4]])],
    ///                    dtype=[('f', '&lt;f4', (2, 2)), ('i', '&lt;i4', (2, 2))])
    ///   np.savez('large.npz', big=big, cells=cells)
    /// </summary>
    public class NpzDataModelTests
    {
        /// <summary>
        /// Opens sample.npz and reads its array list, the starting point of the sample-based tests.
        /// </summary>
        static NpzDataModel Open()
        {
            var model = new NpzDataModel(Path.Combine(TestUtil.RepoRoot, "tests", "data", "sample.npz"));
            model.read_database_list();
            return model;
        }

        /// <summary>
        /// Loads the named array's columns before its rows and returns each loaded row's cells. The
        /// end index is inclusive and clamped: ints 0..3 yields all four rows, and matrix 1..5
        /// yields rows 1 and 2 of its three.
        /// </summary>
        static object[][] Rows(NpzDataModel model, string name, int start, int end)
        {
            model.load_data_column(name);
            model.load_data(name, start, end);
            return model.DataList_.Select(d => d.colums_).ToArray();
        }

        [Fact]
        public void ReadDatabaseList_NamesEveryArrayWithRowsAndColumns()
        {
            var list = Open().DatabaseList_;
            // A one-dimensional array counts as one column (ints 4x1). A structured array has one
            // column per field, and the 2x3 vec field counts as a single column (table 2x6).
            Assert.Equal(new[] { "matrix:3x2", "ints:4x1", "table:2x6" }, list.Select(d => d.Name_ + ":" + d.Rows_ + "x" + d.Cols_));
        }

        [Fact]
        public void LoadData_PagesOfPlainArrays()
        {
            var model = Open();
            var page = Rows(model, "matrix", 1, 5);
            // Columns of a plain two-dimensional array are named by their index.
            Assert.Equal(new[] { "0", "1" }, model.ColumnInfoList_.Select(c => c.Name_));
            Assert.All(model.ColumnInfoList_, c => Assert.Equal(DataTypes.Double, c.Type_));
            Assert.Equal(3UL, model.TotalRow_);
            Assert.Equal(new[] { new object[] { 3.25, -4.0 }, new object[] { 5.0, 6.5 } }, page);

            Assert.Equal(new[] { new object[] { 10L }, new object[] { 20L }, new object[] { 30L }, new object[] { 40L } },
                Rows(model, "ints", 0, 3));
            // TypeName_ carries numpy's element type name, while Type_ holds the DataTypes
            // category.
            Assert.Equal("int64", model.ColumnInfoList_.Single().TypeName_);
        }

        [Fact]
        public void LoadData_StructuredArrayFieldsAndAMatrixField()
        {
            var model = Open();
            var rows = Rows(model, "table", 0, 1);
            // S5 bytes map to String, <U3 to UnicodeString, '?' to Boolean and the (2,3) subarray
            // field to Array.
            Assert.Equal(new[] { "id:Int32", "value:Double", "name:String", "label:UnicodeString", "flag:Boolean", "vec:Array" },
                model.ColumnInfoList_.Select(c => c.Name_ + ":" + c.Type_));
            Assert.Equal("double[2,3]", model.ColumnInfoList_[5].TypeName_);
            // The bytes field gives the full five-character "cdefg". Only the first five cells are
            // compared as scalars, because vec is read through get_array_data.
            Assert.Equal(new object[] { 2, -1.25, "cdefg", "zzz", false }, rows[1].Take(5));

            var data = model.DataList_[1];
            // get_array_data takes a loaded row and a column index and returns the field in its
            // own shape, here 2x3, as double[,].
            Assert.Equal(new double[,] { { 7, 8, 9 }, { 10, 11, 12 } }, model.get_array_data(data, 5));
        }

        [Fact]
        public void LargeArchive_ListEndsAtTheCentralDirectory_Float32AndInt32MatrixFields()
        {
            // More than 64 KiB of array data comes before the second entry, yet the expected list
            // holds exactly the two arrays, big and cells.
            var model = new NpzDataModel(Path.Combine(TestUtil.RepoRoot, "tests", "data", "large.npz"));
            model.read_database_list();
            Assert.Equal(new[] { "big:4100x2", "cells:1x2" }, model.DatabaseList_.Select(d => d.Name_ + ":" + d.Rows_ + "x" + d.Cols_));

            Rows(model, "cells", 0, 0);
            // The float32 field and the int32 field both come back as double[,]; 4.25 and -4
            // survive the conversion.
            Assert.Equal(new double[,] { { 1.5, 2 }, { 3, 4.25 } }, model.get_array_data(model.DataList_[0], 0));
            Assert.Equal(new double[,] { { 1, 2 }, { 3, -4 } }, model.get_array_data(model.DataList_[0], 1));

            // a name the file doesn't hold: the columns stay as they were
            model.load_data_column("missing");
            // f and i are the columns of the earlier cells load.
            Assert.Equal(new[] { "f", "i" }, model.ColumnInfoList_.Select(c => c.Name_));
        }

        [Fact]
        public void WriteCsv_SelectedColumns_WriteByteArr_HeaderThenRows()
        {
            var model = Open();
            model.load_data_column("table");
            // Only selected columns are written: here id (index 0) and name (index 2).
            model.ColumnInfoList_[0].IsSelected_ = true;
            model.ColumnInfoList_[2].IsSelected_ = true;
            var csv = Path.GetTempFileName();
            try
            {
                // Rows 0 to 2 produce two lines, so write_csv excludes its end index, unlike
                // load_data. The S5 bytes field is written as text and no header line appears.
                model.write_csv(csv, "table", 0, 2);
                Assert.Equal(new[] { "1,ab", "2,cdefg" }, File.ReadAllLines(csv));
                Assert.Equal(2, model.FilterCount_);

                model.load_data_column("ints");
                model.ColumnInfoList_[0].IsSelected_ = true;
                // Rows 1 to 3 give 20 and 30; the row at index 3 is not written.
                model.write_csv(csv, "ints", 1, 3);
                Assert.Equal(new[] { "20", "30" }, File.ReadAllLines(csv));
            }
            finally { File.Delete(csv); }

            model.load_data_column("ints");
            var text = System.Text.Encoding.UTF8.GetString(model.write_byte_arr("ints"));
            // The output starts with the column name "0", then lists all four values, one per
            // line, with the platform's line ending.
            Assert.Equal("0\r\n10\r\n20\r\n30\r\n40\r\n".Replace("\r\n", Environment.NewLine), text);
        }

        [Fact]
        public void LoadData_NameTheFileDoesNotHoldThrows()
        {
            var model = Open();
            // Rows for an absent name throw here, whereas load_data_column with such a name leaves
            // the columns unchanged.
            Assert.Throws<InvalidOperationException>(() => model.load_data("missing", 0, 1));
        }
    }
}
