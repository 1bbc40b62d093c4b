/*
 * Checks that valid_test marks a connection invalid when its string cannot open, and that it
 * raises PropertyChanged; the test waits up to ten seconds for that event, so the check may finish
 * after valid_test returns.
 */
using System.Threading;
using MxExcelAddInUI;
using Xunit;

namespace Tests
{
    public class DbConnectionTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("no connection string")]
        public void ValidTest_ConnectionThatCannotOpen_IsMarkedInvalid(string connectionStr)
        {
            // IsValid_ starts true, so a false value afterwards can only come from valid_test.
            var connection = new DbConnection { ConnectionStr_ = connectionStr, IsValid_ = true };
            var changed = new ManualResetEventSlim();
            connection.PropertyChanged += (s, e) => changed.Set();

            connection.valid_test();

            Assert.True(changed.Wait(10000));
            Assert.False(connection.IsValid_);
        }
    }
}
