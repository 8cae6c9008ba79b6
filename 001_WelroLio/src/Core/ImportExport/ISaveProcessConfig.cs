/*
 * Read-only inputs for saving a palette: the palette, the target path, the export settings and a
 * fan deck encryption flag.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    public interface ISaveProcessConfig
    {
        IPalette Palette { get; }
        string FilePathToSave { get; }
        IPaletteExportSettings ExportSettings { get; }
        bool ShouldEncryptFanDeck { get; }
    }
}
