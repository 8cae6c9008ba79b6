/*
 * Wraps System.IO and one kernel32 call behind IFileUtility, so callers can handle paths, folder
 * listings, file content, attributes, temp files and copies without calling the static APIs
 * directly. Most members forward to a single framework call. The members with logic build on each
 * other: CountFilesInDir and GetFullPathsOfFilesWithNameMask reuse the listing filter,
 * GetTempFilePathSimilarTo and CreateTempFolder feed into GetTempFilePath, and CreateSubDirectory
 * and CombinePath end in directory creation. The class holds no instance state, and
 * AppBaseDirectory is worked out again from the assembly location on each read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class FileUtility : IFileUtility
    {
        public const string LinkedSupportingFileSubDirSuffix = "_files";

        #region Constructor(s)
        #endregion //  Constructor(s)

        #region Private Properties
        #endregion // Private Properties

        #region Private Methods
        #endregion // Private Methods

        #region Public Methods
        /// <summary>
        /// Matches every file name, so Directory.GetFiles returns all files and the extension
        /// filtering happens afterwards in code.
        /// </summary>
        private const string Wildcard = "*";

        /// <summary>
        /// Win32 temp-name call used by GetTempFilePath when a folder is given; it writes the
        /// generated path into the StringBuilder and returns zero on failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetTempFileName(string lpPathName, string lpPrefixString, uint uUnique, [Out] StringBuilder lpTempFileName);

        public string GetFullPath(string path)
        {
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Directory.GetParent works on the string alone, so "C:\a\b\file.txt" gives "b"; it
        /// returns null for a root path, and reading .Name then throws.
        /// </summary>
        public string GetParentName(string path)
        {
            return Directory.GetParent(path).Name;
        }

        public string GetParentFullPath(string path)
        {
            return Directory.GetParent(path).FullName;
        }
        
        /// <summary>
        /// The path itself need not exist; only its containing folder is checked.
        /// </summary>
        public bool ParentPathExists(string filePath)
        {
            return DirectoryExists(GetParentFullPath(filePath));
        }

        public string GetPathRoot(string path)
        {
            return Path.GetPathRoot(path);
        }

        public string GetDirOrFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// A missing folder yields an empty array rather than an exception. Both filters compare
        /// the end of the full path case-insensitively, so ".jpg" keeps "a.JPG". A file that
        /// matches both lists is dropped, because exclusion is tested as well as inclusion. With no
        /// filters, the GetFiles array is returned unchanged.
        /// </summary>
        public IList<string> GetFullPathsOfFilesInDir(string path, bool searchSubDirs = false, string[] extensionsToInclude = null, string[] extensionsToExclude = null)
        {
            if (!DirectoryExists(path)) return new string[0];
            var opt = searchSubDirs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            string[] filePaths = Directory.GetFiles(path, Wildcard, opt);
            if (extensionsToInclude == null && extensionsToExclude == null) return filePaths;
            var filteredPaths = filePaths.Where(filePath => (extensionsToInclude == null || extensionsToInclude.Any(x => filePath.EndsWith(x, StringComparison.InvariantCultureIgnoreCase))) && (extensionsToExclude == null || !extensionsToExclude.Any(x => filePath.EndsWith(x, StringComparison.InvariantCultureIgnoreCase)))).ToList();
            return filteredPaths;
        }

        public int CountFilesInDir(string path, bool searchSubDirs = false, string[] extensionsToInclude = null, string[] extensionsToExclude = null)
        {
            var filePaths = GetFullPathsOfFilesInDir(path, searchSubDirs, extensionsToInclude, extensionsToExclude);
            return filePaths.Count();
        }

        public IList<string> GetFullPathsOfFilesWithNameMask(string path, string prefix, string suffix, params string[] extensionsToInclude)
        {
            var filePaths = GetFullPathsOfFilesInDir(path, extensionsToInclude: extensionsToInclude);
            // Only the top folder is searched. Prefix and suffix are tested case-insensitively on
            // the name without its extension, and a null one is skipped; for example, prefix
            // "scan", suffix "_01" and ".tif" keep "Scan_A_01.TIF".
            var filteredPaths = filePaths.Where(filePath => (prefix == null || GetFileNameWithoutExtension(filePath).StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)) && (suffix == null || GetFileNameWithoutExtension(filePath).EndsWith(suffix, StringComparison.InvariantCultureIgnoreCase))).ToList();
            return filteredPaths;
        }

        public string[] GetFullPathsOfDirectoriesInDir(string path)
        {
            return Directory.GetDirectories(path);
        }

        public string GetRelativeUriPathOfFileInSubDir(string parentPath, string subPath)
        {
            // Both arguments must be absolute for the Uri constructor. MakeRelativeUri treats the
            // last segment of a base without a trailing separator as a file, so "C:\a\b" with
            // "C:\a\b\c.txt" gives "b/c.txt", while "C:\a\b\" gives "c.txt". The result uses
            // forward slashes and URI escaping.
            var fullUri = new Uri(parentPath);
            var relativeToFullUri = new Uri(subPath);
            var relativeUri = fullUri.MakeRelativeUri(relativeToFullUri);

            string relativeUriPath = relativeUri.OriginalString;
            return relativeUriPath;
        }

        /// <summary>
        /// Returns false only when checkIfExists is set and the file is absent. Otherwise
        /// File.Delete runs, which does not throw for a missing file, and true is returned either
        /// way.
        /// </summary>
        public bool DeleteFile(string path, bool checkIfExists = false)
        {
            if (checkIfExists && !FileExists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }

        public void ReplaceFile(string sourceFilePath, string destinationFilePath)
        {
            // The null backup name keeps no copy of the replaced file. The destination must
            // already exist, and the source file is gone afterwards.
            File.Replace(sourceFilePath, destinationFilePath, null);
        }

        public void MoveDirectory(string sourceDirName, string destDirName)
        {
            Directory.Move(sourceDirName, destDirName);
        }

        public void MoveFile(string sourceFilePath, string destFilePath)
        {
            File.Move(sourceFilePath, destFilePath);
        }

        public void DeleteDirectory(string path)
        {
            // The true argument removes all contents recursively; a missing folder throws
            // DirectoryNotFoundException.
            Directory.Delete(path, true);
        }

        public string GetSpecialFolder(Environment.SpecialFolder specialFolder)
        {
            return Environment.GetFolderPath(specialFolder);
        }

        /// <summary>
        /// Creates the folder part of a file path; for example, "C:\out\x\report.txt" ensures that
        /// "C:\out\x" exists.
        /// </summary>
        public void EnsurePathToFileExists(string path)
        {
            var directory = Path.GetDirectoryName(path);
            EnsureDirectoryExists(directory);
        }

        /// <summary>
        /// Returns the same path so the call can sit inside a larger path expression;
        /// Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        public string EnsureDirectoryExists(string path)
        {
            if (!DirectoryExists(path))
            {
                CreateDirectory(path);
            }
            return path;
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// A missing folder reports false instead of throwing.
        /// </summary>
        public bool DirectoryIsHidden(string path)
        {
            if (!Directory.Exists(path))
            {
                return false;
            }

            var attr = new DirectoryInfo(path);
            return (attr.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
        }

        public void HideFile(string filePath)
        {
            // Passing only Hidden also clears ReadOnly and Temporary, because SetFileFlags writes
            // all three of its flags.
            SetFileFlags(filePath, false, false, true);
        }

        /// <summary>
        /// Each of the three flags is forced on or off, so an omitted argument clears that
        /// attribute; attributes outside these three are written back as they were read.
        /// </summary>
        public void SetFileFlags(string filePath, bool isReadOnly = false, bool isTemporary = false, bool isHidden = false)
        {
            var attributes = File.GetAttributes(filePath);

            attributes = isReadOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly;
            attributes = isTemporary ? attributes | FileAttributes.Temporary : attributes & ~FileAttributes.Temporary;
            attributes = isHidden ? attributes | FileAttributes.Hidden : attributes & ~FileAttributes.Hidden;

            File.SetAttributes(filePath, attributes);
        }

        public bool IsFile(string path)
        {
            return FileExists(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// FileInfo.Length is a byte count, returned here as a double; a missing file throws
        /// FileNotFoundException when Length is read.
        /// </summary>
        public double GetFileSize(string filePath)
        {
            var fi = new FileInfo(filePath);
            return fi.Length;
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Joins name under path, creates it along with any missing parents, and returns the joined
        /// path.
        /// </summary>
        public string CreateSubDirectory(string path, string name)
        {
            var subPath = CombinePath(path, name);
            CreateDirectory(subPath);
            return subPath;
        }

        /// <summary>
        /// Reads up to five times, sleeping 20 ms after each failed attempt. fileContent holds the
        /// text from the last read that succeeded. It stays empty when the path is null or missing,
        /// or when every attempt throws.
        /// </summary>
        public string GetFileContentAsStringTryMultipleTimes(string filePath)
        {
            var fileContent = string.Empty;
            var triesAllowed = 5;
            var millsSecsToWait = 20;

            if (filePath != null && File.Exists(filePath))
            {
                for (var i = 0; i < triesAllowed; i++ )
                {
                    try
                    {
                        fileContent = File.ReadAllText(filePath);
                    } catch
                    {
                        Thread.Sleep(millsSecsToWait);
                    }
                }
            }
            return fileContent;
        }

        public string GetPathRelativeToApp(string path)
        {
            // Path.Combine returns path unchanged when it is already rooted, so only relative
            // paths are resolved against the app folder.
            var absolutePath = Path.Combine(AppBaseDirectory, path);
            return absolutePath;
        }

        public string GetFileContentsAsString(string path)
        {
            // StreamReader honours a byte order mark and otherwise reads UTF-8; the reader is
            // disposed before the text is returned.
            using (var reader = new StreamReader(path))
            {
                return reader.ReadToEnd();
            }
        }

        public string GetFullPathOnSameDriveAsApp(string path)
        {
            // Takes only the root of the app folder, such as "D:\" for an app in "D:\apps\tool",
            // and joins path to it; a rooted path comes back unchanged.
            var pathOnSameDriveAsApp = Path.Combine(GetPathRoot(AppBaseDirectory), path);
            return pathOnSameDriveAsApp;
        }

        public string GetFileNameWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        public string GetExtension(string fileName)
        {
            // Lower-cased, so "photo.PNG" gives ".png"; a name without an extension gives an empty
            // string.
            return Path.GetExtension(fileName).ToLower();
        }

        public string[] GetPathParts(string path)
        {
            // Splits only on the platform separator, not the alternate one, so "C:\a\b" gives
            // "C:", "a", "b"; a trailing separator adds an empty last part.
            var parts = path.Split(new [] {Path.DirectorySeparatorChar});
            return parts;
        }

        /// <summary>
        /// After this call, relative paths resolve against the folder of this assembly rather than
        /// wherever the process started.
        /// </summary>
        public void SetCurrentDirectoryToAppBase()
        {
            Directory.SetCurrentDirectory(AppBaseDirectory);
        }

        public string AppBaseDirectory
        {
            get
            {
                // CodeBase is a file URI for the assembly that declares this property; turning it
                // into a local path and taking its parent gives the folder that holds that
                // assembly.
                var uriPath = MethodBase.GetCurrentMethod().DeclaringType.Assembly.CodeBase;
                var localPath = new Uri(uriPath).LocalPath;
                var parent = GetParentFullPath(localPath);
                return parent;
            }
        }

        /// <summary>
        /// Without shouldOverwrite, an existing destination file makes File.Copy throw IOException.
        /// </summary>
        public void CopyFile(string sourceFilePath, string destFilePath, bool shouldOverwrite = false)
        {
            File.Copy(sourceFilePath, destFilePath, shouldOverwrite);
        }

        public void CopyDirectory(string sourceDirectory, string targetDirectory, bool shouldOverwrite = false)
        {
            // Overwrite deletes the whole target tree first, so files that exist only in the
            // target are lost. Without it, copying into an existing target throws at the first
            // file name that clashes.
            if (shouldOverwrite && DirectoryExists(targetDirectory))
            {
                DeleteDirectory(targetDirectory);
            }
            var sourceDirectoryInfo = new DirectoryInfo(sourceDirectory);
            var targetDirectoryInfo = new DirectoryInfo(targetDirectory);
            CopyDirectory(sourceDirectoryInfo, targetDirectoryInfo);
        }

        /// <summary>
        /// Works depth-first: the files of the current folder are copied, then each subfolder is
        /// handled by a recursive call that creates its destination folder when missing.
        /// </summary>
        private static void CopyDirectory(DirectoryInfo source, DirectoryInfo destination)
        {
            if (!destination.Exists)
            {
                destination.Create();
            }

            // Copy all files.
            var files = source.GetFiles();
            foreach (var file in files)
            {
                file.CopyTo(Path.Combine(destination.FullName, file.Name));
            }

            // Process subdirectories.
            var dirs = source.GetDirectories();
            foreach (var dir in dirs)
            {
                // Get destination directory.
                string path = Path.Combine(destination.FullName, dir.Name);

                // Call CopyDirectory() recursively.
                CopyDirectory(dir, new DirectoryInfo(path));
            }
        }

        public string GetTempFolderPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Create a temporary file and optionally specify a file extension to be appended.
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="fileExtension">File extension including the dot (ex. ".png")</param>
        /// <returns></returns>
        public string GetTempFilePath(string folderPath = null, string fileExtension = null)
        {
            string tempFilePath;
            if (folderPath == null)
            {
                // Path.GetTempFileName creates an empty file in the user temp folder and returns
                // its path.
                tempFilePath = Path.GetTempFileName();
            } else
            {
                var tempFileName = new StringBuilder(260); //260 is the Max file path length
                // With uUnique set to zero, the API picks a unique name and creates the empty file
                // in folderPath.
                uint tempFileNameResult = GetTempFileName(folderPath, null, 0, tempFileName);

                if (tempFileNameResult == 0)
                {
                    throw new ApplicationException(string.Format("Unable to get temp file name in path [{0}]. Win32 Error: {1}", folderPath, Marshal.GetLastWin32Error()));
                }

                tempFilePath = tempFileName.ToString();
            }

            // The created file is deleted and the extension is appended, so a path returned with
            // an extension does not exist yet; for example, "...\tmp1A2.tmp" with ".png" becomes
            // "...\tmp1A2.tmp.png". Without an extension, the empty file stays on disk.
            if (fileExtension != null)
            {
                DeleteFile(tempFilePath);
                tempFilePath += fileExtension;
            }

            return tempFilePath;
        }

        /// <summary>
        /// Builds a temp path in the same folder as filePath with the same lower-cased extension;
        /// for "C:\w\a.TIF", that is a not-yet-existing path in "C:\w" ending in ".tif".
        /// </summary>
        public string GetTempFilePathSimilarTo(string filePath)
        {
            var folderPath = GetParentFullPath(filePath);
            var fileExtension = GetExtension(filePath);
            return GetTempFilePath(folderPath, fileExtension);
        }

        public string CreateTempFolder(string folderExtension = null)
        {
            // Always uses the user temp folder. With an extension, GetTempFilePath has already
            // removed the file, so only the extension-less case deletes here before the folder is
            // created under that name.
            var tempFolder = GetTempFilePath(null, folderExtension);
            if (folderExtension == null)
            {
                DeleteFile(tempFolder); //When calling Path.GetTempFileName() it CREATES a temp file, we delete it if we're going to create an actual folder with the same path.
            }

            CreateDirectory(tempFolder);
            return tempFolder;
        }

        public DateTime GetFileModifiedDate(string filePath)
        {
            DateTime modifiedDate = File.GetLastWriteTime(filePath);
            return modifiedDate;
        }

        public string GetFileModifiedUtcDateString(string filePath)
        {
            DateTime modifiedDate = File.GetLastWriteTimeUtc(filePath);
            // The invariant culture gives the same text on every machine; the string carries no
            // time-zone marker, so readers must know it is UTC.
            string modifiedDateUtcString = modifiedDate.ToString(CultureInfo.InvariantCulture);
            return modifiedDateUtcString;
        }

        public string CombinePath(string path1, string path2, bool ensureExists = false)
        {
            var path = CombinePath(ensureExists, path1, path2);
            return path;
        }

        /// <summary>
        /// Folds left with Path.Combine, so ("C:\a", "b", "c") gives "C:\a\b\c", but a rooted later
        /// part such as "D:\x" discards everything before it. With ensureExists set, the whole
        /// combined path is created as a directory, even when its last part looks like a file name.
        /// </summary>
        public string CombinePath(bool ensureExists, params string[] paths)
        {
            if (paths == null || paths.Length < 2)
            {
                throw new ArgumentException("Must have at least 2 paths to combine");
            }

            var path = paths[0];
            for (var i = 1; i < paths.Length; i++)
            {
                path = Path.Combine(path, paths[i]);
            }

            if (ensureExists)
            {
                EnsureDirectoryExists(path);
            }
            return path;
        }

        public bool ArePathsEqual(string path1, string path2)
        {
            //This all is an attempt to cover all cases, including paths that contain ".." segments
            var fullPath1 = Path.GetFullPath(path1);
            var fullPath2 = Path.GetFullPath(path2);

            // string.Equals is ordinal and case-sensitive, so "C:\A" and "c:\a" differ, as do
            // paths that differ only by a trailing separator.
            var pathsMatch = string.Equals(fullPath1, fullPath2);
            return pathsMatch;
        }

        public byte[] ReadBytesFromFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        public void WriteBytesToFile(byte[] bytes, string path)
        {
            File.WriteAllBytes(path, bytes);
        }

        public string WriteBytesToTempFile(byte[] bytes)
        {
            // GetTempFilePath creates an empty temp file, which WriteAllBytes then overwrites.
            var path = GetTempFilePath();
            WriteBytesToFile(bytes, path);
            return path;
        }

        public void WriteStringToFile(string fileContent, string path)
        {
            File.WriteAllText(path, fileContent);
        }
        
        /// <summary>
        /// retriesAllowed counts attempts after the first: with 2, up to three opens run 50 ms
        /// apart, and the third IOException is rethrown. Only IOException is retried.
        /// FileNotFoundException derives from it, so a missing file is retried too, while an
        /// access-denied error passes straight through.
        /// </summary>
        public Stream OpenReadStream(string filePath, bool lockFile = false, int retriesAllowed = 0)
        {
            var retriesLeft = retriesAllowed;
            do
            {
                try
                {
                    if (lockFile)
                    {
                        // FileShare.Read lets others open the file for reading, but not for
                        // writing, while this stream is open.
                        return new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }
                    return new FileStream(filePath, FileMode.Open, FileAccess.Read);
                } catch (IOException)
                {
                    if (retriesLeft-- > 0)
                    {
                        Thread.Sleep(50);
                    } else
                    {
                        throw;
                    }
                }
            } while (retriesLeft >= 0);

            throw new ApplicationException(string.Format("Unable to read specified file [{0}] after {1} retries", filePath, retriesAllowed));
        }
        public IEnumerable<string> OpenReadStreamLines(string filePath)
        {
            return File.ReadLines(filePath);
        }

        public Stream OpenWriteFileStream(string filePath)
        {
            // FileMode.Create truncates an existing file or creates a new one; the caller owns the
            // returned stream and must dispose it.
            return new FileStream(filePath, FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// Removes one pair of surrounding double quotes, as on a path pasted from a shell. Null
        /// passes through, and unquoted or half-quoted text is returned as is.
        /// </summary>
        public string GetUnquotedFilePath(string filePath)
        {
            if (filePath == null)
            {
                return null;
            }

            if (filePath.StartsWith("\"") && filePath.EndsWith("\""))
            {
                return filePath.Substring(1, filePath.Length - 2);
            }
            return filePath;
        }

        /// <summary>
        /// First tries filePath + ".bak", then numbered names of at least two digits, such as
        /// "a.txt.bak01" and "a.txt.bak02", until one is free; it only checks for existence and
        /// creates nothing.
        /// </summary>
        public string GetBackupFilePath(string filePath)
        {
            var backupFilePath = filePath + ".bak";
            int i = 1;
            while (FileExists(backupFilePath))
            {
                backupFilePath = string.Format("{0}{1}{2:00}", filePath, ".bak", i++);
            }
            return backupFilePath;
        }
        #endregion // Public Methods
    }
}
