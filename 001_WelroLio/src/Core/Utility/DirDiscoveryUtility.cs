/*
 * Searches a directory tree depth-first for the first subdirectory whose path ends with one of the
 * wanted names, skipping ignored subtrees. Listing directories and taking their names both go
 * through the injected file utility.
 */
using System;
using System.Linq;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class DirDiscoveryUtility : IDirDiscoveryUtility
    {
        private readonly IFileUtility _fileUtility;

        public DirDiscoveryUtility(IFileUtility fileUtility)
        {
            _fileUtility = fileUtility;
        }

        public string GetFirstSubDirPath(string startPath, string[] subDirNamesToFind, string[] subDirNamesToIgnore = null)
        {
            string[] subDirPaths;
            // A directory that cannot be listed yields null, so the caller's loop moves on to the
            // next sibling and the whole search is not aborted.
            try
            {
                subDirPaths = _fileUtility.GetFullPathsOfDirectoriesInDir(startPath);
            }
            catch (Exception)
            {
                return null;
            }

            foreach (string dirPath in subDirPaths)
            {
                string dirName = _fileUtility.GetDirOrFileName(dirPath);

                // Ignored names are compared with the bare directory name, and the subtree under a
                // skipped directory is never searched.
                if (subDirNamesToIgnore != null && subDirNamesToIgnore.Contains(dirName))
                {
                    continue;
                }

                foreach (string desiredPath in subDirNamesToFind)
                {
                    // The test is a suffix of the full path, not of the name, so searching for
                    // "bin" also matches a directory named "robin".
                    if (dirPath.EndsWith(desiredPath))
                    {
                        return dirPath;
                    }
                }

                // Recursion happens before later siblings are checked, so a deep match under an
                // earlier directory wins over a direct child listed later.
                string found = GetFirstSubDirPath(dirPath, subDirNamesToFind, subDirNamesToIgnore);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
