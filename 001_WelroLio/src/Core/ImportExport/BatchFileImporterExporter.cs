/*
 * Imports, color loading and option lookups pass straight to the wrapped file importer/exporter,
 * while exports are redirected through temporary files and a batch queue. For each target path,
 * the palette is written to a temp file and a move from that temp file to the target is queued.
 * The batch processor then applies the run directive to decide whether the queue runs now.
 * Overloads without a queue build their own and run it immediately. Overloads that take a queue
 * default to not running it, so the caller can add more operations and run them together later.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;


namespace WelroLio.Core.ImportExport {
    /// <summary>
    /// This class can import and export palette files, but can perform file removals after the last operation using a file batch file.
    /// </summary>
    [InjectedSingleton]
    public class BatchFileImporterExporter : IBatchFileImporterExporter {
        private readonly IBatchFileProcessor _batchFileProcessor;
        private readonly IFileImporterExporter _fileImporterExporter;
        private readonly IFileUtility _fileUtility;

        public BatchFileImporterExporter(IBatchFileProcessor batchFileProcessor, IFileImporterExporter fileImporterExporter, IFileUtility fileUtility) {
            _batchFileProcessor = batchFileProcessor;
            _fileImporterExporter = fileImporterExporter;
            _fileUtility = fileUtility;
        }

        #region IPaletteFileImporter

        public IList<IPalette> ImportPaletteFile(string filePath, PaletteOrigins defaultPaletteOrigin, PaletteTypes defaultPaletteType, ColorLoadMode colorLoadMode = ColorLoadMode.SolidsAndTints) {
            return _fileImporterExporter.ImportPaletteFile(filePath, defaultPaletteOrigin, defaultPaletteType, colorLoadMode);
        }

        public bool LoadColorData(IPalette palette, bool shouldLoadTintColors) {
            return _fileImporterExporter.LoadColorData(palette, shouldLoadTintColors);
        }

        public bool LoadColorFileData(IPalette palette) {
            return _fileImporterExporter.LoadColorFileData(palette);
        }

        #endregion

        #region IFileImporterExporterBase

        public bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings, IBatchFileOperationQueue batchQueue, RunBatchDirective runBatchDirective = RunBatchDirective.DoNotRun, string fileExportOptionId = null) {
            // Wraps the single path in a one-item list, so single and multi-path exports share the
            // same temp-file and queue logic.
            return ExportPaletteFiles(palette, new List<string>{filePath}, exportSettings, batchQueue, runBatchDirective, fileExportOptionId);
        }

        public IList<FileImportExportOption> ImportFileOptions {
            get { return _fileImporterExporter.ImportFileOptions; }
        }

        public FileImportExportOption FindImportFileOptionById(string uniqueId) {
            return _fileImporterExporter.FindImportFileOptionById(uniqueId);
        }

        public bool ExportPaletteFile(IPalette palette, string filePath, IPaletteExportSettings exportSettings, string fileExportOptionId = null) {
            return ExportPaletteFiles(palette, new List<string>{filePath}, exportSettings, fileExportOptionId);
        }

        public bool ExportPaletteFiles(IPalette palette, IList<string> filePaths, IPaletteExportSettings exportSettings, string fileExportOptionId = null) {
            //rather than infect code everywhere that relies on exporting with a batch operation, force the batch file call to create a queue and immediately export
            var queue = new BatchFileOperationQueue();
            // The queue is local and RunImmediately is passed, so the moves have happened before
            // this returns and nothing stays queued for the caller.
            var result = ExportPaletteFiles(palette, filePaths, exportSettings, queue, RunBatchDirective.RunImmediately, fileExportOptionId);
            return result;
        }

        public bool ExportPaletteFiles(IPalette palette, IList<string> filePaths, IPaletteExportSettings exportSettings, IBatchFileOperationQueue batchQueue, RunBatchDirective runBatchDirective = RunBatchDirective.DoNotRun, string fileExportOptionId = null) {
            //queue the export
            var result = true;
            // An empty path list queues nothing but still applies the directive, so a
            // caller-supplied queue with earlier operations can still run.
            foreach (var eachPath in filePaths) {
                //create a temp file path
                var extension = _fileUtility.GetExtension(eachPath);
                // The temp file keeps the target's extension, which is the only file name
                // information the exporter call below receives. The move queued for it sets the
                // delete-if-move-fails flag, so if an out-of-process run of the queue fails, the
                // processor deletes this temp file.
                var tempFilePath = _fileUtility.GetTempFilePath(null, extension);

                //export the file to the temp file
                var fileSuccessfullyExported = _fileImporterExporter.ExportPaletteFile(palette, tempFilePath, exportSettings, fileExportOptionId);
                // Stops at the first failed export. Moves already queued for earlier paths stay in
                // the queue, and the failing path gets no move.
                if (!fileSuccessfullyExported) {
                    result = false;
                    break;
                }

                //queue a move operation from the temp file to the target file
                batchQueue.AddMoveFile(tempFilePath, eachPath, true);
            }

            // The directive is applied even when result is already false, and a successful run
            // cannot turn false back to true. For example, with two paths, a failed second export
            // and RunImmediately, the first temp file is still moved but the method returns false.
            result = _batchFileProcessor.UseRunBatchDirective(runBatchDirective, batchQueue, result);
            return result;
        }

        public IList<ColorSpaces> GetSupportedColorSpaces(string extension) {
            var colorSpaces = _fileImporterExporter.GetSupportedColorSpaces(extension);
            return colorSpaces;
        }

        public IList<FileImportExportOption> ExportFileOptions {
            get { return _fileImporterExporter.ExportFileOptions; }
        }

        public FileImportExportOption FindExportFileOptionById(string uniqueId) {
            return _fileImporterExporter.FindExportFileOptionById(uniqueId);
        }

        #endregion
    }
}
