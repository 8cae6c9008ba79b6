/*
 * Maps each SpecialAppFolder value to a path under one of three roots. These are the machine-wide
 * common data folder for the company, the common data folder for company\title, and the user's
 * ApplicationData folder for company\title. A few values map instead to folders beside the
 * installed application. A child folder is built by calling the method again for its root and
 * passing ensureExists down, so the root and the child are created together when asked. Subclasses
 * supply the company name and title.
 */
using System;
using System.Windows;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
    public abstract class AppFileUtilityBase
    {
        /// <summary>
        /// Folder-name pieces joined onto the roots below. The ones that contain a backslash reach
        /// two levels down.
        /// </summary>
        private const string Illuminants = "AmbientMeasurements";
        private const string SystemPalettes = "Resources\\Fandecks";
        private const string Bridge = "Bridge";
        private const string User = "User";
        private const string Images = "Images";
        private const string Received = "Received";
        private const string Logs = "Logs";
        private const string ZenviraLive = "ZenviraLive";
        private const string ZenviraLiveCache = "ZenviraLiveCache";
        private const string ConflictPalettes = @"PlugIn Data\LibraryBackup";
        private const string Backup = "Backup";
        private const string Device = "Device";
        private const string DropBox = "DropBox";
        private const string AudioTags = "AudioTags";
        private const string PresetBridgePalettes = @"Resources\Bridge Palettes";
        private const string DefaultImages = @"Resources\Default Images";

        /// <summary>
        /// Shared with subclasses, which join file names onto folders resolved here.
        /// </summary>
        protected readonly IFileUtility _fileUtility;

        protected AppFileUtilityBase(IFileUtility fileUtility)
        {
            _fileUtility = fileUtility;
        }

        /// <summary>
        /// The third argument to CombinePath carries ensureExists in every case that honours it.
        /// For example, Logs with company C and title T gives ApplicationData\C\T\Logs, and both
        /// the root and Logs are created when ensureExists is true. Any value not listed throws
        /// ArgumentException.
        /// </summary>
        protected string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, string companyName, string appTitle, bool ensureExists = true)
        {
            // A relative company\title piece, joined without creating anything; only the roots
            // below make it absolute.
            var appDataFolder = _fileUtility.CombinePath(companyName, appTitle, false);

            switch (specialAppFolder)
            {
                case SpecialAppFolder.CompanyDataRootCommon:
                    // This company-only root leaves out the title, so every title of the company
                    // shares it.
                    string commonCompanyDataFolderPath = _fileUtility.CombinePath(_fileUtility.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData), companyName, ensureExists);
                    return commonCompanyDataFolderPath;
                
                case SpecialAppFolder.AppDataRootCommon:
                    string commonAppDataFolderPath = _fileUtility.CombinePath(_fileUtility.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData), appDataFolder, ensureExists);
                    return commonAppDataFolderPath;

                case SpecialAppFolder.AppDataRootUser:
                    return _fileUtility.CombinePath(_fileUtility.GetSpecialFolder(Environment.SpecialFolder.ApplicationData), appDataFolder, ensureExists);
                
                case SpecialAppFolder.IlluminantFolderWatcher:
                    // The illuminant folder sits under the company-wide root, not under the
                    // per-title user root.
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.CompanyDataRootCommon, companyName, appTitle, ensureExists), Illuminants, ensureExists);

                case SpecialAppFolder.BridgePalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), Bridge, ensureExists);

                case SpecialAppFolder.Images:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), Images, ensureExists);

                case SpecialAppFolder.UserPalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), User, ensureExists);

                case SpecialAppFolder.DownloadedPalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), Received, ensureExists);

                case SpecialAppFolder.Logs:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), Logs, ensureExists);

                case SpecialAppFolder.ZenviraLive:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), ZenviraLive, ensureExists);

                case SpecialAppFolder.ZenviraLiveCache:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), ZenviraLiveCache, ensureExists);

                case SpecialAppFolder.ConflictPalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), ConflictPalettes, ensureExists);

                case SpecialAppFolder.DevicePalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), Device, ensureExists);

                case SpecialAppFolder.FolderWatcherDropBox:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), DropBox, ensureExists);

                case SpecialAppFolder.AudioTags:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, ensureExists), AudioTags, ensureExists);

                // backup folders are never ensured
                case SpecialAppFolder.BridgePalettesBackup:
                    // The backup name is the base name plus Backup, so User gives UserBackup, a
                    // sibling of the live folder.
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, false), Bridge + Backup, false);

                case SpecialAppFolder.UserPalettesBackup:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, false), User + Backup, false);

                case SpecialAppFolder.DevicePalettesBackup:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, companyName, appTitle, false), Device + Backup, false);

                case SpecialAppFolder.PresetBridgePalettes:
                    // Folders beside the installed application ignore the company, the title and
                    // ensureExists.
                    return _fileUtility.GetPathRelativeToApp(PresetBridgePalettes);

                case SpecialAppFolder.DefaultImages:
                    return _fileUtility.GetPathRelativeToApp(DefaultImages);

                case SpecialAppFolder.SystemPalettes:
                    return _fileUtility.GetPathRelativeToApp(SystemPalettes);

                default:
                    throw new ArgumentException("specialAppFolder");
            }
        }

        protected string EnsureSpecialAppFolderSubdirExists(string rootPath, string dirName)
        {
            // Joins the path without creating it, then creates the folder and returns what
            // EnsureDirectoryExists gives back.
            string fullPath = _fileUtility.CombinePath(rootPath, dirName, false);
            return _fileUtility.EnsureDirectoryExists(fullPath);
        }
    }
}
