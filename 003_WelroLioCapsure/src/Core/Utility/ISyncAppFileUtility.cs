/*
 * Resolves file system paths for the sync app: options files for the app or device set, the
 * folders named by SpecialSyncAppFolders, and per-FileTypes subfolders of those folders. The
 * Ensure methods and the ensureExists overload can create the folder they return. One method
 * writes an embedded resource into a special folder and returns a bool.
 */
using WelroLio.Capsure.SyncWebService;

namespace WelroLio.Capsure.Core.Utility
{
    public enum SpecialSyncAppFolders
    {
        CacheRoot,
        SyncResources,
        DefaultSyncMeasurementOutput
    }

    /// <summary>
    /// Selects which options file GetOptionsFilePath returns: the app set or the device set.
    /// </summary>
    public enum SyncAppOptionSets
    {
        App,
        Device
    }

    public interface ISyncAppFileUtility
    {
        string GetOptionsFilePath( SyncAppOptionSets syncAppOptionSet );
        string GetDefaultSyncMeasurementOutputFilePath();
        string GetSpecialSyncAppFolder( SpecialSyncAppFolders specialAppFolder );
        /// <summary>
        /// The ensureExists flag chooses whether a missing folder is created before its path is
        /// returned.
        /// </summary>
        string GetSpecialSyncAppFolder( SpecialSyncAppFolders specialAppFolder, bool ensureExists );
        string EnsureSpecialSyncAppFolderSubdirExists( SpecialSyncAppFolders specialAppFolder, string dirName );
        string EnsureCacheRootSubdirExists( FileTypes fileType );
        string GetFolderNameForFileType( FileTypes fileType );
        string GetFileInSpecialSyncAppFolder( SpecialSyncAppFolders specialAppFolder, string fileName );
        string GetFileInSpecialSyncAppFolderSubDir( SpecialSyncAppFolders specialAppFolder, FileTypes fileType, string fileName );
        bool WriteEmbeddedResourceInSpecialSyncAppFolder( string resourcePath, SpecialSyncAppFolders specialAppFolder, string fileName );
    }
}
