using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ColorObjectSupport {
    public interface IPaletteColorSpaceUtility {
        /// <summary>
        /// With forBridgeColors set, the spaces are gathered from bridge colours instead of the
        /// palette colours themselves. With skipGeneratedColorSpaces set, computed values are left
        /// out.
        /// </summary>
        IEnumerable<ColorSpaces> GetColorSpaces(IPalette palette, bool forBridgeColors = false, bool skipGeneratedColorSpaces = false);

        /// <summary>
        /// Get all of the color value container items than have export information for the palette.
        /// </summary>
        /// <param name="skipSpectralColorSpaces">Set this option to true to fix LAB-583</param>
        /// <param name="exportCachedBridgeValues">Set this to false to export the non-bridged color (exporter should not change to the bridged color), true to export the bridged color.</param>
        IList<PaletteExportColorSpaceItem> GetColorSpaceItems(IPalette palette, bool skipSpectralColorSpaces = false, bool skipGeneratedColorSpaces = false, bool requireLightingNameInExportItems = true, bool exportCachedBridgeValues = true, IColorSpec lightingSpecToMatch = null);

        /// <summary>
        /// Reports one wavelength range and increment for the whole palette, so exporters can write
        /// a uniform spectral grid.
        /// </summary>
        void GetPaletteSpectralParameters(IPalette palette, out int firstWavelength, out int lastWavelength, out int wavelengthIncrement);

        bool DoesPaletteHaveNonSphericalSpectrals(IPalette palette);

        bool DoesPaletteHaveNonTintColors(IPalette palette);
    }
}
