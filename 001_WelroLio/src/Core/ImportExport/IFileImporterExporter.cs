using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport
{
    public interface IFileImporterExporter : IPaletteFileImporter, IFileImporterExporterBase
    {
        FileImportExportOption FindOptionByShortDescription(string shortDescription);

        /// <summary>
        /// This clears temporary files that plugins made while importing or exporting.
        /// </summary>
        void CleanUpWorkingFilesForPlugins();

        /// <summary>
        /// Palette items of the palettes in the file; a file no plug-in reads is marked unsupported and gives none.
        /// </summary>
        System.Collections.Generic.IList<ItemObjects.PaletteItem> ImportFile(FileImportInfo info, PaletteTypes paletteType);
    }
}
