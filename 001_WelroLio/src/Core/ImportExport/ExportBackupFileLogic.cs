/*
 * Works out where backup files and their directories go, counting both what exists on disk and
 * what a batch queue will create once it runs. Missing directories are queued parent-first. A file
 * name that is already taken gets a numbered .bak name that avoids both the padded and the older
 * unpadded numbering.
 */
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport {
    /// <summary>
    /// This class is responsible for building backup directories and file paths.
    /// </summary>
    [InjectedSingleton]
    public class ExportBackupFileLogic : IExportBackupFileLogic {
        private const string OldBackupFileFormat = "{0}_{1}{2}";
        /// <summary>
        /// {1:00} pads the counter to two digits, so 1 becomes 01. OldBackupFileFormat is the
        /// unpadded form, and it is checked as well so that a number already used in that form is
        /// skipped.
        /// </summary>
        private const string BackupFileFormat = "{0}_{1:00}{2}";

        private readonly IFileUtility _fileUtility;

        public ExportBackupFileLogic(IFileUtility fileUtility) {
            _fileUtility = fileUtility;
        }

        public void AddCreateDirectoriesUnlessExistsOrWillExist(string dirPath, IBatchFileOperationQueue batchQueue) {
            if (DirectoryExistsOrWillExist(dirPath, batchQueue)) {
                return;
            }

            var parentDirPath = _fileUtility.GetParentFullPath(dirPath);
            // Recurses up to the nearest directory that exists or is queued, then queues creations
            // on the way back, so parents come before children. For example, with C:\a existing,
            // C:\a\b\c queues C:\a\b and then C:\a\b\c.
            AddCreateDirectoriesUnlessExistsOrWillExist(parentDirPath, batchQueue);
            batchQueue.AddCreateDirectory(dirPath);
        }

        private bool DirectoryExistsOrWillExist(string dirPath, IBatchFileOperationQueue batchQueue) {
            return _fileUtility.DirectoryExists(dirPath) || batchQueue.HasCreateDirectory(dirPath);
        }

        public bool FileExistsOrWillExist(string filePath, IBatchFileOperationQueue batchQueue) {
            // Only queued moves count as files that will exist; a queued copy to the same path
            // does not.
            return _fileUtility.FileExists(filePath) || batchQueue.HasMoveFileQueuedTo(filePath);
        }

        public string GetFilePathInBackupDir(string backupDirPath, string fileName, IBatchFileOperationQueue batchQueue) {
            var desiredFilePath = _fileUtility.CombinePath(backupDirPath, fileName);
            if (!FileExistsOrWillExist(desiredFilePath, batchQueue)) {
                return desiredFilePath;
            }

            int backupCount = 1;
            var noExtensionName = _fileUtility.GetFileNameWithoutExtension(fileName);
            var backupExtension = _fileUtility.GetExtension(fileName) + ".bak";
            var oldBackupFilePath = desiredFilePath;
            // For pal.ase with extension .ase already taken, this tries pal_01.ase.bak together
            // with pal_1.ase.bak, then pal_02.ase.bak with pal_2.ase.bak, and so on. It returns
            // the first padded name where neither form exists or is queued.
            while (FileExistsOrWillExist(desiredFilePath, batchQueue) || FileExistsOrWillExist(oldBackupFilePath, batchQueue)) {
                var backupFileName = string.Format(BackupFileFormat, noExtensionName, backupCount, backupExtension);
                desiredFilePath = _fileUtility.CombinePath(backupDirPath, backupFileName);

                var oldBackupFileName = string.Format(OldBackupFileFormat, noExtensionName, backupCount++, backupExtension);
                oldBackupFilePath = _fileUtility.CombinePath(backupDirPath, oldBackupFileName);
            }

            return desiredFilePath;
        }
    }
}
