/*
 * Resolves where the app keeps its files. This covers the palette folders of each kind, the common
 * and user option files, the trial and license files, the update records, and files inside
 * well-known app folders.
 */
namespace WelroLio.Core.Config
{
    public interface IAppFileUtility
    {
        /// <summary>
        /// Get path to a well-known application folder in person filesystem, optionally
        /// also guaranteeing folder actually exists.
        /// </summary>
        string GetSpecialAppFolder(SpecialAppFolder specialAppFolder, string companyName = null, bool ensureExists = true);

        /// <summary>
        /// The palette folder paths have setters, so each kind can be pointed at its own location
        /// after startup.
        /// </summary>
        string SystemPalettesFolderPath { get; set; }

        string BridgePalettesFolderPath { get; set; }

        string DownloadedPalettesFolderPath { get; set; }

        string UserPalettesFolderPath { get; set; }

        string ConflictPalettesPath { get; set; }

        string GetCommonOptionsFilePath();

        string GetUserOptionsFilePath();

        string GetTrialDataFilePath();

        string GetLicenseFilePath();

        /// <summary>
        /// Gives the path of a named file inside one of the SpecialAppFolder locations.
        /// </summary>
        string GetFileInSpecialAppFolder(SpecialAppFolder specialAppFolder, string fileName);

        /// <summary>
        /// Cached and applied updates are kept in two separate files, and both paths can be set.
        /// </summary>
        string CachedUpdatesFilePath { get; set; }

        string AppliedUpdatesFilePath { get; set; }

    }
}
