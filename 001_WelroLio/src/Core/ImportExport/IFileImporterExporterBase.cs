/*
 * Shared base for file importer-exporters. It lists import and export options, finds an option by
 * unique id, exports a palette to one or several paths, and reports which color spaces an
 * extension supports.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IFileImporterExporterBase
    {
        IList<FileImportExportOption> ImportFileOptions { get; }
        FileImportExportOption FindImportFileOptionById(string uniqueId);
        /// <summary>
        /// A null fileExportOptionId, the default, leaves the choice of export option to the
        /// implementation.
        /// </summary>
        bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings, string fileExportOptionId = null);
        bool ExportPaletteFiles(IPalette palette, IList<string> filePaths, IPaletteExportSettings exportSettings, string fileExportOptionId = null);
        IList<FileImportExportOption> ExportFileOptions { get; }
        FileImportExportOption FindExportFileOptionById(string uniqueId);

        IList<ColorSpaces> GetSupportedColorSpaces(string extension);
    }
}
