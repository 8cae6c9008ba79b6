/*
 * Tests localizing a colour category, cutting the brand prefix from short names, and the names
 * used for bridge export.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ImportExport;
using Xunit;

namespace WelroLio.Tests.Colour
{
    public class ColourNamingTests
    {
        [Fact]
        public void LocalizingAColourTranslatesItsCategoryThroughTheResourceKey()
        {
            var color = new Color { Name = "Sky", Category = "Purplish Pink/Purplish Red" };

            new ColorNameLocalizer().LocalizeColorNameAndCategory(color);

            // The slash-separated resource key comes back as a comma-separated category, and the
            // name is left alone.
            Assert.Equal("Purplish Pink, Purplish Red", color.Category);
            Assert.Equal("Sky", color.Name);
        }

        [Fact]
        public void AnUnknownCategoryIsLeftAsItIs()
        {
            Assert.Equal("No Such Category", new ColorNameLocalizer().LocalizeColorCategory("No Such Category"));
        }

        [Fact]
        public void TheBrandPrefixIsCutFromTheShortName()
        {
            var cleaner = new ShortNameCleaner();
            var color = new Color { Name = "ZENVIRA 12-3456 Blue" };
            var plain = new Color { Name = "Blue" };

            // CleanShortName returns true when it cuts a prefix. For a name without one it returns
            // false and leaves ShortName null.
            Assert.True(cleaner.CleanShortName(color));
            Assert.Equal("12-3456 Blue", color.ShortName);
            Assert.False(cleaner.CleanShortName(plain));
            Assert.Null(plain.ShortName);
        }

        [Fact]
        public void ABridgedMasterStandardIsExportedUnderItsShortBridgeName()
        {
            var getter = new ExportColorNameGetter();

            // With the third argument true, the master standard gets its short bridge name; false
            // keeps the name whole. A true fourth argument gives the name without its brand
            // prefix.
            Assert.Equal("P123456 DB", getter.GetColorNameForExport("ZENVIRA 12-34 56", ColorExportTypes.Bridge, true));
            Assert.Equal("ZENVIRA 12-34 56", getter.GetColorNameForExport("ZENVIRA 12-34 56", ColorExportTypes.Bridge, false));
            Assert.Equal("12-34 56", getter.GetColorNameForExport("ZENVIRA 12-34 56", ColorExportTypes.Bridge, true, true));
        }
    }
}
