/*
 * Supplies the maximum number of colors allowed in a user palette.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.Config
{
    public interface IMaxPaletteColorsLimitConfig
    {
        int MaxUserPaletteColorLimit { get; }
    }
}
