using System;
using System.Globalization;
using SPDS.NET;
using Xunit;

namespace SPDS.NET.Tests
{
    public class ConverterTests
    {
        // Angles are stored in radians and edited in degrees.
        [Fact]
        public void AngleConverterRoundTrip()
        {
            var c = new AngleTypeConverter();
            Assert.Equal("45", c.ConvertToString(null, CultureInfo.InvariantCulture, Math.PI / 4));
            Assert.Equal(Math.PI / 2, (double)c.ConvertFromString(null, CultureInfo.InvariantCulture, "90"), 12);
        }

        // Booleans show as the localized Yes/No and read back from that text.
        [Fact]
        public void BooleanConverterRoundTrip()
        {
            var c = new BooleanTypeConverter();
            string yes = c.ConvertToString(true);
            Assert.Equal(MainClass.lang.Props.Yes, yes);
            Assert.Equal(true, c.ConvertFromString(yes));
            Assert.Equal(false, c.ConvertFromString(MainClass.lang.Props.No));
        }
    }
}
