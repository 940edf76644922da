/*
 * Checks two string extensions. The assembly attribute below makes every test in this assembly run
 * one at a time, because several tests change shared static state such as the loaded seal, TsaUrl
 * and LOG_PATH.
 */
using System;
using Iris.Pdf.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class StringExtensionsTests
    {
        [Fact]
        public void ReplaceWhiteSpaceMakesUrlFriendlyTitle()
        {
            // Symbols become words and apostrophes are dropped, so Don't stop becomes Dont_stop.
            Assert.Equal("C-Sharp-and-CPlusPlus", "C# & C++".ReplaceWhiteSpace('-'));
            Assert.Equal("Dont_stop", "Don't stop".ReplaceWhiteSpace('_'));
            Assert.Throws<NullReferenceException>(() => ((string)null).ReplaceWhiteSpace('-'));
        }

        [Fact]
        public void EncodeUrlEncodesReservedCharacters()
        {
            Assert.Equal("a+b%26c%3d%c3%a9", "a b&c=é".EncodeUrl());
        }
    }
}
