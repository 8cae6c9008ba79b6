using WelroLio.Core.Printing;
using Xunit;

namespace WelroLio.Tests.Printing
{
    /// <summary>
    /// The print session over the native print library (stubs/XRPrintLib). Printing the swatch pages needs a
    /// Palette, which Mono cannot load (it holds WPF image fields), so the session is opened without one.
    /// </summary>
    public class PrintSessionTests
    {
        [Fact]
        public void APrintSessionOpensItsDialogsAndPrintsInRgb()
        {
            var session = new XRPrintSession(null, "cmyk.icm", "rgb.icm", null, null);

            Assert.True(session.ShowPrintDialog());
            Assert.True(session.ShowPageSetupDialog());
            Assert.False(session.IsCmyk());
        }

        [Fact]
        public void PagesAreCountedOnTheHeightBetweenHeaderAndFooter()
        {
            // The stand-in's page, 576 x 756 points: 8 columns make 72-point swatches, and below the
            // 36-point header and above the 20-point footer 9 rows (72 colours) fit on a page.
            Assert.Equal(2, XRPrintSession.GetNumberOfPagesForSize(new double[] { 576, 756 }, 8, 75));
        }
    }
}
