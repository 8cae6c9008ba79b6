/*
 * Checks display 0 of the colour engine from three sides: whether a Lab value lies inside its
 * gamut, how an out-of-gamut Lab is clipped to display RGB, and how many variations the engine
 * makes towards an unreachable colour. The constructor switches the test licence on, builds a
 * ProfileUtility, retains display 0, and fills a fresh container with the profile utility, Lab
 * transformer, display transformer and ΔE utility. It then installs the container into the static
 * InjectionContainerHolder. Dispose undoes these steps in reverse and restores the container that
 * was there before.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using Xunit;

namespace WelroLio.Tests.Interop
{
    /// <summary>
    /// Display 0 of the engine (sRGB), retained the way the program does, with the container that
    /// ProfileUtility's gamut check reaches through InjectionContainerHolder.
    /// </summary>
    [Collection(PrismCollection.Name)]
    public class PrismDisplayTests : IDisposable
    {
        /// <summary>
        /// Captured when the test object is created, so Dispose can put back whatever the shared
        /// static holder held before this class replaced it.
        /// </summary>
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;
        private readonly PrismWrapper _prismWrapper = new PrismWrapper();
        private readonly ProfileUtility _profileUtility;
        private readonly DisplayProfileReferenceModel _displays;
        private readonly DisplayColorValueTransformer _displayTransformer;

        public PrismDisplayTests()
        {
            // Set before the ProfileUtility and display are created, and cleared only in Dispose.
            PrismTestLicence.Set(true);
            var logger = LogWrapper.CreateLogWrapper();
            var fileUtility = new FileUtility();
            _profileUtility = new ProfileUtility(new ProfilePathUtility(fileUtility), _prismWrapper, logger, fileUtility, null, null, null);
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            // Registered as the one instance, so a gamut check reached through the container uses
            // this same ProfileUtility and the display it retained.
            container.RegisterSingletonInstance<IProfileUtility>(_profileUtility);
            container.RegisterType<IProfileLabTransformer, ProfileLabTransformer>(false);
            _displays = new DisplayProfileReferenceModel(_profileUtility, container, logger);
            // The transformer below is built on this retained display. Dispose releases the same
            // index 0, which keeps retain and release paired.
            _displays.RetainDisplayProfile(0);
            _displayTransformer = new DisplayColorValueTransformer(_displays);
            container.RegisterSingletonInstance<IDisplayColorValueTransformer>(_displayTransformer);
            container.RegisterSingletonInstance<IDeltaEUtility>(new DeltaEUtility(_prismWrapper, null));
            // Installed last, after every registration, so nothing read through the holder sees a
            // container with only some of its services.
            InjectionContainerHolder.Container = container;
        }

        public void Dispose()
        {
            // The display is released before the previous container is restored, and the licence
            // is switched off last.
            _displays.ReleaseDisplayProfile(0);
            InjectionContainerHolder.Container = _previousContainer;
            PrismTestLicence.Set(false);
        }

        [Fact]
        public void ALabIsInOrOutOfTheDisplayGamutByItsRoundTrip()
        {
            // A Lab value counts as out of gamut here when it misses by more than 1.0 under the
            // CIE2000 formula.
            var tolerance = new DeltaETolerance(DeltaECalculations.CIE2000, 1.0);

            // A moderate colour at L 50 stays inside. Pushing a and b to +100 and -100 at the same
            // lightness leaves it.
            Assert.False(_profileUtility.IsLabValueOutOfDisplayGamut(0, tolerance, 50, 20, -30));
            Assert.True(_profileUtility.IsLabValueOutOfDisplayGamut(0, tolerance, 50, 100, -100));
        }

        [Fact]
        public void ALabOutsideSrgbGoesToTheDisplaysRgbClipped()
        {
            // Each channel clipped to 0-255: sRGB's linear values for these are (0.58, -0.04, 1.41) and (0.01, 1.06, 0.01).
            Assert.Equal(new byte[] { 201, 0, 255 }, _displayTransformer.TransformLabToDisplayRgb(0, 50, 100, -100));
            // Only green overflows here (1.06), so it alone is pinned to 255. The small positive
            // red and blue values stay above 0.
            Assert.Equal(new byte[] { 17, 255, 29 }, _displayTransformer.TransformLabToDisplayRgb(0, 90, -80, 80));
        }

        [Fact]
        public void VariationsTowardsAColourOutsideTheDisplayStopAtItsGamut()
        {
            // From a gray towards a green reflecting only at 520 and 530 nm, as ColorMixer asks for them.
            var gray = new double[36];
            // 36 spectral samples, all zero except indices 14 and 15. The gray reflects 0.5 at
            // every sample.
            var green = new double[36];
            for (var i = 0; i < gray.Length; i++) gray[i] = 0.5;
            green[14] = green[15] = 0.9;
            // Both counts go in as 30 and are passed by ref, because the assertion reads the
            // values the engine writes back.
            int withoutDisplay = 30, onDisplay = 30;

            // An empty display profile path gives the run without a display. Each engine is
            // released at once, since only the returned count matters.
            _prismWrapper.ReleaseVarianceEngine(_prismWrapper.CreateVarianceEngine(gray, green, _profileUtility.GetLabProfilePath(), "", ref withoutDisplay));
            _prismWrapper.ReleaseVarianceEngine(_prismWrapper.CreateVarianceEngine(gray, green, _profileUtility.GetLabProfilePath(), _prismWrapper.GetDefaultDisplayProfilePath(), ref onDisplay));

            // Limiting to the display must still give at least one variation, but strictly fewer
            // than the unlimited run.
            Assert.InRange(onDisplay, 1, withoutDisplay - 1);
        }
    }
}
