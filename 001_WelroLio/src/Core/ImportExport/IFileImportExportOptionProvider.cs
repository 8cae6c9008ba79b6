using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IFileImportExportOptionProvider
    {
        List<FileImportExportOption> ImportOptions { get; }
        List<FileImportExportOption> ExportOptions { get; }
        /// <summary>
        /// The filter strings are in the file dialog format built by IFileFilterUtility.
        /// </summary>
        string ImportFileFilter { get; }
        string ExportFileFilter { get; }
    }
}
