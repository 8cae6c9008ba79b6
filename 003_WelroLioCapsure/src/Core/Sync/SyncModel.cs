using System;
using System.ComponentModel;
using WelroLio.Capsure.Core.Device;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Runs the sync jobs of the sync screen for the active device, each collecting its own errors: the file info sync
    /// with the export of the device's measurements, and the full sync. The full sync is that same file info sync and
    /// export; downloading files to the device, the later step, has no model in the plug-in, so no file is downloaded
    /// and the device is never restarted.
    /// </summary>
    [InjectedSingleton]
    public class SyncModel : BaseSyncModel, ISyncModel
    {
        private readonly IFileInfoSyncAndExportMeasModel _fileInfoSyncAndExportMeasModel;
        private bool _isSyncInProgress;

        public SyncModel(ISyncDeviceStateTracker deviceStateTracker, ISimpleDelegateHolder delegateHolder, ISyncErrorCollector syncErrorCollector, IFileInfoSyncAndExportMeasModel fileInfoSyncAndExportMeasModel)
            : base(deviceStateTracker, delegateHolder, syncErrorCollector)
        {
            _fileInfoSyncAndExportMeasModel = fileInfoSyncAndExportMeasModel;
            var notifyingModel = _fileInfoSyncAndExportMeasModel as INotifyPropertyChanged;
            if (notifyingModel != null)
            {
                notifyingModel.PropertyChanged += OnFileInfoSyncAndExportMeasModelPropertyChanged;
            }
        }

        private void OnFileInfoSyncAndExportMeasModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSyncStatus")
            {
                NotifyPropertyChanged("CurrentSyncStatus");
            }
        }

        public void BeginFileInfoSyncAndExport(Action syncEndAction)
        {
            BeginSyncFor(SyncErrorGroupTypes.FileInfoSync, syncEndAction);
        }

        public void BeginFullSync(Action syncEndAction)
        {
            BeginSyncFor(SyncErrorGroupTypes.FullSync, syncEndAction);
        }

        private void BeginSyncFor(SyncErrorGroupTypes syncErrorGroupType, Action syncEndAction)
        {
            _syncErrorCollector.ClearAndCollectErrorsFor(syncErrorGroupType);
            BeginSync(syncEndAction, () =>
            {
                LastSyncDeviceId = SyncDeviceId;
                SetIsSyncInProgress(true);
                _fileInfoSyncAndExportMeasModel.BeginSync(FileInfoSyncTypes.FullFileInfoSync, EndSync);
            });
        }

        protected override void EndSync()
        {
            LastFileInfoSyncResult = _fileInfoSyncAndExportMeasModel.LastSyncResult;
            LastSyncResult = _syncErrorCollector.HasErrors ? SyncResults.FinishedWithError : SyncResults.FinishedWithSuccess;
            Log.InfoFormat("Sync of device [{0}] ended with [{1}].", LastSyncDeviceId, LastSyncResult);
            SetIsSyncInProgress(false);
            DelegateHelper.BeginInvoke(PopSyncEndAction());
        }

        public SyncResults LastFileInfoSyncResult { get; private set; }

        public string LastSyncDeviceId { get; private set; }

        public bool IsExpectingDeviceDisconnection => false;

        public override bool IsSyncInProgress => _isSyncInProgress;

        private void SetIsSyncInProgress(bool value)
        {
            _isSyncInProgress = value;
            NotifyPropertyChanged("IsSyncInProgress");
            NotifyPropertyChanged("CurrentSyncStatus");
        }

        public override string CurrentSyncStatus => IsSyncInProgress ? _fileInfoSyncAndExportMeasModel.CurrentSyncStatus : null;

        public bool ShowFileDownloadProgress => false;

        public FileInfoItem CurrentlyDownloadingFile => null;
    }
}
