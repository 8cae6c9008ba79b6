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
    }
}
