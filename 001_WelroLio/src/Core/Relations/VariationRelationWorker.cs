/*
 * Builds variation palettes for a source color in two groups: first one per fixed mix color from
 * the color mixer, then one per nearby centroid. ConfigureWorker picks the nearby centroids by D50
 * Lab delta E and stores them in _neighborCentroids. GetTotalWorkUnits and DoWorkUnit both read
 * that field, so ConfigureWorker has to run before either of them. Each non-null palette gets a
 * clone of the source at position 0 before the auto-bridge processor runs.
 */
using System.Collections.Generic;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.StateTrackers;
using WelroLio.Properties;

namespace WelroLio.Core.Relations
{
    [InjectedSingleton]
    public class VariationRelationWorker : BaseRelationWorker, IVariationRelationWorker 
    {
        private const int NeighborColorPalettesToCreate = 6;
        /// <summary>
        /// Used both as the mix step count for every palette and as the number of neighbor
        /// centroids kept.
        /// </summary>
        private const int NeighborColorMixSteps = 5;

        private readonly IDeltaEUtility _deltaEUtility;
        private readonly IDefaultDeltaEToleranceProvider _defaultDeltaEToleranceProvider;
        private readonly ICentroidProvider _centroidProvider;
        private readonly IColorMixer _colorMixer;
        private readonly IPaletteFactory _paletteFactory;
        private readonly IAutoBridgeToProcessor _autoBridgeToProcessor;

        /// <summary>
        /// Unset until ConfigureWorker runs; reading Count before then throws a
        /// NullReferenceException.
        /// </summary>
        private List<Centroid> _neighborCentroids;

        public VariationRelationWorker(IDeltaEUtility deltaEUtility, IDefaultDeltaEToleranceProvider defaultDeltaEToleranceProvider, ICentroidProvider centroidProvider, IColorMixer colorMixer, IPaletteFactory paletteFactory, IAutoBridgeToProcessor autoBridgeToProcessor)
        {
            _deltaEUtility = deltaEUtility;
            _defaultDeltaEToleranceProvider = defaultDeltaEToleranceProvider;
            _centroidProvider = centroidProvider;
            _colorMixer = colorMixer;
            _paletteFactory = paletteFactory;
            _autoBridgeToProcessor = autoBridgeToProcessor;

        }

        protected override void ConfigureWorker()
        {
            // create our list of centroids for use below
            _neighborCentroids = GetNeighborCentroids(SourceColor);
        }

        private List<Centroid> GetNeighborCentroids(IColorAutoValueBase sourceColor)
        {
            // A source without color values gets an empty list, so only the fixed mix palettes are
            // produced.
            if (!sourceColor.HasColorValues)
            {
                return new List<Centroid>();
            }

            var centroids = _centroidProvider.Centroids;

            var list = new ColorDeltaEList<Centroid>();
            foreach (var centroid in centroids)
            {
                // Skipping the source's own centroid keeps a variation towards the source's own
                // centroid out of the list.
                if (centroid.CentroidNumber != sourceColor.CentroidNumber)
                {
                    var sourceColorLab = sourceColor.AutoColorValues.D50Lab;
                    var centroidLab = centroid.ColorValues.D50Lab;

                    double deltaE = _deltaEUtility.GetLabDeltaE(sourceColorLab.L, sourceColorLab.A, sourceColorLab.B, centroidLab.L, centroidLab.A, centroidLab.B, _defaultDeltaEToleranceProvider.DefaultTolerance);

                    list.Add(centroid, deltaE);
                }
            }

            // Takes NeighborColorMixSteps entries, starting at index 0, from the list after it is
            // sorted by the stored delta E.
            return list.SortAndGetRange(0, NeighborColorMixSteps);
        }

        /// <summary>
        /// Example: with 3 fixed mix colors and 5 neighbor centroids this returns 8. DoWorkUnit
        /// maps indexes 0 to 2 to fixed mixes and indexes 3 to 7 to neighbor indexes 0 to 4.
        /// </summary>
        protected override int GetTotalWorkUnits()
        {
            int fixedMixColors = _colorMixer.FixedMixColors.Count;
            int neighborPalettes = _neighborCentroids.Count;
            return fixedMixColors + neighborPalettes;
        }

        protected override Palette DoWorkUnit(int currentWorkIndex)
        {
            int fixedMixColors = _colorMixer.FixedMixColors.Count;

            Palette palette;
            // create the centroid outputs
            if (currentWorkIndex < fixedMixColors)
            {
                palette = _colorMixer.CreateFixedMixPalette(SourceColor, _colorMixer.FixedMixColors[currentWorkIndex], ParentPalette, NeighborColorMixSteps);
            }
            else
            {
                // create the neighbor outputs
                var neighborIndex = currentWorkIndex - fixedMixColors;
                palette = CreateNeighborPalette(SourceColor, _neighborCentroids[neighborIndex], ParentPalette);
            }

            // add the source color to be the first color in the palette
            if (palette != null)
            {
                // A null palette from either branch is returned as is, without the source clone or
                // bridge settings.
                palette.Colors.Insert(0, CloneSourceColor());

                _autoBridgeToProcessor.ApplyAutoBridgeToSettings(palette);
            }

            return palette;
        }

        /// <summary>
        /// The mixer output goes straight to the factory, and the palette name puts the centroid's
        /// localized name into the Towards resource format.
        /// </summary>
        private Palette CreateNeighborPalette(Color sourceColor, IColorAutoValueBase centroidColor, Palette parentPalette)
        {
            var rgbColorList = _colorMixer.GetMixedColors(sourceColor, centroidColor, NeighborColorMixSteps);

            var name = string.Format(Resources.VariationUtility_Towards__0_, centroidColor.Centroid.LocalizedName);

            var palette = _paletteFactory.CreateRelationPalette(name, sourceColor, parentPalette, rgbColorList);

            return palette;
        }
    }
}
