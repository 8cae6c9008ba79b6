namespace WelroLio.Core.ImportExport
{
    public interface IFileImporterExporter : IPaletteFileImporter, IFileImporterExporterBase
    {
        FileImportExportOption FindOptionByShortDescription(string shortDescription);

        /// <summary>
        /// This clears temporary files that plugins made while importing or exporting.
        /// </summary>
        void CleanUpWorkingFilesForPlugins();
        System.Collections.Generic.IList<ItemObjects.PaletteItem> ImportFile(FileImportInfo info, ColorObjects.PaletteTypes paletteType);
    }
}
