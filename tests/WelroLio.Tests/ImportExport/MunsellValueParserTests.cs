using System;
using WelroLio.Core.Serialization;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.ImportExport
{
    /// <summary>
    /// The Munsell notation the CSV and CxF2 imports read into a Munsell colour value.
    /// </summary>
    public class MunsellValueParserTests
    {
        private readonly MunsellValueParser _parser = new MunsellValueParser(new CultureConverter());

        [Fact]
        public void AMunsellNotationGivesItsHueHueNameValueAndChroma()
        {
            double hue, value, chroma;
            string hueName;

            _parser.Parse("2.5YR 6/8.5", out hue, out hueName, out value, out chroma);

            Assert.Equal(new[] { 2.5, 6, 8.5 }, new[] { hue, value, chroma });
            Assert.Equal("YR", hueName);
        }

        [Fact]
        public void ANotationWithoutAnyNumberIsRefused()
        {
            double hue, value, chroma;
            string hueName;

            Assert.Throws<FormatException>(() => _parser.Parse("N/A", out hue, out hueName, out value, out chroma));
        }
    }
}
