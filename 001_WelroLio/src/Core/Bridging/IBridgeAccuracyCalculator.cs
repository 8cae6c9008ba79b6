/*
 * Declares computing a palette's bridge accuracy as an integer.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeAccuracyCalculator
    {
        int CalculateAccuracy(Palette palette);
    }
}
