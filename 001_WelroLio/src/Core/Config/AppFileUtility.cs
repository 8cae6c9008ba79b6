/*
 * Resolves the application's data folders and its option, license and update file paths from the
 * company name and title held by the app-level model. On first read, each folder property resolves
 * through the base class's special-folder mapping, which also makes sure the folder exists, and
 * caches the result. Each setter replaces the cached path, and setting null makes the next read
 * resolve it again. File paths are joined onto a resolved folder without creating the file.
 */
using System.Windows;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class AppFileUtility : AppFileUtilityBase, IAppFileUtility
    {
        private const string AppOptionsFileName = "app_options.xml";
        private const string UserOptionsFileName = "user_options.xml";
        private readonly IAppLevelModel _appLevelModel;

        private string _systemPalettesFolderPath;
        /// <summary>
        /// SystemPalettes maps to a folder beside the installed application, so it is the same for
        /// every user.
        /// </summary>
        public string SystemPalettesFolderPath
        {
            get { return _systemPalettesFolderPath ?? (_systemPalettesFolderPath = GetSpecialAppFolder(SpecialAppFolder.SystemPalettes, _appLevelModel.CompanyName, _appLevelModel.Title)); }
            set { _systemPalettesFolderPath = value; }
        }

        private string _bridgePalettesFolderPath;
        public string BridgePalettesFolderPath
        {
            get { return _bridgePalettesFolderPath ?? (_bridgePalettesFolderPath = GetSpecialAppFolder(SpecialAppFolder.BridgePalettes, _appLevelModel.CompanyName, _appLevelModel.Title)); }
            set { _bridgePalettesFolderPath = value; }
        }

        private string _socialPalettesFolderPath;
        public string DownloadedPalettesFolderPath
        {
            get { return _socialPalettesFolderPath ?? (_socialPalettesFolderPath = GetSpecialAppFolder(SpecialAppFolder.DownloadedPalettes, _appLevelModel.CompanyName, _appLevelModel.Title)); }
            set { _socialPalettesFolderPath = value; }
        }

        private string _userPalettesFolderPath;
        public string UserPalettesFolderPath
        {
            get { return _userPalettesFolderPath ?? (_userPalettesFolderPath = GetSpecialAppFolder(SpecialAppFolder.UserPalettes, _appLevelModel.CompanyName, _appLevelModel.Title)); }
            set { _userPalettesFolderPath = value; }
        }

        private string _conflictPalettesPath;

        public string ConflictPalettesPath
        {
            get { return _conflictPalettesPath ?? (_conflictPalettesPath = GetSpecialAppFolder(SpecialAppFolder.ConflictPalettes, _appLevelModel.CompanyName, _appLevelModel.Title)); }
            set { _conflictPalettesPath = value; }
        }

        public AppFileUtility(IFileUtility fileUtility, IAppLevelModel appLevelModel) : base(fileUtility)
        {
            _appLevelModel = appLevelModel;
        }

        /// <summary>
        /// A null company name falls back to the model's, and the title always comes from the
        /// model. The property getters pass the title themselves and so call the base overload,
        /// which is given it directly.
        /// </summary>
        public string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, string companyName = null, bool ensureExists = true)
        {
            return GetSpecialAppFolder(specialAppFolder, companyName ?? _appLevelModel.CompanyName, _appLevelModel.Title, ensureExists);
        }

        public string GetCommonOptionsFilePath()
        {
            // Passes false, so the options root is not created just to build this path; the same
            // holds for the user options path.
            return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootCommon, null, false), AppOptionsFileName, false);
        }

        public string GetUserOptionsFilePath()
        {
            return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, null, false), UserOptionsFileName, false);
        }

        public string GetTrialDataFilePath()
        {
            // Trial and license files sit in the company-wide common folder, which is created if
            // missing. They are named from the app's URL abbreviation, with .trl or .lic added.
            return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.CompanyDataRootCommon), LicensingBaseFileName + ".trl", false);
        }

        public string GetLicenseFilePath()
        {
            return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.CompanyDataRootCommon), LicensingBaseFileName + ".lic", false);
        }

        public string GetFileInSpecialAppFolder(SpecialAppFolder specialAppFolder, string fileName)
        {
            // The folder is created if missing; the file name is only joined on.
            return _fileUtility.CombinePath(GetSpecialAppFolder(specialAppFolder), fileName, false);
        }

        private string _cachedUpdatesFilePath;
        public string CachedUpdatesFilePath
        {
            get
            {
                // Resolves to a folder under the user app-data root and is cached like the palette
                // folders; the applied-updates path works the same way.
                return _cachedUpdatesFilePath ?? (_cachedUpdatesFilePath = GetSpecialAppFolder(SpecialAppFolder.ZenviraLiveCache, _appLevelModel.CompanyName, _appLevelModel.Title));
            }
            set { _cachedUpdatesFilePath = value; }
        }

        private string _appliedUpdatesFilePath;
        public string AppliedUpdatesFilePath
        {
            get
            {
                return _appliedUpdatesFilePath ?? (_appliedUpdatesFilePath = GetSpecialAppFolder(SpecialAppFolder.ZenviraLive, _appLevelModel.CompanyName, _appLevelModel.Title));
            }
            set { _appliedUpdatesFilePath = value; }
        }

        private string LicensingBaseFileName
        {
            get
            {
                // Read from the model on each use, not cached.
                return _appLevelModel.AppLevelUrlAbbreviation;
            }
        }
    }
}
