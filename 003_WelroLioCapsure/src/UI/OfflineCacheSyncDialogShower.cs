using System.Linq;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Config;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// Asks where the offline cache archive is written to (backup) or read from (restore); null when cancelled.
    /// </summary>
    [InjectedSingleton]
    public class OfflineCacheSyncDialogShower : IOfflineCacheSyncDialogShower
    {
        private readonly ITimedSyncDialogShower _timedSyncDialogShower;

        public OfflineCacheSyncDialogShower(ITimedSyncDialogShower timedSyncDialogShower)
        {
            _timedSyncDialogShower = timedSyncDialogShower;
        }

        public string GetSaveCacheArchiveFilePath()
        {
            // A null result means the dialog was cancelled, and it is passed on as a null path.
            var result = _timedSyncDialogShower.ShowTopMostFileSaveDialog(Resources.OfflineCacheSyncDialogShower_BackupTitle, Resources.OfflineCacheSyncDialogShower_FileFilter, Resources.OfflineCacheSyncDialogShower_DefaultFileName, 0);
            return result != null ? result.FilePath : null;
        }

        public string GetOpenCacheArchiveFilePath()
        {
            // Multi-select is off, so the first path is the chosen one. A null array (cancelled)
            // or an empty one both give null.
            var filePaths = _timedSyncDialogShower.ShowTopMostFileOpenDialog(Resources.OfflineCacheSyncDialogShower_RestoreTitle, Resources.OfflineCacheSyncDialogShower_FileFilter, false, 0);
            return filePaths != null ? filePaths.FirstOrDefault() : null;
        }
    }
}
