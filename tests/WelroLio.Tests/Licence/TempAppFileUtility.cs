/*
 * Puts every path the program asks for under one unique temporary root, removed with all its
 * contents by Dispose. Special folders become subfolders named after the enum value. The options,
 * trial and licence files sit at the root under fixed names. The palette and update paths are
 * plain settable properties that stay null unless a test assigns them.
 */
using System;
using System.IO;
using WelroLio.Core.Config;

namespace WelroLio.Tests.Licence
{
    /// <summary>
    /// The program's files (licence, trial, options) in a fresh temporary folder, so tests never touch this machine's.
    /// </summary>
    public sealed class TempAppFileUtility : IAppFileUtility, IDisposable
    {
        public TempAppFileUtility()
        {
            // The "N" format gives the GUID as 32 hex digits without hyphens, so each instance
            // gets a folder of its own, even when tests run side by side.
            Root = Path.Combine(Path.GetTempPath(), "WelroLioTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, string companyName = null, bool ensureExists = true)
        {
            // The enum value's name becomes the subfolder name. companyName plays no part in the
            // path.
            var folder = Path.Combine(Root, specialAppFolder.ToString());
            // With ensureExists false, the path is returned without creating the folder.
            if (ensureExists)
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>
        /// Goes through the default ensureExists of true, so the folder exists before the file path
        /// is returned.
        /// </summary>
        public string GetFileInSpecialAppFolder(SpecialAppFolder specialAppFolder, string fileName) =>
            Path.Combine(GetSpecialAppFolder(specialAppFolder), fileName);

        /// <summary>
        /// Nothing here initialises these: they stay null until a test sets them.
        /// </summary>
        public string SystemPalettesFolderPath { get; set; }
        public string BridgePalettesFolderPath { get; set; }
        public string DownloadedPalettesFolderPath { get; set; }
        public string UserPalettesFolderPath { get; set; }
        public string ConflictPalettesPath { get; set; }
        public string CachedUpdatesFilePath { get; set; }
        public string AppliedUpdatesFilePath { get; set; }

        public string GetCommonOptionsFilePath() => Path.Combine(Root, "app_options.xml");
        public string GetUserOptionsFilePath() => Path.Combine(Root, "user_options.xml");
        /// <summary>
        /// The trial and licence files lie directly under Root, not in a special folder.
        /// </summary>
        public string GetTrialDataFilePath() => Path.Combine(Root, "WelroLio.trl");
        public string GetLicenseFilePath() => Path.Combine(Root, "WelroLio.lic");

        public void Dispose()
        {
            // Recursive, so the folder is deleted together with everything the program wrote into
            // it.
            Directory.Delete(Root, true);
        }
    }
}
