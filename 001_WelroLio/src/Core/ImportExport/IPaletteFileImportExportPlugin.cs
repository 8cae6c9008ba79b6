/*
 * A single file-format plugin: the file options it handles, whether it can load color data and
 * color file data later, export of a palette to a path, and clean-up of its working files.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IPaletteFileImportExportPlugin : IPaletteFileImporter
    {
        IList<FileImportExportOption> SupportedFileOptions { get; }
        string DebugName { get; }
        bool SupportsLoadingColorData { get; }
        bool SupportsLoadingColorFileData { get; }

        bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings);
        void CleanUpWorkingFiles();
    }
}
