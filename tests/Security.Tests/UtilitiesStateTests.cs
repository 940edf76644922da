/*
 * Tests the static helpers in Utilities and State's mapping from exceptions to messages. They
 * cover the numeric check, serialization round trips with their null rules, the daily log file and
 * the phrase matching in ExceptionToStateMsg. The log test points the static LOG_PATH at a
 * temporary folder and restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp;
using NSPdfSignCom;
using Xunit;

namespace Security.Tests
{
    public class UtilitiesStateTests
    {
        [Fact]
        public void IsNumericChecksLongNumbersInChunks()
        {
            Assert.True(Utilities.IsNumeric("12345"));
            // Eighteen digits are more than an int holds yet still count as numeric, while one
            // letter anywhere makes the whole string fail.
            Assert.True(Utilities.IsNumeric("123456789012345678"));
            Assert.False(Utilities.IsNumeric("1234567890x2"));
            Assert.False(Utilities.IsNumeric("abc"));
            Assert.False(Utilities.IsNumeric(""));
            Assert.False(Utilities.IsNumeric(null));
        }

        [Fact]
        public void SerializeRoundTrips()
        {
            Assert.Equal(new List<int> { 1, 2 }, (List<int>)Utilities.DeserializeObject(Utilities.SerializeObject(new List<int> { 1, 2 })));
            // Null in gives null out, in both directions.
            Assert.Null(Utilities.SerializeObject(null));
            Assert.Null(Utilities.DeserializeObject(null));
            var dic = Utilities.DeserializeDic(Utilities.SerializeDic(new Dictionary<string, object> { { "page", 3 }, { "name", "x" } }));
            // Values keep their runtime types through the round trip, so the page value is still
            // an int.
            Assert.Equal(3, dic["page"]);
            Assert.Equal("x", dic["name"]);
            // An empty dictionary serializes to null instead of an empty payload.
            Assert.Null(Utilities.SerializeDic(new Dictionary<string, object>()));
            Assert.Null(Utilities.DeserializeDic(null));
        }

        [Fact]
        public void WriteLogFileAppendsTimestampedLinesToTheDaysFile()
        {
            var dir = TestFiles.NewFolder();
            var old = Utilities.LOG_PATH;
            // LOG_PATH is static and shared, so the old value is restored in finally even if
            // writing throws.
            Utilities.LOG_PATH = dir + @"\Huixin\log";
            try
            {
                Utilities.WriteLogFile("first", true);
                Utilities.WriteLogFile("second", true);
            }
            finally
            {
                Utilities.LOG_PATH = old;
            }
            var file = Assert.Single(Directory.GetFiles(Path.Combine(dir, "Huixin", "log")));
            Assert.StartsWith("LogFile-" + DateTime.Now.ToString("yyyy-MM-dd") + "-", Path.GetFileName(file));
            var lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            // Each line is a bracketed local timestamp down to milliseconds followed by the
            // message, and both calls append to the one file named for the day.
            Assert.Matches(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d:\d{3}\]first$", lines[0]);
            Assert.EndsWith("]second", lines[1]);
        }

        [Fact]
        public void ExceptionToStateMsgMapsKnownPhrasesInOrder()
        {
            // A LogicException's message is returned unchanged.
            Assert.Equal("页码 错误！", State.ExceptionToStateMsg(new LogicException("页码 错误！")));
            Assert.Equal(State.STR_ERR_EXIST_FILE, State.ExceptionToStateMsg(new IOException("file already exists")));
            Assert.Equal(State.STR_ERR_NOTEXIST_FILE, State.ExceptionToStateMsg(new IOException("a.pdf not found as file or resource.")));
            Assert.Equal(State.STR_ERR_OUTPUTOPENED, State.ExceptionToStateMsg(new IOException("used by another process")));
            Assert.Equal(State.STR_ERR_ENCRYPTED, State.ExceptionToStateMsg(new Exception("Bad certificate and key")));
            Assert.Equal(State.STR_ERR_UNCONNTSA, State.ExceptionToStateMsg(new Exception("The remote name could not be resolved: 'tsa'")));
            Assert.Equal(State.STR_ERR_UNCONNTSA, State.ExceptionToStateMsg(new Exception("The underlying connection was closed")));
            Assert.Equal(State.STR_ERR_ENCRYPTED_EDITCOPY, State.ExceptionToStateMsg(new Exception("PdfReader not opened with owner password")));
            Assert.Equal(State.STR_ERR_PSWD, State.ExceptionToStateMsg(new Exception("密码不正确")));
            // A message containing both phrases maps to the existing-file message, so that check
            // comes before the in-use check.
            Assert.Equal(State.STR_ERR_EXIST_FILE, State.ExceptionToStateMsg(new Exception("already exists, used by another process")));
            // Messages that match no known phrase are returned as they are.
            Assert.Equal("something else", State.ExceptionToStateMsg(new Exception("something else")));
        }
    }
}
