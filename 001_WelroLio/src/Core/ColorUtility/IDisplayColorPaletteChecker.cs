/*
 * Checks a whole palette against a set of display gamut conditions; it is the palette-level
 * counterpart of IDisplayColorChecker.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorUtility
{
    public interface IDisplayColorPaletteChecker
    {
        void CheckForCurrentDisplayValues(IPalette palette, DisplayGamutConditionsSet displayGamutConditions);
    }
}
