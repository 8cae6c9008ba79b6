/*
 * Builds full paths to the application's files and folders, each rooted in a special folder that
 * the base class resolves using the application title from the app-level model. Path builders call
 * GetSpecialAppFolder, whose one-argument form asks for the folder to be ensured, then join a file
 * name through the file utility. The trial and license paths share one base name from the
 * app-level model and differ only by extension. Embedded resources can also be written into a
 * special folder.
 */
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// Specifies utility methods for file operations in the context of the branded application.
    /// </summary>
    [InjectedSingleton]
    public class AppFileUtility : AppFileUtilityBase, IAppFileUtility
    {
        public const string TrialDataExtension = ".trl";
        public const string LicenseExtension = ".lic";
        private const string UserOptionsFileName = "user_options.xml";

        private readonly IAppLevelModel _appLevelModel;
        private readonly IResourceWriter _resourceWriter;

        public AppFileUtility(IAppLevelModel appLevelModel, IFileUtility fileUtility, IResourceWriter resourceWriter)
            : base(fileUtility)
        {
            _appLevelModel = appLevelModel;
            _resourceWriter = resourceWriter;
        }

        public string GetTrialDataFilePath()
        {
            string specialFolder = GetSpecialAppFolder(SpecialAppFolder.AlraLioDataRootCommon);

            // For example, a LicensingBaseFileName of "App" gives "App.trl" under the common data
            // root, while GetLicenseFilePath gives "App.lic" in the same folder.
            string filePath = _fileUtility.CombinePath(specialFolder, _appLevelModel.LicensingBaseFileName + TrialDataExtension);

            return filePath;
        }

        public string GetLicenseFilePath()
        {
            string specialFolder = GetSpecialAppFolder(SpecialAppFolder.AlraLioDataRootCommon);

            string filePath = _fileUtility.CombinePath(specialFolder, _appLevelModel.LicensingBaseFileName + LicenseExtension);

            return filePath;
        }

        public string GetLastSemanticSearchFilePath()
        {
            return GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser) + "last_semantic_search.cxf";
        }

        public string GetOptionsFilePath()
        {
            // Passes false for ensureExists, unlike the other paths here, which go through the
            // one-argument overload that passes true.
            string specialFolder = GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, false);

            string filePath = _fileUtility.CombinePath(specialFolder, UserOptionsFileName);

            return filePath;
        }

        #region Special App Folders

        public string GetSpecialAppFolder(SpecialAppFolder specialAppFolder)
        {
            return GetSpecialAppFolder(specialAppFolder, true);
        }

        public string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, bool ensureExists)
        {
            // Both shorter overloads end here, adding the application title from the app-level
            // model before calling the base overload.
            return GetSpecialAppFolder(specialAppFolder, _appLevelModel.Title, ensureExists);
        }

        public string EnsureSpecialAppFolderSubdirExists(SpecialAppFolder specialAppFolder, string dirName)
        {
            // Resolves the parent folder with ensureExists true, then lets the base create or
            // check the named subdirectory and returns its path.
            string specialFolder = GetSpecialAppFolder(specialAppFolder, true);
            return EnsureSpecialAppFolderSubdirExists(specialFolder, dirName);
        }

        public string GetFileInSpecialAppFolder(SpecialAppFolder specialAppFolder, string fileName)
        {
            string specialFolder = GetSpecialAppFolder(specialAppFolder);

            string filePath = _fileUtility.CombinePath(specialFolder, fileName);

            return filePath;
        }

        public string GetFileInSpecialAppFolderSubDir(SpecialAppFolder specialAppFolder, string dirName, string fileName)
        {
            string specialSubDir = EnsureSpecialAppFolderSubdirExists(specialAppFolder, dirName);

            string filePath = _fileUtility.CombinePath(specialSubDir, fileName);

            return filePath;
        }

        public bool WriteEmbeddedResourceInSpecialAppFolder(string resourcePath, SpecialAppFolder specialAppFolder, string fileName)
        {
            string path = GetSpecialAppFolder(specialAppFolder) + @"\" + fileName;

            // Returns whatever the resource writer reports, so a false from the writer reaches the
            // caller unchanged.
            return _resourceWriter.WriteEmbeddedResourceToDisk(resourcePath, path);
        }
        #endregion
    }
}
