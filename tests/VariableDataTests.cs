/*
 * Feeds Range blocks built from object arrays into DataUtil and MakeSymmaryData. DoubleToByte
 * packs a block's doubles into bytes row by row. The summary helpers render the first values as
 * one bracketed line. CommaSeperate2 serializes a block's formulas as a JSON array of string rows.
 */
using System;
using Microsoft.Office.Interop.Excel;
using MxExcelAddInUI;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The data code the variable commands call, fed by the Excel stand-in's selection as
    /// MatrixVariableAddCommand and FormattingAddCommand feed it.
    /// </summary>
    public class VariableDataTests
    {
        /// <summary>
        /// A 2x3 block anchored at row 2, column 2, with one empty cell, so its address is
        /// $B$2:$D$3.
        /// </summary>
        static readonly Range Numbers = new Range(2, 2, new object[,] { { 1.0, 2.5, -3.0 }, { 4.0, null, 6e10 } });

        [Fact]
        public void DoubleToByte_StoresTheBlockRowByRow()
        {
            Assert.Equal("$B$2:$D$3", Numbers.get_Address(Type.Missing, Type.Missing, XlReferenceStyle.xlA1));
            // Here EntireRow.Count and EntireColumn.Count give the block's row and column counts.
            int rows = Numbers.EntireRow.Count, cols = Numbers.EntireColumn.Count;
            Assert.Equal(2, rows);
            Assert.Equal(3, cols);

            // Each value takes eight bytes, in row order, and the null cell becomes 0.0. Six cells
            // give 48 bytes.
            var bytes = DataUtil.DoubleToByte(Numbers.Value2, rows, cols);
            Assert.Equal(rows * cols * 8, bytes.Length);
            var expected = new[] { 1.0, 2.5, -3.0, 4.0, 0.0, 6e10 };
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], BitConverter.ToDouble(bytes, i * 8));

            var one = new Range(1, 1, new object[,] { { 7.0 } });
            Assert.Equal(7.0, BitConverter.ToDouble(DataUtil.DoubleToByte(one.Value2, 1, 1), 0));
        }

        [Fact]
        public void DoubleToByte_RefusesText()
        {
            var mixed = new Range(1, 1, new object[,] { { 1.0, "abc" } });
            // A text cell makes the conversion throw FormatException instead of being skipped.
            Assert.Throws<FormatException>(() => DataUtil.DoubleToByte(mixed.Value2, 1, 2));
        }

        [Fact]
        public void Summaries_AreTheFirstValuesOnOneLine()
        {
            // Only the first five values are shown, followed by "...". Doubles print in short
            // form, so 1.0 becomes 1 and -3.0 becomes -3, and the null cell becomes 0.
            Assert.Equal("[1, 2.5, -3, 4, 0, ...]", MakeSymmaryData.MakeSummaryDataForDouble(Numbers.Value2, 2, 3));
            Assert.Equal("[1, 2.5]", MakeSymmaryData.MakeSummaryDataForDouble(new Range(1, 1, new object[,] { { 1.0, 2.5 } }).Value2, 1, 2));
            // The JSON rows are flattened into one list, and the embedded newline turns into a
            // space.
            Assert.Equal("[a b, 2]", DataUtil.MakeSummaryData("[[\"a\\nb\"],[\"2\"]]"));
        }

        [Fact]
        public void CommaSeperate2_GivesTheFormulasAsJsonRows()
        {
            var block = new Range(1, 1, new object[,] { { 1.0, "abc" }, { 2.5, null } });
            var jsonStr = DataUtil.CommaSeperate2(block.FormulaR1C1, block.EntireRow.Count, block.EntireColumn.Count);
            // Each cell becomes a string, with the null cell as an empty string, and the rows stay
            // as nested arrays.
            Assert.Equal("[[\"1\",\"abc\"],[\"2.5\",\"\"]]", jsonStr);
            // The empty cell leaves a trailing ", " before the closing bracket.
            Assert.Equal("[1, abc, 2.5, ]", DataUtil.MakeSummaryData(jsonStr));
        }
    }
}
