/*
 * Runs a two-step sync with the sync service for the device that was active when the sync began:
 * it opens a session if none is open for that device, then fetches the files the service lists.
 * Each step sets CurrentSyncStep, which raises change events for IsSyncInProgress and
 * CurrentSyncStatus so the screen shows that step's progress text. Every path ends in EndSync,
 * which takes the result from the error collector, goes back to NotStarted and queues the end
 * action held since BeginSync. The two public cache helpers can also be called on their own.
 */
using System;
using System.IO;
using System.Linq;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Core.WebService;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// The file info step of a sync: opens the device's session with the sync service (with the device's security
    /// key) and takes the list of files the service has for the device into the file info model. A refused session or
    /// a failed request is collected as an error and ends the step.
    /// </summary>
    [InjectedSingleton]
    public class FileInfoSyncModel : BaseSyncModel, IFileInfoSyncModel
    {
        private readonly ISyncWebServiceModel _syncWebServiceModel;
        private readonly IFileInfoModel _fileInfoModel;
        private SyncSteps _currentSyncStep;

        public FileInfoSyncModel(ISyncDeviceStateTracker deviceStateTracker, ISimpleDelegateHolder delegateHolder, ISyncErrorCollector syncErrorCollector, ISyncWebServiceModel syncWebServiceModel, IFileInfoModel fileInfoModel)
            : base(deviceStateTracker, delegateHolder, syncErrorCollector)
        {
            _syncWebServiceModel = syncWebServiceModel;
            _fileInfoModel = fileInfoModel;
        }

        public void BeginSync(FileInfoSyncTypes fileInfoSyncType, Action syncEndAction)
        {
            BeginSync(syncEndAction, OpenSession);
        }

        private void OpenSession()
        {
            // A session already open for this device skips straight to the file list, so
            // OpenSession is never shown as the step in that case.
            if (_syncWebServiceModel.IsSessionOpenForDeviceId(SyncDeviceId))
            {
                GetAvailableFiles();
                return;
            }
            CurrentSyncStep = SyncSteps.OpenSession;
            // The security key is read from the tracker at this point; the callback checks
            // CanContinueSync only on success, because a refused session ends the sync anyway.
            _syncWebServiceModel.BeginOpenSession(SyncDeviceId, _deviceStateTracker.ActiveDeviceSecurityKey, isOpen =>
            {
                if (!isOpen)
                {
                    _syncErrorCollector.AddGeneralError(Resources.FileInfoSyncModel_SessionRefused);
                    EndSync();
                }
                else if (CanContinueSync())
                {
                    GetAvailableFiles();
                }
            });
        }

        private void GetAvailableFiles()
        {
            CurrentSyncStep = SyncSteps.GetAvailableFiles;
            // The result is stored under SyncDeviceId, the device the sync began for.
            _syncWebServiceModel.BeginGetAvailableFiles(SyncDeviceId, (succeeded, files) =>
            {
                if (!succeeded)
                {
                    _syncErrorCollector.AddGeneralError(Resources.FileInfoSyncModel_AvailableFilesFailed);
                }
                else
                {
                    _fileInfoModel.SetOnlineFiles(SyncDeviceId, files);
                    // The online list becomes the available list as it is, and the local cache is
                    // then built from that, so these three calls must run in this order.
                    _fileInfoModel.SetSyncAvailableFiles(SyncDeviceId, _fileInfoModel.GetOnlineFiles(SyncDeviceId));
                    UpdateLocalCachedFilesList(SyncDeviceId);
                }
                EndSync();
            });
        }

        protected override void EndSync()
        {
            // Any error collected since the collector was last cleared makes the result
            // FinishedWithError, because this model does not clear the collector itself.
            LastSyncResult = _syncErrorCollector.HasErrors ? SyncResults.FinishedWithError : SyncResults.FinishedWithSuccess;
            CurrentSyncStep = SyncSteps.NotStarted;
            // PopSyncEndAction gives null when no end action is held.
            DelegateHelper.BeginInvoke(PopSyncEndAction());
        }

        private SyncSteps CurrentSyncStep
        {
            get { return _currentSyncStep; }
            set
            {
                _currentSyncStep = value;
                // Both properties are worked out from the step, so both are announced on each
                // change.
                NotifyPropertyChanged("IsSyncInProgress");
                NotifyPropertyChanged("CurrentSyncStatus");
            }
        }

        public override bool IsSyncInProgress => CurrentSyncStep != SyncSteps.NotStarted;

        public override string CurrentSyncStatus
        {
            get
            {
                switch (CurrentSyncStep)
                {
                    case SyncSteps.OpenSession:
                        return Resources.FileInfoSyncModel_OpenSessionProgress;
                    case SyncSteps.GetAvailableFiles:
                        return Resources.FileInfoSyncModel_GetAvailableFilesProgress;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The local cache holds the available files whose data file is on disk.
        /// </summary>
        public void UpdateLocalCachedFilesList(string deviceId)
        {
            // A file with no local path, or whose path no longer exists on disk, is left out of
            // the cache.
            var cachedFiles = _fileInfoModel.GetSyncAvailableFiles(deviceId).Where(file => file.LocalDataFilePath != null && File.Exists(file.LocalDataFilePath)).ToList();
            _fileInfoModel.SetLocalCachedFiles(deviceId, cachedFiles);
        }

        /// <summary>
        /// A file already in the local cache needs no sync action.
        /// </summary>
        public void UpdateNextSyncActionBasedOnLocalCache(string deviceId)
        {
            // Only files in the local cache are changed; every other file keeps its action.
            foreach (var file in _fileInfoModel.GetLocalCachedFiles(deviceId))
            {
                file.NextSyncAction = FileSyncActions.None;
            }
        }

        private enum SyncSteps
        {
            NotStarted,
            OpenSession,
            GetAvailableFiles
        }
    }
}
