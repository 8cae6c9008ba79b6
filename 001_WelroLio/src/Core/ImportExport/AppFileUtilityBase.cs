/*
 * Maps each SpecialAppFolder value to a path for derived app file utilities. Shared data sits
 * under the common application-data AlraLio folder, and preset resources resolve relative to the
 * application's own location. Most per-user cases call the method recursively for AppDataRootUser
 * and pass ensureExists down. The backup and app-relative cases pass false or skip it, so they
 * create nothing.
 */
using System;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    public abstract class AppFileUtilityBase
    {
        /// <summary>
        /// Root folder name shared by the common data tree and the per-user data tree.
        /// </summary>
        private const string AlraLio = @"AlraLio";

        private const string Illuminants = @"i1G2\Illuminants";
        private const string SystemPalettes = @"Resources\System Palettes";
        private const string BridgePalettes = @"Resources\Bridge Palettes";
        private const string DefaultImages = @"Resources\Default Images";

        private const string User = @"User";
        private const string Backup = @"Backup";
        private const string Bridge = @"Bridge";
        private const string Images = @"Images";
        private const string DropBox = @"DropBox";
        private const string Device = @"Device";
        private const string AudioTags = @"AudioTags";

        /// <summary>
        /// Exposed to derived classes for their own path and file operations.
        /// </summary>
        protected readonly IFileUtility _fileUtility;

        protected AppFileUtilityBase(IFileUtility fileUtility)
        {
            _fileUtility = fileUtility;
        }

        /// <summary>
        /// User folders sit under ApplicationData\AlraLio\&lt;appTitle&gt;, for example
        /// …\AlraLio\&lt;appTitle&gt;\Bridge. ensureExists creates each level as the path is
        /// built.
        /// </summary>
        protected string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, string appTitle, bool ensureExists)
        {
            // Relative AlraLio\<appTitle> segment, which the two AppDataRoot cases join onto the
            // common or user data root.
            string appProductName = _fileUtility.CombinePath(AlraLio, appTitle);
            switch (specialAppFolder)
            {
                // The common root leaves out appTitle, so every app title resolves to the same
                // folder.
                case SpecialAppFolder.AlraLioDataRootCommon:
                    return _fileUtility.CombinePath(
                        _fileUtility.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData), AlraLio, ensureExists);
                // For example, appTitle X gives <CommonApplicationData>\AlraLio\X.
                case SpecialAppFolder.AppDataRootCommon:
                    return _fileUtility.CombinePath(
                        _fileUtility.GetSpecialFolder(Environment.SpecialFolder.CommonApplicationData), appProductName, ensureExists);
                case SpecialAppFolder.AppDataRootUser:
                    return _fileUtility.CombinePath(
                        _fileUtility.GetSpecialFolder(Environment.SpecialFolder.ApplicationData), appProductName, ensureExists);

                case SpecialAppFolder.IlluminantFolderWatcher:
                    // Illuminants live under the shared AlraLio root, not the per-app folder.
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AlraLioDataRootCommon, appTitle, ensureExists), Illuminants, ensureExists);

                case SpecialAppFolder.BridgePalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, ensureExists), Bridge, ensureExists);
                // A backup folder is named by appending Backup to the folder name, for example
                // BridgeBackup, and sits next to Bridge.
                case SpecialAppFolder.BridgePalettesBackup:
                    // backup never ensured
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, false), @"Bridge" + Backup, false);

                case SpecialAppFolder.DevicePalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, ensureExists), Device, ensureExists);
                case SpecialAppFolder.DevicePalettesBackup:
                    // backup never ensured
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, false), @"Device" + Backup, false);

                case SpecialAppFolder.UserPalettes:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, ensureExists), User, ensureExists);
                // Like the other backups, this passes false at both levels, so the caller's
                // ensureExists is ignored.
                case SpecialAppFolder.UserPalettesBackup:
                    return
                        _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, false), @"User" + Backup, false);

                case SpecialAppFolder.FolderWatcherDropBox:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, ensureExists), DropBox, ensureExists);
                case SpecialAppFolder.Images:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, ensureExists), Images, ensureExists);

                case SpecialAppFolder.AudioTags:
                    return _fileUtility.CombinePath(GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser, appTitle, ensureExists), AudioTags, ensureExists);


                // Preset resources resolve relative to the application and ignore both appTitle
                // and ensureExists.
                case SpecialAppFolder.PresetBridgePalettes:
                    return _fileUtility.GetPathRelativeToApp(BridgePalettes);
                case SpecialAppFolder.DefaultImages:
                    return _fileUtility.GetPathRelativeToApp(DefaultImages);
                case SpecialAppFolder.SystemPalettes:
                    return _fileUtility.GetPathRelativeToApp(SystemPalettes);

                default:
                    // Values not handled above throw ArgumentException, with the parameter name as
                    // its message.
                    throw new ArgumentException(@"specialAppFolder");
            }
        }

        protected string EnsureSpecialAppFolderSubdirExists(string rootPath, string dirName)
        {
            // Joins dirName onto a root that has already been resolved and returns whatever
            // EnsureDirectoryExists returns for that path.
            string path = _fileUtility.CombinePath(rootPath, dirName);
            return _fileUtility.EnsureDirectoryExists(path);
        }
    }
}
