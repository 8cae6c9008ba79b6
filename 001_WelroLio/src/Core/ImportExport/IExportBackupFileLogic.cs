namespace WelroLio.Core.ImportExport
{
    public interface IExportBackupFileLogic
    {
        /// <summary>
        /// Directories already on disk or already queued are skipped, so no duplicate create
        /// operations are added.
        /// </summary>
        void AddCreateDirectoriesUnlessExistsOrWillExist(string dirPath, IBatchFileOperationQueue batchQueue);
        /// <summary>
        /// Treats a file as present when it is on disk or when the queue will move it into place.
        /// </summary>
        bool FileExistsOrWillExist(string filePath, IBatchFileOperationQueue batchQueue);

        /// <summary>
        /// Given a path to a folder meant to hold backup files, compute a full path for the file with name specified.
        /// If such a file is already planed to be backed up, then a numeral is appended to file and a numeral is added until just the name part is unique
        /// </summary>
        /// <param name="backupDirPath">Path to folder meant to hold backup file.</param>
        /// <param name="fileName">File's name with extension e.g. "i1.rgb.acb"</param>
        /// <param name="batchQueue">Used to check if a file of name without numeral is already planned to be put in backup folder.</param>
        /// <returns></returns>
        string GetFilePathInBackupDir(string backupDirPath, string fileName, IBatchFileOperationQueue batchQueue);
    }
}
