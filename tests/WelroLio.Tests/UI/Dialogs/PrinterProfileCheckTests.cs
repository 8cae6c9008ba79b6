/*
 * Checks how the profile utility sorts a chosen file into a CMYK profile, a non-CMYK profile or a
 * file that is not a profile at all. Each test runs with the test licence switched on.
 */
using System;
using System.IO;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using WelroLio.Tests.Interop;
using Xunit;

namespace WelroLio.Tests.UI.Dialogs
{
    /// <summary>
    /// The check the printer profile chooser makes on the file the user picks.
    /// </summary>
    [Collection(PrismCollection.Name)]
    public class PrinterProfileCheckTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so the licence is
        /// on only while a test runs.
        /// </summary>
        public PrinterProfileCheckTests()
        {
            PrismTestLicence.Set(true);
        }

        public void Dispose()
        {
            // Switching the licence back off keeps the licensed state from reaching later tests in
            // the same collection.
            PrismTestLicence.Set(false);
        }

        [Fact]
        public void AProfileIsTakenAndToldCmykOrNotAndAnyOtherFileIsRefused()
        {
            var fileUtility = new FileUtility();
            var profileUtility = new ProfileUtility(new ProfilePathUtility(fileUtility), new PrismWrapper(), LogWrapper.CreateLogWrapper(), fileUtility, null, null, null);
            // The sample profiles are read from the Resources\Profiles folder under the test run's
            // base directory.
            var profiles = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Profiles");
            // GetTempFileName creates an empty file, and the text written next gives it content
            // that is not a profile.
            var notAProfile = Path.GetTempFileName();
            File.WriteAllText(notAProfile, "not a profile");
            bool isValid, isCmyk;

            try
            {
                profileUtility.CheckProfilePath(Path.Combine(profiles, "Default_CMYK.icc"), out isValid, out isCmyk);
                Assert.True(isValid);
                Assert.True(isCmyk);

                profileUtility.CheckProfilePath(Path.Combine(profiles, "Default_RGB.icc"), out isValid, out isCmyk);
                Assert.True(isValid);
                Assert.False(isCmyk);

                // For a file that is not a profile, both flags are expected to be false.
                profileUtility.CheckProfilePath(notAProfile, out isValid, out isCmyk);
                Assert.False(isValid);
                Assert.False(isCmyk);
            }
            finally
            {
                // The temporary file is deleted even when an assertion fails.
                File.Delete(notAProfile);
            }
        }
    }
}
