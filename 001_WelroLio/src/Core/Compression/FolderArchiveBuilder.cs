/*
 * Packs a folder tree into nested FolderRecord and FileRecord objects, with each file's bytes held
 * in memory, and unpacks such a tree back to disk. BuildFileStructureToCompress stores the given
 * extensions in a field, then ReadStructure walks the tree depth-first, with subfolders before
 * files. Files whose extension is in that list are marked IsCompressedOnDisk and kept as read; all
 * others are GZip-compressed through IFileDataCompressor. DecompressFileStructureToDisk reverses
 * this: it recreates the root folder by name under the target path and decompresses only files not
 * marked IsCompressedOnDisk.
 */
using System;
using System.IO;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;


namespace WelroLio.Core.Compression
{
    [InjectedSingleton]
    public class FolderArchiveBuilder : IFolderArchiveBuilder
    {
        private readonly IFileUtility _fileUtility;
        private readonly IFileDataCompressor _fileDataCompressor;

        /// <summary>
        /// Set by each build call and read by CreateFileRecord during that build.
        /// </summary>
        private string[] _compressedFileExtensions;

        public FolderArchiveBuilder(IFileUtility fileUtility, IFileDataCompressor fileDataCompressor)
        {
            _fileUtility = fileUtility;
            _fileDataCompressor = fileDataCompressor;
        }

        public FolderRecord BuildFileStructureToCompress(string sourcePath, params string[] compressedFileExtensions)
        {
            _compressedFileExtensions = compressedFileExtensions;
            // The root record is named after the last part of sourcePath, not its full path.
            var folderAndFileNames = CreateFolderRecord(sourcePath);
            ReadStructure(folderAndFileNames, sourcePath);
            return folderAndFileNames;
        }

        private FolderRecord CreateFolderRecord(string path)
        {
            var name = _fileUtility.GetDirOrFileName(path);
            return new FolderRecord(name);
        }

        private void ReadStructure(FolderRecord folder, string path)
        {
            var fullPathDirNames = _fileUtility.GetFullPathsOfDirectoriesInDir(path);
            foreach (var fullPathDirName in fullPathDirNames)
            {
                var folderRecord = CreateFolderRecord(fullPathDirName);
                folder.AddFolder(folderRecord);
                ReadStructure(folderRecord, fullPathDirName);
            }

            {
                var fullPathFileNames = _fileUtility.GetFullPathsOfFilesInDir(path);
                foreach (var fullPathFileName in fullPathFileNames)
                {
                    var fileRecord = CreateFileRecord(fullPathFileName);
                    folder.AddFile(fileRecord);
                }
            }
        }

        private FileRecord CreateFileRecord(string filePath)
        {
            var fileName = _fileUtility.GetDirOrFileName(filePath);
            var fileRecord = new FileRecord(fileName);

            var fileExtension = _fileUtility.GetExtension(filePath);
            // Exact match with the default string comparer, so letter case must agree with the
            // result of GetExtension.
            fileRecord.IsCompressedOnDisk = _compressedFileExtensions.Contains(fileExtension);
            var shouldCompressBytes = !fileRecord.IsCompressedOnDisk;

            var fileBytes = _fileDataCompressor.ReadAndCompressBytesFromFile(filePath, shouldCompressBytes);
            fileRecord.FileData = fileBytes;

            return fileRecord;
        }

        public void DecompressFileStructureToDisk(FolderRecord topLevelFolder, string targetPath)
        {
            DecompressFolder(topLevelFolder, targetPath);
        }

        private void DecompressFolder(FolderRecord folder, string path)
        {
            // Every folder and file name from a record is joined through CombineWithinPath, so a
            // name that climbs out of the parent path is rejected before anything is created
            // there.
            var fullPath = CombineWithinPath(path, folder.Name);
            _fileUtility.CreateDirectory(fullPath);

            foreach (var subFolder in folder.GetFolders())
            {
                DecompressFolder(subFolder, fullPath);
            }

            foreach (var fileRecord in folder.GetFiles())
            {
                var fileName = CombineWithinPath(fullPath, fileRecord.Name);
                var shouldDecompressData = !fileRecord.IsCompressedOnDisk;
                _fileDataCompressor.DecompressAndWriteBytesToFile(fileRecord.FileData, fileName, shouldDecompressData);
            }
        }

        private string CombineWithinPath(string basePath, string name)
        {
            var combined = _fileUtility.CombinePath(basePath, name);
            var separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // An empty base resolves against the current directory, and trailing separators are
            // trimmed so that C:\out\ and C:\out compare equal.
            var baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(separators);
            var combinedFullPath = Path.GetFullPath(combined).TrimEnd(separators);
            // The path is accepted when it equals the base or lies under base plus separator,
            // ignoring case. E.g. base C:\out with name ..\x resolves to C:\x and throws, while
            // name sub gives C:\out\sub. The appended separator keeps C:\output from passing as
            // inside C:\out.
            if (!string.Equals(combinedFullPath, baseFullPath, StringComparison.OrdinalIgnoreCase) &&
                !combinedFullPath.StartsWith(baseFullPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(string.Format("Archive entry [{0}] lies outside of [{1}].", name, basePath));
            }
            return combined;
        }
    }
}
