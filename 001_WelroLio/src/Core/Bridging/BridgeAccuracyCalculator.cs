using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// This is a class that calculates bridge accuracy, which is the percentage of colors in a palette
    /// that are bridgeable in the context of the editable palette's conditions and the palette's bridge target.
    /// </summary>
    [InjectedSingleton]
    public class BridgeAccuracyCalculator : IBridgeAccuracyCalculator
    {
        /// <summary>
        /// Calculates the bridge accuracy of a palette.
        /// This is the percentage of colors in a palette that are bridgeable in the context of the editable palette's conditions and the palette's bridge target.
        /// </summary>
        /// <param name="palette"></param>
        /// <returns>0 - 100, where 0 == 0% and 100 == 100%.</returns>
        public int CalculateAccuracy(Palette palette)
        {
            IList<Color> colorList = palette.Colors.Cast<Color>().ToList();

            int totalCount = colorList.Count;

            if (totalCount == 0)
                return 0;

            // A colour counts as in gamut unless its flag is explicitly true, so colours whose
            // gamut is unknown (null) count toward accuracy.
            int gamutCount = colorList.Sum(color => color.IsOutOfGamutForBridgedColor.IsTrue() ? 0 : 1);

            // The result is truncated, not rounded: 2 of 3 gives 66, and only a fully in-gamut
            // palette gives 100.
            int percentGamut = (int)((double)gamutCount / totalCount * 100);

            return percentGamut;
        }
    }
}
