/*
 * Runs a two-stage sync for one device: file info sync through the inner file info sync model and
 * then, for a full sync only, export of measurements to the configured path. CurrentSyncStep
 * tracks the stage, and each change to it raises a CurrentSyncStatus notification. Property
 * changes of the inner model also raise that notification. EndSync closes the run: it sets
 * LastSyncResult from the error collector, resets the step and invokes the action obtained from
 * PopSyncEndAction.
 */
using System;
using System.ComponentModel;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    [InjectedSingleton]
    public class FileInfoSyncAndExportMeasModel : BaseSyncModel, IFileInfoSyncAndExportMeasModel
    {
        private readonly IFileInfoSyncModel _fileInfoSyncModel;
        private readonly ISyncExportMeasurementsModel _syncExportMeasurementsModel;

        public FileInfoSyncAndExportMeasModel(ISyncDeviceStateTracker deviceStateTracker, ISimpleDelegateHolder delegateHolder, ISyncErrorCollector syncErrorCollector, IFileInfoSyncModel fileInfoSyncModel, ISyncExportMeasurementsModel syncExportMeasurementsModel)
            : base(deviceStateTracker, delegateHolder, syncErrorCollector)
        {
            _fileInfoSyncModel = fileInfoSyncModel;
            _syncExportMeasurementsModel = syncExportMeasurementsModel;
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            // Relays the inner model's property changes as this model's notifications, so its
            // progress text shows through CurrentSyncStatus. OnDispose removes this handler.
            _fileInfoSyncModel.PropertyChanged += OnFileInfoSyncModelPropertyChanged;
        }

        protected override void OnDispose()
        {
            _fileInfoSyncModel.PropertyChanged -= OnFileInfoSyncModelPropertyChanged;
        }

        private void OnFileInfoSyncModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifySyncStatusChanged();
        }

        public void BeginSync(FileInfoSyncTypes fileInfoSyncType, Action syncEndAction)
        {
            BeginSync(syncEndAction, () =>
            {
                if (IsLogInfoEnabled)
                {
                    Log.Info("--------- Starting FILE INFO SYNC AND MATCH EXPORT ---------");
                }
                SyncFileInfo(fileInfoSyncType);
            });
        }

        private void SyncFileInfo(FileInfoSyncTypes fileInfoSyncType)
        {
            CurrentSyncStep = SyncSteps.SyncFileInfo;
            // A full sync chains into the measurement export; any other type ends straight after
            // file info sync. FullFileInfoSync runs SyncFileInfo, then ExportAutoMeasurements,
            // then EndSync.
            var syncCompletedAction = fileInfoSyncType == FileInfoSyncTypes.FullFileInfoSync ? (Action)ExportAutoMeasurements : EndSync;
            _fileInfoSyncModel.BeginSync(fileInfoSyncType, syncCompletedAction);
        }

        private void ExportAutoMeasurements()
        {
            // When CanContinueSync reports false, no export starts and EndSync is not called from
            // here.
            if (!CanContinueSync())
            {
                return;
            }

            CurrentSyncStep = SyncSteps.ExportAutoMeasurements;
            BeginExportToConfiguredPath(SyncDeviceId, EndSync);
        }

        /// <summary>
        /// Only logs and delegates, and leaves CurrentSyncStep untouched.
        /// </summary>
        public void BeginExportToConfiguredPath(string deviceId, Action exportCompletedAction)
        {
            if (IsLogInfoEnabled)
            {
                Log.Info("Exporting measurements to configured path ...");
            }
            _syncExportMeasurementsModel.BeginExportToConfiguredPath(deviceId, exportCompletedAction);
        }

        public WelroLio.Core.ColorObjects.Palette LastExportedPalette => _syncExportMeasurementsModel.LastExportedPalette;

        protected override void EndSync()
        {
            // LastSyncResult is already set when the step reset below raises its notifications.
            LastSyncResult = _syncErrorCollector.HasErrors ? SyncResults.FinishedWithError : SyncResults.FinishedWithSuccess;
            if (IsLogInfoEnabled)
            {
                Log.InfoFormat("--------- Ending FILE INFO SYNC AND MATCH EXPORT with status of [{0}] ---------", LastSyncResult);
            }
            // Resetting to NotStarted notifies IsSyncInProgress before the end action is handed to
            // the delegate helper.
            CurrentSyncStep = SyncSteps.NotStarted;
            var syncEndAction = PopSyncEndAction();
            DelegateHelper.BeginInvoke(syncEndAction);
        }

        public override bool IsSyncInProgress => CurrentSyncStep != SyncSteps.NotStarted;

        private SyncSteps _currentSyncStep;
        private SyncSteps CurrentSyncStep
        {
            get { return _currentSyncStep; }
            set
            {
                _currentSyncStep = value;
                NotifySyncStatusChanged();
            }
        }

        private void NotifySyncStatusChanged()
        {
            // IsSyncInProgress changes only on entering SyncFileInfo or on returning to
            // NotStarted. Moving to ExportAutoMeasurements leaves it true, so that notification is
            // skipped there.
            if (CurrentSyncStep == SyncSteps.SyncFileInfo || CurrentSyncStep == SyncSteps.NotStarted)
            {
                NotifyPropertyChanged("IsSyncInProgress");
            }
            NotifyPropertyChanged("CurrentSyncStatus");
        }

        public override string CurrentSyncStatus
        {
            get
            {
                switch (CurrentSyncStep)
                {
                    case SyncSteps.NotStarted:
                        return null;
                    case SyncSteps.SyncFileInfo:
                        // While file info sync runs, this shows the inner model's own status text
                        // and falls back to a generic processing message when that text is null.
                        return _fileInfoSyncModel.CurrentSyncStatus ?? Resources.FileInfoSyncModel_ProcessingProgress;
                    case SyncSteps.ExportAutoMeasurements:
                        return Resources.SyncModel_ExportingMeasurementsProgress;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// This method and the next pass straight through to the file info sync model and do not
        /// touch CurrentSyncStep.
        /// </summary>
        public void UpdateLocalCachedFilesList(string deviceId)
        {
            _fileInfoSyncModel.UpdateLocalCachedFilesList(deviceId);
        }

        public void UpdateNextSyncActionBasedOnLocalCache(string deviceId)
        {
            _fileInfoSyncModel.UpdateNextSyncActionBasedOnLocalCache(deviceId);
        }

        private enum SyncSteps
        {
            NotStarted,
            SyncFileInfo,
            ExportAutoMeasurements
        }
    }
}
