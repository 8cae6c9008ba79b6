/*
 * Declares running the ΔE display check on one palette.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IDeltaEDisplayPaletteChecker
    {
        void CheckPalette(Palette palette);
    }
}
