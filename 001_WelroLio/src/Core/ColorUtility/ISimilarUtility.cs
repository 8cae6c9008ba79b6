using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Finds the closest matching color across palettes.
    /// </summary>
    public interface ISimilarUtility
    {
        /// <summary>
        /// Compute color to be used for similar-finding, including grabbing the color
        /// out of a bridging palette if required.
        /// </summary>
        IColor GetClosestColor(IColor sourceColor, IList<IPalette> palettes, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec);

        /// <summary>
        /// Same search, also returning the palette the match was found in and its delta E.
        /// </summary>
        void GetClosestColor(IColor sourceColor, IList<IPalette> palettes, IDeltaETolerance deltaETolerance, IColorSpec lightingSpec, 
            out IColor closestColor, out IPalette closestColorPalette, out double lowestDeltaE);

        Color GetClosestColor(Color sourceColor, IList<Color> colors);

        List<Color> GetClosestColorsToColor(Color sourceColor, Palette palette, double minDeltaE, double maxDeltaE, int maxColors);
    }
}
