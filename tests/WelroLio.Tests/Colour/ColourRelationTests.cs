/*
 * Tests colour values, automatic values, centroids, mixing and change notices against the Prism
 * engine inside a test container. The constructor sets the engine licence, registers a logger and
 * runs the program's view convention over the value dictionary, key provider and auto provider
 * types. It then adds a fixed display index, a value factory, D50 lighting and a centroid provider
 * as singletons. Dispose restores the container that was current when the instance was created and
 * turns the licence off. Sharing PrismCollection keeps these tests from running at the same time
 * as the other tests in that collection.
 */
using System;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Relations;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.Utility;
using WelroLio.Tests.Interop;
using Xunit;

namespace WelroLio.Tests.Colour
{
    /// <summary>
    /// Colours, their automatic values and the centroid table, with the container the colours reach through
    /// InjectionContainerHolder (run alone: the engine's licence and the container are process-wide).
    /// </summary>
    [Collection(PrismCollection.Name)]
    public class ColourRelationTests : IDisposable
    {
        private readonly IInjectionContainer _previousContainer = InjectionContainerHolder.Container;
        private readonly PrismWrapper _prismWrapper = new PrismWrapper();
        private readonly IColorValueKeyProvider _keyProvider;
        private readonly ColorValueFactory _colorValueFactory;
        private readonly CentroidProvider _centroidProvider;

        public ColourRelationTests()
        {
            PrismTestLicence.Set(true);
            var logger = LogWrapper.CreateLogWrapper();
            var container = new InjectionContainer(new StructureMapContainerImplementation());
            container.RegisterSingletonInstance(logger);
            container.RegisterType<ILogger, ILogWrapper>(false);
            var convention = new InjectionViewConvention();
            var typesToInstantiate = new System.Collections.Generic.List<Type>();
            // ProcessType registers each type in the container by the same convention the program
            // applies.
            foreach (var type in new[] { typeof(ColorValueDictionary), typeof(ColorValueKeyProvider), typeof(ColorValueAutoProvider) })
            {
                convention.ProcessType(type, container, typesToInstantiate);
            }

            // The program's DisplayInfoModel does not load under Mono (WPF signatures): the colours are shown on display 0.
            container.RegisterSingletonInstance<ICurrentDisplayIndexProvider>(new FirstDisplay());
            _keyProvider = container.GetInstance<IColorValueKeyProvider>();
            // Only the collaborators of the Lab paths these tests take (RGB, CMYK and display transforms stay unused).
            _colorValueFactory = new ColorValueFactory(_prismWrapper, null, new PrismColorConverter(_prismWrapper, logger), logger, _keyProvider, null);
            // Registered as a singleton, so the container hands out this same factory.
            container.RegisterSingletonInstance<IColorValueFactory>(_colorValueFactory);
            RegisterD50Lighting(container);
            _centroidProvider = new CentroidProvider(_prismWrapper, _colorValueFactory, new ColorNameLocalizer());
            container.RegisterSingletonInstance<ICentroidProvider>(_centroidProvider);
        }

        /// <summary>
        /// Apart, so the default illuminants (static, each with a value dictionary from the container) are made
        /// only once this test's container is in place.
        /// </summary>
        private static void RegisterD50Lighting(IInjectionContainer container)
        {
            // Pins the selected illuminant to the default D50 illuminant.
            container.RegisterSingletonInstance<ISelectedIlluminantProvider>(new FixedIlluminantColorProvider(IlluminantStateTracker.DefaultD50Illuminant));
        }

        public void Dispose()
        {
            InjectionContainerHolder.Container = _previousContainer;
            PrismTestLicence.Set(false);
        }

        /// <summary>
        /// Reports display 0 and never raises CurrentDisplayIndexChanged, since its accessors drop
        /// handlers.
        /// </summary>
        private class FirstDisplay : ICurrentDisplayIndexProvider
        {
            public event Action CurrentDisplayIndexChanged { add { } remove { } }
            public int CurrentDisplayIndex => 0;
        }

        [Fact]
        public void AValueUnderTheDefaultIlluminantIsKeptAsTheD50LabAndGivesThatIlluminantBack()
        {
            // A Lab made under the default D50 illuminant is stored under D50LabKey and reports
            // that same illuminant instance. A D65, 10° Lab built directly reports the default D65
            // instance.
            var lab = (ColorValueLab)_colorValueFactory.CreateLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, 50, 20, 10);
            var d65Lab = new ColorValueLab(ColorValueGenerated.No, new ColorSpec(IlluminantTypes.D65, ObserverTypes.Ten), 50, 20, 10);

            Assert.Equal(_keyProvider.D50LabKey, lab.DefaultKey);
            Assert.Same(IlluminantStateTracker.DefaultD50Illuminant, lab.IlluminantColor);
            Assert.Same(IlluminantStateTracker.DefaultD65Illuminant, d65Lab.IlluminantColor);
        }

        [Fact]
        public void TheClosestCentroidIsTheOneTheEngineNamesForTheLab()
        {
            var lab = (ColorValueLab)_colorValueFactory.CreateD50Lab(ColorValueGenerated.No, 45, 60, 40);
            // The engine is asked directly about the same Lab. The provider must return the
            // centroid with the same number, name and category.
            _prismWrapper.GetCentroidInformationFromLab(45, 60, 40, out var number, out var name, out var category);

            var centroid = _centroidProvider.GetClosestCentroid(lab);

            Assert.Equal(number, centroid.CentroidNumber);
            Assert.Equal(name, centroid.Name);
            Assert.Equal(category, centroid.Category);
        }

        [Fact]
        public void OnlyAD50LabHasACentroid()
        {
            // A D65 Lab is rejected with ArgumentException, even with the same numbers.
            var d65Lab = (ColorValueLab)_colorValueFactory.CreateLab(ColorValueGenerated.No, new ColorSpec(IlluminantTypes.D65, ObserverTypes.Two), 45, 60, 40);

            Assert.Throws<ArgumentException>(() => _centroidProvider.GetClosestCentroid(d65Lab));
        }

        [Fact]
        public void AnUnnamedColourIsNamedAndCategorisedAfterItsCentroid()
        {
            var color = new ColorFactory(_colorValueFactory).CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, 30, 10, -45);
            var centroid = _centroidProvider.GetClosestCentroid((ColorValueLab)color.ColorValues.D50Lab);

            // The colour takes the centroid number and the localized name and category.
            color.SetTextFieldsFromCentroid();

            Assert.Equal(centroid.CentroidNumber, color.CentroidNumber);
            Assert.Equal(centroid.LocalizedName, color.Name);
            Assert.Equal(centroid.LocalizedCategory, color.Category);
        }

        [Fact]
        public void NeighbourCentroidsComeClosestFirstAndEqualDistancesByNumber()
        {
            var centroids = _centroidProvider.Centroids.Take(4).ToList();
            var list = new ColorDeltaEList<Centroid>();
            list.Add(centroids[3], 2.0);
            list.Add(centroids[0], 7.5);
            list.Add(centroids[2], 1.0);
            list.Add(centroids[1], 2.0);

            // Distances 1.0, 2.0, 2.0 and 7.5 sort to centroids[2] first, then the two ties with
            // centroids[1] before centroids[3], though they were added the other way. Asking for
            // two keeps both ties and so gives three.
            var nearest = list.SortAndGetRange(0, 2);

            Assert.Equal(new[] { centroids[2], centroids[1], centroids[3] }, nearest);
            // A range of ten over four entries gives all four.
            Assert.Equal(4, list.SortAndGetRange(0, 10).Count);
        }

        [Fact]
        public void MixingTwoColoursStepsFromTheFirstTowardsTheSecond()
        {
            var fileUtility = new FileUtility();
            var profileUtility = new ProfileUtility(new ProfilePathUtility(fileUtility), _prismWrapper, LogWrapper.CreateLogWrapper(), fileUtility, null, null, null);
            var colorFactory = new ColorFactory(_colorValueFactory);
            var mixer = new ColorMixer(_prismWrapper, profileUtility, null, colorFactory);
            var blue = colorFactory.CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, 35, 10, -50);
            var yellow = colorFactory.CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, 85, 0, 70);

            // Asks for five mixes from blue towards yellow; the test accepts between two and five.
            var mixes = mixer.GetMixedColors(blue, yellow, 5);

            Assert.InRange(mixes.Count, 2, 5);
            var yellowLab = yellow.AutoColorValues.D50Lab;
            // Euclidean distance in D50 Lab from each mix to the yellow. It must not grow along
            // the list and must shrink by more than 10 overall, and each mix must also carry
            // spectral values.
            var distances = mixes.Select(mix => mix.AutoColorValues.D50Lab)
                .Select(lab => Math.Sqrt(Math.Pow(lab.L - yellowLab.L, 2) + Math.Pow(lab.A - yellowLab.A, 2) + Math.Pow(lab.B - yellowLab.B, 2))).ToList();
            Assert.Equal(distances.OrderByDescending(distance => distance), distances);
            Assert.True(distances.First() > distances.Last() + 10);
            Assert.All(mixes, mix => Assert.True(mix.ColorValues.HasSpectral));
        }

        [Fact]
        public void AColourIsRedrawnWhenItsFirstValueArrivesOnly()
        {
            var color = new Color { Name = "Teal" };
            var changes = new System.Collections.Generic.List<string>();
            color.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
            Assert.False(color.AutoColorValues.HasValues);

            color.ColorValues.Add(_colorValueFactory.CreateD50Lab(ColorValueGenerated.No, 50, -30, -10));
            // Lch 50, 31.6, 198.4 is close to the Lab above: for a -30, b -10 the chroma is √1000
            // ≈ 31.6 and the hue is 180° + atan(10/30) ≈ 198.4°. Only the first value raises a
            // change, so the list holds one "AutoColorValues" entry.
            color.ColorValues.Add(_colorValueFactory.CreateLch(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, 50, 31.6, 198.4));

            Assert.Equal(new[] { "AutoColorValues" }, changes);
            Assert.Equal(50, color.AutoColorValues.DisplayLab.L, 6);
        }

        [Fact]
        public void ACopiedColourShowsItsOwnValues()
        {
            var color = new ColorFactory(_colorValueFactory).CreateFromLab(ColorValueGenerated.No, IlluminantStateTracker.DefaultD50Illuminant, 40, 20, 20);
            Assert.Equal(40, color.AutoColorValues.DisplayLab.L, 6);

            var copy = color.Clone(false);
            // The copy's D50 Lab is replaced with L 70. The copy shows 70 while the original still
            // shows 40, so the clone does not share the original's values.
            copy.ColorValues.Replace(_keyProvider.D50LabKey, _colorValueFactory.CreateD50Lab(ColorValueGenerated.No, 70, 20, 20));

            Assert.Equal(70, copy.AutoColorValues.DisplayLab.L, 6);
            Assert.Equal(40, color.AutoColorValues.DisplayLab.L, 6);
        }
    }
}
