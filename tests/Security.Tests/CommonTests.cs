/*
 * Checks the helpers of Common through their results: a text cipher, key=value lists separated by
 * semicolons, SQL literals, conversions that fall back on empty or bad input, and trace writing.
 * Only the trace test touches the disk, in a new folder from TestFiles.
 */
using System;
using System.IO;
using GARDENOR.Library;
using Xunit;

namespace Security.Tests
{
    public class CommonTests
    {
        [Fact]
        public void SimpleCryptTwiceGivesTheTextBack()
        {
            // Applying SimpleCrypt twice must give back the input, so the same function both
            // encrypts and decrypts.
            var once = Common.SimpleCrypt("Secret 42");
            Assert.NotEqual("Secret 42", once);
            Assert.Equal("Secret 42", Common.SimpleCrypt(once));
        }

        [Fact]
        public void ItemListReadsWritesAndDeletesEntries()
        {
            var info = "a=1;b=;c=3";
            Assert.Equal("1", Common.GetItem(info, "a"));
            Assert.Equal("3", Common.GetItem(info, "c"));
            Assert.Equal("", Common.GetItem(info, "b"));
            Assert.Null(Common.GetItem(info, "d"));
            // PutItem drops the old entry and appends the new one at the end with a trailing ';',
            // and an empty value only deletes. DeleteItem closes the gap between the neighbours
            // and leaves the ';' ahead of a removed last entry.
            Assert.Equal("a=1;c=3;b=2;", Common.PutItem("a=1;b=5;c=3;", "b", "2"));
            Assert.Equal("a=1;c=3;", Common.PutItem("a=1;b=5;c=3;", "b", ""));
            Assert.Equal("a=1;c=3", Common.DeleteItem("a=1;b=2;c=3", "b"));
            Assert.Equal("a=1;", Common.DeleteItem("a=1;b=2", "b"));
            Assert.Equal("b=2;a=5;", Common.PutItem("a=1;b=2", "a", "5"));
            // 0 means no entry: 'ab' does not count as key b. The match at 6 is the standalone
            // entry after 'ab=1;'.
            Assert.Equal(0, Common.FindItemPos("ab=1;", "b"));
            Assert.Equal(6, Common.FindItemPos("ab=1;b=2;", "b"));
        }

        [Fact]
        public void SqlLiteralsForDatesStringsAndNumbers()
        {
            // ISO literals drop the time of day, and a string that is not a date gives an empty
            // literal rather than an error.
            var date = new DateTime(2024, 3, 5, 14, 30, 0);
            Assert.Equal("'20240305'", Common.SqlIsoDate(date));
            Assert.Equal("", Common.SqlIsoDate("no date"));
            Assert.Equal("Null", Common.SqlDateStrWithNull(Common.NoDate));
            Assert.Equal("'20240305'", Common.SqlDateStrWithNull(date));
            Assert.Equal("Null", Common.RowItemToSqlString(DBNull.Value));
            Assert.Equal("'20240305'", Common.RowItemToSqlString(date));
            Assert.Equal("'O''Neil'", Common.RowItemToSqlString("O'Neil"));
            Assert.Equal("42", Common.RowItemToSqlString(42));
            // Access Jet dates are month/day/year without leading zeros inside '#'; SQL Server
            // dates are year-month-day inside quotes.
            Assert.Equal("#3/5/2024#", Common.SqlDateString(date, Common.DatabaseTypes.AccessJet));
            Assert.Equal("'2024-3-5'", Common.SqlDateString(date, Common.DatabaseTypes.SlqServer));
            Assert.Equal("\"x\"", Common.Quotes("x", Common.DatabaseTypes.AccessJet));
            Assert.Equal("'x'", Common.Quotes("x", Common.DatabaseTypes.SlqServer));
            // Zero stands for no value and becomes DBNull; other numbers pass through.
            Assert.Equal(DBNull.Value, Common.ZeroDblToDbNull(0));
            Assert.Equal(2.5, Common.ZeroDblToDbNull(2.5));
        }

        [Fact]
        public void NullSafeConversionsFallBackOnEmptyAndBadValues()
        {
            var fallback = new DateTime(2000, 1, 1);
            // DBNull, null and the empty string all count as empty. Integers and doubles then fall
            // back to -1, and booleans to false.
            foreach (var empty in new object[] { DBNull.Value, null, "" })
            {
                Assert.Equal(fallback, Common.NullSafeDate(empty, fallback));
                Assert.Equal("none", Common.NullSafeString(empty, "none"));
                Assert.Equal(-1, Common.NullSafeInteger(empty));
                Assert.Equal(-1, Common.NullSafeDouble(empty));
                Assert.False(Common.NullSafeBoolean(empty));
            }
            Assert.Equal(new DateTime(2024, 3, 5), Common.NullSafeDate(new DateTime(2024, 3, 5), fallback));
            // Strings are trimmed, and text that does not parse falls back just as empty input
            // does.
            Assert.Equal("text", Common.NullSafeString("  text "));
            Assert.Equal(12, Common.NullSafeInteger("12"));
            Assert.Equal(1.5, Common.NullSafeDouble(1.5));
            Assert.True(Common.NullSafeBoolean("True"));
            Assert.Equal(fallback, Common.NullSafeDate("not a date", fallback));
            Assert.Equal(-1, Common.NullSafeInteger("x1"));
            Assert.Equal(-1, Common.NullSafeDouble("x1"));
            Assert.False(Common.NullSafeBoolean("maybe"));
        }

        [Fact]
        public void WriteTraceWritesTheMessageAndUserNameIsTheCurrentUser()
        {
            var path = Path.Combine(TestFiles.NewFolder(), "trace.log");
            using (var log = new StreamWriter(path))
            {
                Common.WriteTrace(log, "started");
                Common.WriteTrace(log, "done");
            }
            // WriteTrace writes the message alone followed by a newline, with no prefix.
            Assert.Equal("started" + Environment.NewLine + "done" + Environment.NewLine, File.ReadAllText(path));
            Assert.Equal(Environment.UserName, new Common().GetUserName());
            Assert.NotEqual("", new Common().GetUserName());
        }
    }
}
