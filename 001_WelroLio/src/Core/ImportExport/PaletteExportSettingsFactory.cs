/*
 * Builds export settings that name the colour values and colour spaces an export writes. All
 * overloads except the one taking selected items build a new settings object through the
 * three-argument Create and then adjust it. The item overload instead derives the export type and
 * the spaces from the items the user ticked.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Builds export settings: which colours (original, bridged or both) and which colour spaces
    /// the converters write.
    /// </summary>
    [InjectedSingleton]
    public class PaletteExportSettingsFactory : IPaletteExportSettingsFactory
    {
        public IPaletteExportSettings Create(IPalette palette, ColorExportTypes colorExportType, bool exportAllRetainedColorSpaces,
            bool exportCachedBridgeValues, bool requireLightingNameInExportItems = true, IColorSpec lightingSpecToMatch = null,
            bool skipSpectral = false, params ColorSpaces[] colorSpacesToExport)
        {
            var settings = (PaletteExportSettings)Create(colorExportType, exportAllRetainedColorSpaces, colorSpacesToExport);
            if (skipSpectral)
            {
                // Spectral is removed from the requested spaces and also recorded in
                // ColorSpacesToSkip. Remove does nothing if Spectral was never requested, but the
                // skip entry is added either way.
                settings.ColorSpacesToExport.Remove(ColorSpaces.Spectral);
                settings.ColorSpacesToSkip.Add(ColorSpaces.Spectral);
            }
            // Lab is written under the lighting to match as well as under its own illuminant.
            var lightingIlluminant = lightingSpecToMatch as IlluminantColor;
            // Only an IlluminantColor counts, so null or any other spec adds nothing. Lab must
            // already be requested, so the extra pair never brings Lab in by itself.
            if (lightingIlluminant != null && settings.ColorSpacesToExport.Contains(ColorSpaces.Lab))
            {
                settings.ColorSpacesWithIlluminantToExport.Add(new ColorSpaceIlluminantPair(ColorSpaces.Lab, lightingIlluminant));
            }
            return settings;
        }

        public IPaletteExportSettings Create(IPalette palette, IList<PaletteExportColorSpaceItem> colorSpaceItemsToExport)
        {
            // A single bridge item switches the whole export to Bridge, and an empty list gives
            // Original.
            var colorExportType = colorSpaceItemsToExport.Any(x => x.IsBridgeColorValueKey) ? ColorExportTypes.Bridge : ColorExportTypes.Original;
            var settings = new PaletteExportSettings(colorExportType, colorSpaceItemsToExport);
            // Distinct adds each space once: items Lab, bridged Lab and Spectral give Bridge with
            // the spaces Lab and Spectral.
            foreach (var colorSpace in colorSpaceItemsToExport.Select(x => x.ColorSpace).Distinct())
            {
                settings.ColorSpacesToExport.Add(colorSpace);
            }
            return settings;
        }

        public IPaletteExportSettings CreateRetainAllOriginalColors(IPalette palette)
        {
            return CreateRetainAllOriginalColors();
        }

        public IPaletteExportSettings CreateRetainAllOriginalColors()
        {
            // No space is named explicitly; only AreAllRetainedColorSpacesExported is set.
            return Create(ColorExportTypes.Original, true, Enumerable.Empty<ColorSpaces>());
        }

        public IPaletteExportSettings CreateExportMeasurements(IPalette palette, bool exportSpectralValues)
        {
            // Lab is always requested and Spectral only on request. The export-all flag stays off,
            // so only these spaces are requested.
            var colorSpaces = exportSpectralValues ? new[] { ColorSpaces.Lab, ColorSpaces.Spectral } : new[] { ColorSpaces.Lab };
            return Create(ColorExportTypes.Original, false, colorSpaces);
        }

        public IPaletteExportSettings CreateSpotInkCharacterisationSet(IPalette palette)
        {
            // Works like retain-all, but with Lab and Spectral also named explicitly.
            var settings = Create(ColorExportTypes.Original, true, new[] { ColorSpaces.Lab, ColorSpaces.Spectral });
            settings.RequiresLoadedColorFileData = true;
            return settings;
        }

        public IPaletteExportSettings Create(ColorExportTypes colorExportType, bool exportAllRetainedColorSpaces, IEnumerable<ColorSpaces> colorSpacesToExport)
        {
            var settings = new PaletteExportSettings
            {
                ColorExportType = colorExportType,
                AreAllRetainedColorSpacesExported = exportAllRetainedColorSpaces,
            };
            // Spaces are added in the caller's order.
            foreach (var colorSpace in colorSpacesToExport)
            {
                settings.ColorSpacesToExport.Add(colorSpace);
            }
            return settings;
        }
    }
}
