/*
 * Cleans the short name of a Palette or of a single Color, and each call returns a bool.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjectSupport
{
    public interface IShortNameCleaner
    {
        bool CleanShortName(Palette palette);
        bool CleanShortName(Color color);
    }
}
