/*
 * Reads the formats from the file importer-exporter on every access, so nothing is cached between
 * calls. Each filter string joins its options' "description (wildcard)|wildcard" pairs with "|".
 * Filter indexes are 1-based, as the file dialogs number them: index n is the nth entry of the
 * list the filter was built from. The extension lookups search the import options first and then
 * the export options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Properties;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Offers the import and export formats of the loaded palette file plug-ins and the file dialog
    /// filters built from them. The import filter ends with "All files", which is its default; the
    /// export filter lists the export formats only and defaults to CxF3 when a plug-in offers it.
    /// </summary>
    [InjectedSingleton]
    public class FileImportExportOptionProvider : IFileImportExportOptionProvider
    {
        /// <summary>
        /// If no export option has this UniqueId, the default export index falls back to 1, the
        /// first export format.
        /// </summary>
        private const string DefaultExportOptionId = "CxF3";
        /// <summary>
        /// GetBareExtension turns this into "*", so the All files entry's pattern ends in "*".
        /// </summary>
        private const string AllFilesExtension = ".*";

        private readonly IFileImporterExporter _fileImporterExporter;
        private readonly IFileFilterUtility _fileFilterUtility;

        public FileImportExportOptionProvider(IFileImporterExporter fileImporterExporter, IFileFilterUtility fileFilterUtility)
        {
            _fileImporterExporter = fileImporterExporter;
            _fileFilterUtility = fileFilterUtility;
        }

        public List<FileImportExportOption> ImportOptions
        {
            // ToList builds a new list on each call, so a caller that adds or removes entries
            // leaves the importer-exporter's options untouched.
            get { return _fileImporterExporter.ImportFileOptions.ToList(); }
        }

        public List<FileImportExportOption> ExportOptions
        {
            get { return _fileImporterExporter.ExportFileOptions.ToList(); }
        }

        public string ImportFileFilter
        {
            get
            {
                var filters = ImportOptions.Select(x => GetFileTypeFilter(x.Description, x.Extension)).ToList();
                // All files is always appended last, after every import option, which is why
                // DefaultImportFileFilterIndex is Count + 1.
                filters.Add(GetFileTypeFilter(Resources.FileImportExportOptionProvider_FileOption_All_Files, AllFilesExtension));
                return string.Join("|", filters);
            }
        }

        public string ExportFileFilter
        {
            get { return string.Join("|", ExportOptions.Select(x => GetFileTypeFilter(x.Description, x.Extension))); }
        }

        public int DefaultImportFileFilterIndex
        {
            // With two import options the filter has three entries, and this returns 3, the
            // 1-based position of All files.
            get { return ImportOptions.Count + 1; }
        }

        public int DefaultExportFileFilterIndex
        {
            get
            {
                var index = ExportOptions.FindIndex(x => x.UniqueId == DefaultExportOptionId);
                // FindIndex is 0-based and the dialog index is 1-based. If CxF3 sits at position
                // 2, this returns 3. If CxF3 is not found, -1 falls back to 1.
                return index < 0 ? 1 : index + 1;
            }
        }

        public FileImportExportTypes GetExportFileTypeFromFilterIndex(int filterIndex)
        {
            // The options are read once, so the range check and the lookup use the same list.
            var exportOptions = ExportOptions;
            // Only 1 to Count is valid, because the export filter has no All files entry. Both 0
            // and Count + 1 throw.
            if (filterIndex < 1 || filterIndex > exportOptions.Count)
            {
                throw new ArgumentOutOfRangeException("filterIndex", filterIndex, "No export file type has this filter index.");
            }
            // Filter index 1 maps to element 0, undoing the offset that
            // DefaultExportFileFilterIndex adds.
            return exportOptions[filterIndex - 1].FileType;
        }

        public FileImportExportTypes GetFirstFileTypeFromExtension(string extension)
        {
            // If several formats share an extension, the first import format wins. If nothing
            // matches, the result is Unknown, not an exception.
            var option = AllOptions.FirstOrDefault(x => HasExtension(x, extension));
            return option == null ? FileImportExportTypes.Unknown : option.FileType;
        }

        public FileImportExportOption GetByExtensionAndFileType(string extension, FileImportExportTypes fileType)
        {
            // The option must match both the file type and the extension. The first such option is
            // returned, or null if none matches.
            return AllOptions.FirstOrDefault(x => x.FileType == fileType && HasExtension(x, extension));
        }

        public string GetFileTypeFilter(string description, string extension)
        {
            return _fileFilterUtility.GetFileTypeFilter(description, extension);
        }

        private IEnumerable<FileImportExportOption> AllOptions
        {
            // The import options come first, and that order decides which match the lookups
            // return.
            get { return ImportOptions.Concat(ExportOptions); }
        }

        private static bool HasExtension(FileImportExportOption option, string extension)
        {
            // The comparison is ordinal and ignores case but is otherwise exact: ".CXF" matches
            // ".cxf", but "cxf" and "*.cxf" do not. Callers must therefore pass the extension with
            // its leading dot.
            return string.Equals(option.Extension, extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
