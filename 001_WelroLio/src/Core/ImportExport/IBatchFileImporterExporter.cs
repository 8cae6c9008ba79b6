/*
 * Adds export overloads that put file work onto an IBatchFileOperationQueue and take a
 * RunBatchDirective, which defaults to DoNotRun.
 */
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IBatchFileImporterExporter : IPaletteFileImporter, IFileImporterExporterBase
    {
        /// <summary>
        /// A null fileExportOptionId, the default, leaves the export option for the implementation
        /// to choose.
        /// </summary>
        bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings, IBatchFileOperationQueue batchQueue, RunBatchDirective runBatchDirective = RunBatchDirective.DoNotRun, string fileExportOptionId = null);
        bool ExportPaletteFiles(IPalette palette, IList<string> filePaths, IPaletteExportSettings exportSettings, IBatchFileOperationQueue batchQueue, RunBatchDirective runBatchDirective = RunBatchDirective.DoNotRun, string fileExportOptionId = null);
    }
}
