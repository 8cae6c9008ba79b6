/*
 * Creates palette export settings for the usual cases: by export type and color spaces, from
 * explicit color-space items, keeping all original colors, measurements with or without spectral
 * values, or a spot-ink characterisation set.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteExportSettingsFactory
    {
        /// <summary>
        /// The params array comes after the optional parameters, so listing color spaces
        /// positionally means giving every optional argument first; when none are listed, the
        /// method receives an empty array.
        /// </summary>
        IPaletteExportSettings Create(IPalette palette, ColorExportTypes colorExportType, bool exportAllRetainedColorSpaces, bool exportCachedBridgeValues, bool requireLightingNameInExportItems = true, IColorSpec lightingSpecToMatch = null, bool skipSpectral = false, params ColorSpaces[] colorSpacesToExport);
        IPaletteExportSettings Create(IPalette palette, System.Collections.Generic.IList<PaletteExportColorSpaceItem> colorSpaceItemsToExport);
        IPaletteExportSettings CreateRetainAllOriginalColors(IPalette palette);
        IPaletteExportSettings CreateExportMeasurements(IPalette palette, bool exportSpectralValues);
        IPaletteExportSettings CreateSpotInkCharacterisationSet(IPalette palette);
        /// <summary>
        /// Palette-free forms: the settings only say which colours and colour spaces to write.
        /// </summary>
        IPaletteExportSettings CreateRetainAllOriginalColors();
        IPaletteExportSettings Create(ColorExportTypes colorExportType, bool exportAllRetainedColorSpaces, System.Collections.Generic.IEnumerable<ColorSpaces> colorSpacesToExport);
    }
}
