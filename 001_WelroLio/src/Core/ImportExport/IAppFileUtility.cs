/*
 * Resolves paths for application files and folders. It covers fixed files such as the trial data,
 * license, last semantic search and options files, and folders named by SpecialAppFolder,
 * optionally making sure they exist. It also covers subdirectories and files inside those folders,
 * and writing an embedded resource into one, which returns a bool.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IAppFileUtility
    {
        string GetTrialDataFilePath();
        string GetLicenseFilePath();
        string GetLastSemanticSearchFilePath();
        string GetOptionsFilePath();

        string GetSpecialAppFolder(SpecialAppFolder specialAppFolder);
        string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, bool ensureExists);

        string EnsureSpecialAppFolderSubdirExists(SpecialAppFolder specialAppFolder, string dirName);

        string GetFileInSpecialAppFolder(SpecialAppFolder specialAppFolder, string fileName);
        string GetFileInSpecialAppFolderSubDir(SpecialAppFolder specialAppFolder, string dirName, string fileName);

        bool WriteEmbeddedResourceInSpecialAppFolder(string resourcePath, SpecialAppFolder specialAppFolder, string fileName);
    }
}
