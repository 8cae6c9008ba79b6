/*
 * Tests how ColorInfo maps its constructor arguments onto view axes, page, index and RGB channels,
 * and how it packs RGB.
 */
using ColorPickerLib;
using Xunit;

namespace WelroLio.Tests.ColorPicker
{
    public class ColorInfoTests
    {
        [Fact]
        public void MunsellEntryPlacesLabOnTheViewAxesAndTakesThePageFromTheCode()
        {
            // Lab is given as L, a, b and read back as Z, X, Y. The page is the code before the
            // space.
            var info = new ColorInfo(3, "10BK 3/2", 3, 2, 30.5, -4.25, 12.75, 70, 80, 90);

            Assert.Equal(-4.25, info.X);  // a*
            Assert.Equal(12.75, info.Y);  // b*
            Assert.Equal(30.5, info.Z);   // L*
            Assert.Equal("10BK", info.Page);
            Assert.Equal("10BK 3/2", info.Name);
            Assert.Equal(3, info.Index);
            Assert.Equal(new byte[] { 70, 80, 90 }, new[] { info.R, info.G, info.B });
        }

        [Fact]
        public void EachChannelIsKeptWhenAnotherIsSet()
        {
            var info = new ColorInfo("Row 1", "Orange", 36.07, 57.1, 62.66, 214, 126, 44);

            info.G = 1;

            Assert.Equal(new byte[] { 214, 1, 44 }, new[] { info.R, info.G, info.B });
            // 214, 1 and 44 are D6, 01 and 2C in hex, so R lands in the top byte: 0xD6012C.
            Assert.Equal(0xD6012C, ColorInfo.PackedRGB(info.R, info.G, info.B));
        }
    }
}
