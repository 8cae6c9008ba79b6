/*
 * Lists the import and export file options with their file-dialog filter strings and default
 * filter indexes, and maps a filter index or an extension back to a file type or option.
 */
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IFileImportExportOptionProvider
    {
        List<FileImportExportOption> ImportOptions { get; }
        List<FileImportExportOption> ExportOptions { get; }
        string ImportFileFilter { get; }
        string ExportFileFilter { get; }
        /// <summary>
        /// The file dialog filter indexes are 1-based.
        /// </summary>
        int DefaultImportFileFilterIndex { get; }
        int DefaultExportFileFilterIndex { get; }
        FileImportExportTypes GetExportFileTypeFromFilterIndex(int filterIndex);
        /// <summary>
        /// Gives only the first matching type, because several options may share one extension;
        /// GetByExtensionAndFileType picks an exact option when both are known.
        /// </summary>
        FileImportExportTypes GetFirstFileTypeFromExtension(string extension);
        FileImportExportOption GetByExtensionAndFileType(string extension, FileImportExportTypes fileType);
        string GetFileTypeFilter(string description, string extension);
    }
}
