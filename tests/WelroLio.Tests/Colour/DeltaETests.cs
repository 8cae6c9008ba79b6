/*
 * Checks the delta E utility's Lab difference through the Prism wrapper. It covers the CIE2000
 * result for a fixed pair, the LabCH result for a simple pair, and the refusal of a tolerance that
 * names no formula. The constructor sets the native licensed flag before building the utility.
 */
using System;
using System.Runtime.InteropServices;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Interop;
using Xunit;

namespace WelroLio.Tests.Colour
{
    public class DeltaETests
    {
        /// <summary>
        /// Native entry point exported by Prism.dll, called with the cdecl convention.
        /// </summary>
        [DllImport("Prism.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PrismStandInSetLicensedForTests(int licensed);

        private readonly DeltaEUtility _deltaEUtility;

        public DeltaETests()
        {
            // xUnit builds a new instance for each test, so the flag is set again before every
            // test's utility is made.
            PrismStandInSetLicensedForTests(1);
            _deltaEUtility = new DeltaEUtility(new PrismWrapper(), null);
        }

        [Fact]
        public void DeltaE2000BetweenTwoLabColoursMatchesTheCieReferencePair()
        {
            var deltaE = _deltaEUtility.GetLabDeltaE(50, 2.6772, -79.7751, 50, 0, -82.7485, new DeltaETolerance(DeltaECalculations.CIE2000));

            // Compared to four decimal places.
            Assert.Equal(2.0425, deltaE, 4);
        }

        [Fact]
        public void TheFormulaOfTheToleranceDecidesTheDifference()
        {
            var cie2000 = _deltaEUtility.GetLabDeltaE(50, 0, 0, 53, 4, 0, new DeltaETolerance(DeltaECalculations.CIE2000));
            var labCh = _deltaEUtility.GetLabDeltaE(50, 0, 0, 53, 4, 0, new DeltaETolerance(DeltaECalculations.LabCH));

            // With LabCH, ΔL is 3 and ΔC is 4 (chroma goes from 0 to 4), while ΔH is 0. The root
            // of 9 + 16 + 0 gives exactly 5.
            Assert.Equal(5.0, labCh, 6);
            // The same pair gives a different value under CIE2000 at three decimals, so the
            // tolerance's formula is what picks the calculation.
            Assert.NotEqual(labCh, cie2000, 3);
        }

        [Fact]
        public void AToleranceWithoutAFormulaIsRefused()
        {
            // A default tolerance carries no formula, and the utility throws ApplicationException
            // for it.
            Assert.Throws<ApplicationException>(() => _deltaEUtility.GetLabDeltaE(50, 0, 0, 53, 4, 0, new DeltaETolerance()));
        }
    }
}
