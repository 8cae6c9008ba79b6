/*
 * Declares converting a palette to an ACPalette under export settings, and filling a palette's
 * colours from a named file.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Adobe
{
    public interface IAdobeUtility
    {
        ACPalette ConvertPalette(Palette palette, IPaletteExportSettings paletteExportSettings);
        void SetColorsFromAdobeFile(string filename, Palette palette);
    }
}
