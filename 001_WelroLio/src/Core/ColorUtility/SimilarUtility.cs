/*
 * Finds the colours nearest to a source colour by delta E, as computed by IDeltaEUtility under a
 * tolerance and a lighting spec. The public overloads either use the defaults from
 * IDefaultDeltaEToleranceProvider and the D50 spec or take both from the caller. They search one
 * list, one palette or a list of palettes. All searches skip colours without colour values and
 * keep the first colour met on a tie, because a later candidate replaces the best only when its
 * distance is strictly lower.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;
using WelroLio.Core.StateTrackers;


namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class SimilarUtility : ISimilarUtility
    {
        private readonly IDeltaEUtility _deltaEUtility;
        private readonly IDefaultDeltaEToleranceProvider _defaultDeltaEToleranceProvider;

        public SimilarUtility(IDeltaEUtility deltaEUtility, IDefaultDeltaEToleranceProvider defaultDeltaEToleranceProvider)
        {
            _deltaEUtility = deltaEUtility;
            _defaultDeltaEToleranceProvider = defaultDeltaEToleranceProvider;
        }

        /// <summary>
        /// The colour of the list closest to the source colour, by the default tolerance under D50.
        /// </summary>
        public Color GetClosestColor(Color sourceColor, IList<Color> colors)
        {
            double lowestDeltaE;
            // The result is cast back to Color; it is null when the list is empty or no colour has
            // values.
            return (Color)GetClosestColor(sourceColor, colors, _defaultDeltaEToleranceProvider.DefaultTolerance, ColorSpecListModel.DefaultD50ColorSpec, out lowestDeltaE);
        }

        /// <summary>
        /// The colours of the palette whose delta E to the source colour (default tolerance, D50) lies
        /// between the limits, closest first, at most maxColors of them.
        /// </summary>
        public List<Color> GetClosestColorsToColor(Color sourceColor, Palette palette, double minDeltaE, double maxDeltaE, int maxColors)
        {
            var deltaETolerance = _defaultDeltaEToleranceProvider.DefaultTolerance;
            // Only entries of type Color that have values are measured, and both bounds are
            // inclusive. OrderBy is stable, so equal distances keep palette order. E.g. distances
            // 3, 1, 5 with bounds 0..4 and maxColors 1 give the colour at 1; maxColors of zero
            // gives an empty list.
            return palette.Colors.OfType<Color>().Where(color => color.HasColorValues)
                .Select(color => new { Color = color, DeltaE = _deltaEUtility.GetColorDeltaE(sourceColor, color, deltaETolerance, ColorSpecListModel.DefaultD50ColorSpec) })
                .Where(match => match.DeltaE >= minDeltaE && match.DeltaE <= maxDeltaE)
                .OrderBy(match => match.DeltaE).Take(maxColors).Select(match => match.Color).ToList();
        }

        public IColor GetClosestColor(IColor sourceColor, IList<IPalette> palettes, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec)
        {
            IColor closestColor;
            IPalette closestColorPalette;
            double lowestDeltaE;

            GetClosestColor(sourceColor, palettes, deltaETolerance, lightingSpec, out closestColor, out closestColorPalette, out lowestDeltaE);

            return closestColor;
        }

        public void GetClosestColor(IColor sourceColor, IList<IPalette> palettes, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec, out IColor closestColor, out IPalette closestColorPalette, out double lowestDeltaE)
        {
            closestColor = null;
            closestColorPalette = null;
            // These starting values are also the "nothing found" result: null colour, null palette
            // and double.MaxValue.
            lowestDeltaE = double.MaxValue;

            // A source without colour values returns at once with those defaults, without
            // measuring any palette.
            if (!sourceColor.HasColorValues)
            {
                return;
            }

            foreach (var palette in palettes)
            {
                double deltaE;
                var color = GetClosestColor(sourceColor, palette.Colors, deltaETolerance, lightingSpec, out deltaE);
                // A palette with no measurable colour returns null and is skipped; an equal
                // distance in a later palette does not replace the earlier palette's colour.
                if (color != null && deltaE < lowestDeltaE)
                {
                    closestColor = color;
                    closestColorPalette = palette;
                    lowestDeltaE = deltaE;
                }
            }
        }

        private IColor GetClosestColor(IColor sourceColor, IEnumerable<IColor> colors, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec, out double lowestDeltaE)
        {
            lowestDeltaE = double.MaxValue;
            IColor closestColor = null;
            foreach (var color in colors)
            {
                if (color.HasColorValues)
                {
                    var deltaE = _deltaEUtility.GetColorDeltaE(sourceColor, color, deltaETolerance, lightingSpec);
                    if (deltaE < lowestDeltaE)
                    {
                        closestColor = color;
                        lowestDeltaE = deltaE;
                    }
                }
            }
            return closestColor;
        }
    }
}
