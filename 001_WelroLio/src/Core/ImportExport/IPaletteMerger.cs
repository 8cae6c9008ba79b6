/*
 * Merges sRGB color data into a spectral palette and returns, through out lists, the colors
 * missing on each side. It also updates a CXF file with sRGB data from a CSV, following an import
 * specification.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Serialization;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteMerger
    {
        void UpdateCxfFileWithSrgbDataFromCsv(SrgbHtmlImportSpecification importSpec);
        void MergeInSrgbPaletteColorData(Palette spectralPalette, Palette srgbPalette, out List<Color> missingSpectralColors, out List<Color> missingSrgbColors);
    }
}
