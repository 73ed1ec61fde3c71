/*
 * Checks the helper Replace with a StringComparison. Matches follow the comparison, a null
 * replacement deletes them, and inserted text is not searched again.
 */
using System;
using SPDS.NET.Helpers;
using Xunit;

namespace SPDS.NET.Tests
{
    public class StringExtensionsTests
    {
        [Fact]
        public void ReplaceIgnoresCaseAndDoesNotReplaceInsertedText()
        {
            Assert.Equal("a--b--", "aXbx".Replace("x", "--", StringComparison.OrdinalIgnoreCase));
            Assert.Equal("ab", "aXbx".Replace("x", null, StringComparison.OrdinalIgnoreCase));
            Assert.Equal("a-x-b", "axb".Replace("x", "-x-", StringComparison.Ordinal));
        }
    }
}
