using WelroLio.Core.ColorObjects;
using System.Collections.Generic;
using WelroLio.Core.Serialization;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteExportSettings
    {
        ColorExportTypes ColorExportType { get; set; }
        bool ShouldExportTints { get; set; }
        /// <summary>
        /// This removes the brand prefix from color names on export.
        /// </summary>
        bool ShouldStripZenviraFromColorNames { get; set; }

        /// <summary>
        /// If this is set true the exporter should use the color spec name it might create to look for and reuse a matching one on a zenvira bridge.
        /// Most exporters will have this false as otherwise you get confusing results; each exporter builds a separate color spec for each export.
        /// But ZenviraUniverse wants matching color specs when feasible, and so does SpectroScan and i1.
        /// </summary>
        bool ShouldReuseMatchingColorSpec { get; set; }

        /// <summary>
        /// Set this true if the exporter requires the file data (e.g. binary data of Adobe Color Book) be loaded before this exporter needs the data;
        /// this forces us to load all colors even if we're already loaded all the data we need e.g. bridge data reqd by Structures Pro for self-masters.
        /// </summary>
        bool RequiresLoadedColorFileData { get; set; }

        IList<string> CustomResourceNamespacesToExport { get; }
        /// <summary>
        /// The Has properties let callers skip empty lists without allocating them.
        /// </summary>
        bool HasCustomResourceNamespacesToExport { get; }
        IList<PaletteExportColorSpaceItem> ColorSpaceItemsToExport { get; }
        bool HasColorSpaceItemsToExport { get; }

        /// <summary>
        /// This is for exporters that accept just one color space item, and gives that item's
        /// bridge flag and space.
        /// </summary>
        void GetSingleColorSpaceItemToExportValues(out bool useBridgeColor, out ColorSpaces exportColorSpace);

        /// <summary>
        /// The colour-space form the file converters read: every retained colour value, or only the
        /// listed spaces (and Lab under given illuminants), less the spaces to skip.
        /// </summary>
        bool AreAllRetainedColorSpacesExported { get; set; }
        IList<ColorSpaces> ColorSpacesToExport { get; }
        IList<ColorSpaceIlluminantPair> ColorSpacesWithIlluminantToExport { get; }
        IList<ColorSpaces> ColorSpacesToSkip { get; }
        bool HasColorSpacesToSkip { get; }
        IList<FileCustomResourceTypes> CustomResourceTypesToExport { get; }
        bool HasCustomResourceTypesToExport { get; }
        IPaletteExportSettings Clone();
    }
}
