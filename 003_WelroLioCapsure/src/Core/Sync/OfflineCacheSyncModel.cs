/*
 * Asks the user for an archive path, then either compresses the cache folder into it or extracts
 * it next to that folder, showing progress through IsSyncInProgress and a backup or restore status
 * text. The error list is cleared under the offline cache group before the dialog opens, so even a
 * cancel leaves an empty list. A cancelled dialog sets Cancelled and queues the end action
 * directly without calling BeginSync; otherwise BeginSync holds the end action until EndSync pops
 * it from the compressor's callback.
 */
using System;
using System.IO;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Properties;
using WelroLio.Capsure.UI;
using WelroLio.Core.Compression;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Backs the offline cache of sync files up into an archive the user chooses, or restores it from one. A cancelled
    /// choice ends as Cancelled; a failed restore is collected as an error.
    /// </summary>
    [InjectedSingleton]
    public class OfflineCacheSyncModel : BaseSyncModel, IOfflineCacheSyncModel
    {
        public const string CacheFolderName = "SyncCache";

        private readonly IOfflineCacheSyncDialogShower _offlineCacheSyncDialogShower;
        private readonly IFolderCompressor _folderCompressor;
        private readonly IAppFileUtility _appFileUtility;
        private bool _isSyncInProgress;
        private bool _isBackup;

        public OfflineCacheSyncModel(ISyncDeviceStateTracker deviceStateTracker, ISimpleDelegateHolder delegateHolder, ISyncErrorCollector syncErrorCollector, IOfflineCacheSyncDialogShower offlineCacheSyncDialogShower, IFolderCompressor folderCompressor, IAppFileUtility appFileUtility)
            : base(deviceStateTracker, delegateHolder, syncErrorCollector)
        {
            _offlineCacheSyncDialogShower = offlineCacheSyncDialogShower;
            _folderCompressor = folderCompressor;
            _appFileUtility = appFileUtility;
        }

        private string CacheFolder
        {
            // Creates the folder if it is missing on each read, so a backup always has an existing
            // folder to compress.
            get { return Directory.CreateDirectory(Path.Combine(_appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser), CacheFolderName)).FullName; }
        }

        public void BeginCacheSync(bool isBackup, Action syncEndAction)
        {
            _syncErrorCollector.ClearAndCollectErrorsFor(SyncErrorGroupTypes.OfflineCacheSync);
            // A backup asks where to save the archive; a restore asks which archive to open.
            var archiveFilePath = isBackup ? _offlineCacheSyncDialogShower.GetSaveCacheArchiveFilePath() : _offlineCacheSyncDialogShower.GetOpenCacheArchiveFilePath();
            if (archiveFilePath == null)
            {
                LastSyncResult = SyncResults.Cancelled;
                DelegateHelper.BeginInvoke(syncEndAction);
                return;
            }
            // Kept for CurrentSyncStatus, which chooses the backup or restore text from it.
            _isBackup = isBackup;
            BeginSync(syncEndAction, () =>
            {
                SetIsSyncInProgress(true);
                if (isBackup)
                {
                    // EndSync is the completion callback itself, so a backup ends as a success
                    // unless an error was collected some other way.
                    _folderCompressor.BeginCompress(CacheFolder, archiveFilePath, null, EndSync);
                }
                else
                {
                    // Extracts into the parent of the cache folder, not into the folder itself.
                    _folderCompressor.BeginDecompress(archiveFilePath, Path.GetDirectoryName(CacheFolder), isRestored =>
                    {
                        if (!isRestored)
                        {
                            // A failed restore is collected here before EndSync, so the result
                            // becomes FinishedWithError.
                            _syncErrorCollector.AddGeneralError(Resources.OfflineCacheSyncModel_RestoreFailed);
                        }
                        EndSync();
                    });
                }
            });
        }

        protected override void EndSync()
        {
            // Any error in the collector, which was cleared at the start of BeginCacheSync, makes
            // the result FinishedWithError.
            LastSyncResult = _syncErrorCollector.HasErrors ? SyncResults.FinishedWithError : SyncResults.FinishedWithSuccess;
            SetIsSyncInProgress(false);
            DelegateHelper.BeginInvoke(PopSyncEndAction());
        }

        private void SetIsSyncInProgress(bool value)
        {
            _isSyncInProgress = value;
            // Both properties depend on the flag, so both are announced.
            NotifyPropertyChanged("IsSyncInProgress");
            NotifyPropertyChanged("CurrentSyncStatus");
        }

        public override bool IsSyncInProgress => _isSyncInProgress;

        public override string CurrentSyncStatus
        {
            get
            {
                // Gives null whenever the model is idle, including after a sync has finished, so
                // the screen clears its status text.
                if (!IsSyncInProgress)
                {
                    return null;
                }
                return _isBackup ? Resources.OfflineCacheSyncModel_BackupProgress : Resources.OfflineCacheSyncModel_RestoreProgress;
            }
        }

        /// <summary>
        /// This model downloads no files, so it never shows download progress or a current file.
        /// </summary>
        public bool ShowFileDownloadProgress => false;

        public FileInfoItem CurrentlyDownloadingFile => null;
    }
}
