/*
 * Checks that a palette's colour list holding one colour with a D50 Lab value and one colour with
 * no values at all can be put in similarity order within five seconds, with the measured colour
 * staying first. The constructor swaps the holder's container for one that gives the key provider,
 * a value dictionary and a similarity helper built on the Prism delta E utility. Dispose puts the
 * earlier container back. Tests in the "SimulatedDevice" collection run one at a time, so the swap
 * cannot race with the other tests that swap it.
 */
using System;
using System.Threading.Tasks;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.StateTrackers;
using WelroLio.Tests.Bridging;
using Xunit;

namespace WelroLio.Tests.Colour
{
    // Shares the collection of the other tests that set the program's container, so they do not run at the same time.
    [Collection("SimulatedDevice")]
    public class ColourSortTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this holds the container from
        /// before this test's swap.
        /// </summary>
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;

        public ColourSortTests()
        {
            // The palette's colour list takes its similarity helper from the container, as in the program.
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterType<IColorValueKeyProvider, ColorValueKeyProvider>(true);
            // False gives a new dictionary on each resolve, so each colour gets its own value
            // dictionary.
            container.RegisterType<IColorValueDictionary, ColorValueDictionary>(false);
            var tolerances = new DeltaEToleranceTracker(new BridgeSettingsTests.Notifier(), new BridgeSettingsTests.Defaults(), null);
            container.RegisterSingletonInstance<ISimilarUtility>(new SimilarUtility(new DeltaEUtility(new PrismWrapper(), null), tolerances));
            InjectionContainerHolder.Container = container;
        }

        public void Dispose()
        {
            InjectionContainerHolder.Container = _previousContainer;
        }

        [Fact]
        public void APaletteWithAColourWithoutValuesCanBeSortedBySimilarity()
        {
            var keyProvider = new ColorValueKeyProvider();
            var lab = new ColorValueLab(ColorValueGenerated.No, new ColorSpec(IlluminantTypes.D50, ObserverTypes.Two), 50, 10, -5);
            lab.DefaultKey = keyProvider.GenerateKey(lab);
            var measured = new Color { Name = "Measured" };
            measured.ColorValues.Add(lab);
            var named = new Color { Name = "Named only" };
            var colors = new PaletteColorList { measured, named };

            // Assigning SortOrder is what starts the sort. It runs on a worker task, so a sort
            // that never ends shows up as a failed wait instead of a test that hangs.
            var sort = Task.Run(() => colors.SortOrder = ColorSortOrder.SimilaritySortOrder);

            // Wait returns false if the task has not finished after 5000 ms.
            Assert.True(sort.Wait(5000));
            Assert.Equal(new IColor[] { measured, named }, colors);
        }
    }
}
