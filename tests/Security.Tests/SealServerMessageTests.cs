/*
 * Checks the SealServer message classes that fill themselves from JSON and, for GetQrResult, write
 * themselves back. FromJsonString returns 0 on success and -1 when the text can't be parsed. Each
 * test also shows that a failed parse keeps the fields set by the earlier successful parse, so one
 * instance can be reused after an error.
 */
using SealServer;
using Xunit;

namespace Security.Tests
{
    public class SealServerMessageTests
    {
        [Fact]
        public void PageMessagesFillThemselvesFromJson()
        {
            var page = new continuousPage();
            Assert.Equal(0, page.FromJsonString("{\"EndPage\":5,\"PageWidth\":600,\"SealWidth\":120,\"Sealid\":\"s1\",\"StartPage\":2,\"X\":1.5,\"Y\":2.5}"));
            // Integer, string and float fields are read from JSON numbers and strings; X and Y
            // come back as 1.5f and 2.5f.
            Assert.Equal(new object[] { 2, 5, 600, 120, "s1", 1.5f, 2.5f }, new object[] { page.StartPage, page.EndPage, page.PageWidth, page.SealWidth, page.Sealid, page.X, page.Y });
            // Truncated JSON returns -1 without resetting anything, so EndPage still holds 5 from
            // the previous call.
            Assert.Equal(-1, page.FromJsonString("{\"EndPage\":"));
            Assert.Equal(5, page.EndPage);

            var qf = new qfdata();
            Assert.Equal(0, qf.FromJsonString("{\"Pagebegin\":1,\"Pageend\":4,\"SealWidth\":90,\"Sealid\":\"s2\",\"Blocksize\":3,\"Lastsize\":7}"));
            Assert.Equal(new object[] { 1, 4, 90, "s2", 3, 7 }, new object[] { qf.Pagebegin, qf.Pageend, qf.SealWidth, qf.Sealid, qf.Blocksize, qf.Lastsize });
            // A JSON array where an object is expected also fails, and Sealid keeps its earlier
            // value.
            Assert.Equal(-1, qf.FromJsonString("[1,"));
            Assert.Equal("s2", qf.Sealid);
        }

        [Fact]
        public void PositionAndHashDateParamFillTheirLists()
        {
            // Nested arrays fill the three lists. Empty objects still count as entries, so data
            // gets two items.
            const string positions = "{\"qfdata\":[{\"Sealid\":\"q\"}],\"data\":[{},{}],\"continuousPage\":[{\"StartPage\":3}]}";
            var position = new position();
            Assert.Equal(0, position.FromJsonString(positions));
            Assert.Equal("q", Assert.Single(position.qfdata).Sealid);
            Assert.Equal(2, position.data.Count);
            Assert.Equal(3, Assert.Single(position.continuousPage).StartPage);
            // The JSON literal null is not an object, so parsing fails and the lists keep what
            // they held.
            Assert.Equal(-1, position.FromJsonString("null"));
            Assert.Equal(2, position.data.Count);

            var param = new GetHashDateParam();
            // The nested position object fills param.position by the same rules as a standalone
            // position.
            Assert.Equal(0, param.FromJsonString("{\"position\":" + positions + ",\"Appid\":\"app\",\"Filepath\":\"a.pdf\",\"Secret\":\"s\",\"Serverurl\":\"u\",\"Timeappid\":\"ta\",\"Timesecert\":\"ts\",\"Timesvrurl\":\"tu\"}"));
            Assert.Equal(new[] { "app", "a.pdf", "s", "u", "ta", "ts", "tu" }, new[] { param.Appid, param.Filepath, param.Secret, param.Serverurl, param.Timeappid, param.Timesecert, param.Timesvrurl });
            Assert.Equal("q", Assert.Single(param.position.qfdata).Sealid);
            Assert.Equal(-1, param.FromJsonString("{"));
            Assert.Equal("app", param.Appid);
        }

        [Fact]
        public void QrMessagesReadAndWriteJson()
        {
            var custom = new Custom();
            Assert.Equal(0, custom.FromJsonString("{\"qrcodeid\":\"id7\",\"qrstatus\":\"10\",\"Seals\":[{},{}]}"));
            Assert.Equal("id7", custom.qrcodeid);
            Assert.Equal(2, custom.Seals.Count);
            // This truncated text fails, and qrstatus keeps the value 10 from the previous parse.
            Assert.Equal(-1, custom.FromJsonString("{'qrcodeid':"));
            Assert.Equal("10", custom.qrstatus);

            var envelope = new GetSesealGgzyOut();
            Assert.Equal(0, envelope.FromJsonString("{\"custom\":{\"qrcodeid\":\"id8\"},\"Status\":{}}"));
            Assert.Equal("id8", envelope.custom.qrcodeid);

            // Fields are written as code, state and value, in that order. By default code is 0,
            // state is null and value is the empty string, not null.
            Assert.Equal("{\"code\":0,\"state\":null,\"value\":\"\"}", new GetQrResult().ToJsonString());
            Assert.Equal("{\"code\":-10,\"state\":\"-10\",\"value\":\"v\"}", new GetQrResult { code = -10, state = "-10", value = "v" }.ToJsonString());
        }
    }
}
