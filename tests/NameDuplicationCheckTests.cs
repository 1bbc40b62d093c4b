/*
 * Pins down the name helpers. NewName returns the base name when it is not taken exactly, and
 * otherwise the lowest free numbered form. NameContain compares with case. NameValid accepts only
 * identifier-shaped names. A last check shows that LogViewModel keeps every line when it is
 * written from many threads at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MxExcelAddInUI;
using Xunit;

namespace Tests
{
    public class NameDuplicationCheckTests
    {
        [Fact]
        public void NewName_GivesBaseOrFirstFreeNumberedName()
        {
            Assert.Equal("var", NameDuplicationCheck.NewName(new string[0], "var"));
            // "Var" differs in case and "var1" is only a numbered form, so the base name itself is
            // still free.
            Assert.Equal("var", NameDuplicationCheck.NewName(new[] { "Var", "var1" }, "var"));
            // With var and var1 taken, the search stops at the first gap, var2, and never reaches
            // var3.
            Assert.Equal("var2", NameDuplicationCheck.NewName(new List<string> { "var", "var1", "var3" }, "var"));
        }

        [Fact]
        public void NameContain_IsCaseSensitive()
        {
            Assert.True(NameDuplicationCheck.NameContain(new[] { "a", "b" }, "b"));
            Assert.False(NameDuplicationCheck.NameContain(new[] { "a", "b" }, "B"));
        }

        /// <summary>
        /// The trailing-newline case is rejected, so the whole string must match, not just a
        /// leading part of it.
        /// </summary>
        [Theory]
        [InlineData("x", true)]
        [InlineData("_x1", true)]
        [InlineData("Var_2", true)]
        [InlineData("1x", false)]
        [InlineData("a b", false)]
        [InlineData("a-b", false)]
        [InlineData("", false)]
        [InlineData("ab\n", false)]
        public void NameValid_IsAPythonAttributeName(string name, bool valid)
        {
            Assert.Equal(valid, NameDuplicationCheck.NameValid(name));
        }

        [Fact]
        public void LogViewModel_KeepsLinesFromManyThreads()
        {
            var log = new LogViewModel();
            // A thousand parallel calls; a distinct count of 1000 shows that no line was lost or
            // overwritten.
            Parallel.For(0, 1000, i => log.addOutput("line " + i));
            Assert.Equal(1000, log.Lines_.Distinct().Count());
        }
    }
}
