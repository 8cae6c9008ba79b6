/*
 * Drives the device sync screen by listening to the device state tracker, the sync model and the
 * offline cache model, and turning their property changes into its own change notifications so
 * bound controls re-read status text and command state. When a device becomes usable it starts
 * either a full sync or only a file-list refresh. Each user command calls a model method that
 * takes a completion callback, and that callback shows collected errors or a result dialog. A
 * single gate, IsDeviceCommandPossible, combines an active device, no calibration and no running
 * sync, export or device command, and six of the commands use it as their CanExecute.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using log4net;
using WelroLio.Capsure.Core.Config;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Capsure.Core.WebService;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Models;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Capsure.Properties;
using WelroLio.UI.Command;
using WelroLio.UI.Models;

namespace WelroLio.Capsure.UI
{
    [InjectedSingleton]
    public class SyncProcessViewModel : ViewModelBase, ISyncProcessViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Both levels are read once when the type is initialised, so a later change to the
        /// logger's level does not affect these checks.
        /// </summary>
        private static readonly bool IsLogInfoEnabled = Log.IsInfoEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        private readonly ISyncDeviceStateTracker _deviceStateTracker;
        private readonly ISyncOptionsModel _syncOptionsModel;
        private readonly IDeviceFileLoader _deviceFileLoader;
        private readonly ISyncModel _syncModel;
        private readonly ISyncStatusBuilder _syncStatusBuilder;
        private readonly ITimedSyncDialogShower _timedSyncDialogShower;
        private readonly ISyncDialogShower _syncDialogShower;
        private readonly ISyncErrorViewShower _syncErrorViewShower;
        private readonly ISyncWebServiceModel _syncWebServiceModel;
        private readonly IFileImportExportOptionProvider _fileImportExportOptionProvider;
        private readonly ISyncExportMeasurementsModel _syncExportMeasurementsModel;
        private readonly IRegistrationViewModel _registrationViewModel;
        private readonly IHelpDocShower _helpDocShower;
        private readonly IDeviceCleanModel _deviceCleanModel;
        private readonly IOfflineCacheSyncModel _offlineCacheSyncModel;
        private readonly IAppQuitRequestTracker _appQuitRequestTracker;

        private ICommand _cleanDeviceCommand;
        /// <summary>
        /// Set around clean, upload and decompress calls; it is one of the three inputs to
        /// IsDeviceCommandInProgress.
        /// </summary>
        private bool _isProcessingDeviceCommand;
        private ICommand _uploadFanDeckCommand;
        private ICommand _decompressFileCommand;
        private ICommand _syncCommand;
        private ICommand _exportMeasurementsCommand;
        private ICommand _backUpOfflineCacheCommand;
        private ICommand _restoreOfflineCacheCommand;
        private ICommand _helpCommand;

        /// <summary>
        /// Subscribes to the collaborators' change events at construction, so this instance reacts
        /// to device and sync changes as soon as it exists.
        /// </summary>
        public SyncProcessViewModel(ISyncDeviceStateTracker deviceStateTracker, ISyncOptionsModel syncOptionsModel, IDeviceFileLoader deviceFileLoader, ISyncModel syncModel, ISyncStatusBuilder syncStatusBuilder, ITimedSyncDialogShower timedSyncDialogShower, ISyncDialogShower syncDialogShower, ISyncErrorViewShower syncErrorViewShower, ISyncWebServiceModel syncWebServiceModel, IFileImportExportOptionProvider fileImportExportOptionProvider, ISyncExportMeasurementsModel syncExportMeasurementsModel, IRegistrationViewModel registrationViewModel, IHelpDocShower helpDocShower, IDeviceCleanModel deviceCleanModel, IOfflineCacheSyncModel offlineCacheSyncModel, IAppQuitRequestTracker appQuitRequestTracker)
        {
            _deviceStateTracker = deviceStateTracker;
            _syncOptionsModel = syncOptionsModel;
            _deviceFileLoader = deviceFileLoader;
            _syncModel = syncModel;
            _syncStatusBuilder = syncStatusBuilder;
            _timedSyncDialogShower = timedSyncDialogShower;
            _syncDialogShower = syncDialogShower;
            _syncErrorViewShower = syncErrorViewShower;
            _syncWebServiceModel = syncWebServiceModel;
            _fileImportExportOptionProvider = fileImportExportOptionProvider;
            _syncExportMeasurementsModel = syncExportMeasurementsModel;
            _registrationViewModel = registrationViewModel;
            _helpDocShower = helpDocShower;
            _deviceCleanModel = deviceCleanModel;
            _offlineCacheSyncModel = offlineCacheSyncModel;
            _appQuitRequestTracker = appQuitRequestTracker;

            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _deviceStateTracker.PropertyChanged += OnDeviceStateTrackerPropertyChanged;
            _syncModel.PropertyChanged += OnSyncModelPropertyChanged;
            // The offline cache model shares the sync model's handler, so a change in either
            // model's IsSyncInProgress or CurrentSyncStatus refreshes the same properties here.
            _offlineCacheSyncModel.PropertyChanged += OnSyncModelPropertyChanged;
        }

        /// <summary>
        /// Removes exactly the handlers added in RegisterListeners; while a handler stays attached,
        /// the tracker and models keep a reference to this instance.
        /// </summary>
        protected override void OnDispose()
        {
            _deviceStateTracker.PropertyChanged -= OnDeviceStateTrackerPropertyChanged;
            _syncModel.PropertyChanged -= OnSyncModelPropertyChanged;
            _offlineCacheSyncModel.PropertyChanged -= OnSyncModelPropertyChanged;
        }

        /// <summary>
        /// Property names are matched as literal strings, so renaming them on the tracker would
        /// silently stop these reactions; all other names are ignored.
        /// </summary>
        private void OnDeviceStateTrackerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasActiveDevice")
            {
                if (IsLogDebugEnabled)
                {
                    Log.Debug("Checking whether can begin sync process after active device change ...");
                }
                CheckForActiveDevice();
            }
            else if (e.PropertyName == "IsActiveDeviceCalibrating")
            {
                // A calibration change only re-evaluates the gate and never starts a sync.
                NotifyIsDeviceCommandPossibleChanged();
            }
        }

        /// <summary>
        /// Has three outcomes: a usable device starts a sync or a refresh; no device, when the sync
        /// model is not expecting a disconnection, closes the online session; a device that is
        /// present but calibrating or busy only triggers notifications.
        /// </summary>
        public void CheckForActiveDevice()
        {
            if (IsDeviceCommandPossible)
            {
                BeginSyncOnDeviceConnection();
            }
            else if (!HasActiveDevice && !_syncModel.IsExpectingDeviceDisconnection)
            {
                if (IsLogInfoEnabled)
                {
                    Log.Info("Device is no longer available, so the associated online session will be closed.");
                }
                _syncWebServiceModel.BeginCloseCurrentSession();
            }
            // Runs in every branch, so the gate and status text are refreshed even when nothing
            // was started.
            NotifyIsDeviceCommandPossibleChanged();
        }

        private void BeginSyncOnDeviceConnection()
        {
            // The startup flag is honoured only once, because it is cleared below, so later
            // reconnections follow the saved auto-sync option alone.
            if (_syncOptionsModel.ShouldAutoSyncAtDeviceConnection || WasAutoSyncRequestedByStartupArg)
            {
                if (IsLogInfoEnabled)
                {
                    Log.Info("Device has become available, so starting full sync automatically ...");
                }
                WasAutoSyncRequestedByStartupArg = false;
                BeginSync();
            }
            else
            {
                if (IsLogInfoEnabled)
                {
                    Log.Info("Device has become available, but sync is not set to be automatic. Refreshing file list only ...");
                }
                BeginFileInfoSync();
            }
        }

        private void CloseOpenDialogs()
        {
            // Hides the error view before a new run so errors from the previous run are not left
            // on screen while the new one works.
            _syncDialogShower.HideErrorView();
        }

        private void BeginFileInfoSync()
        {
            CloseOpenDialogs();
            // The refresh runs asynchronously in the model; OnFileInfoSyncCompleted is its
            // completion callback.
            _syncModel.BeginFileInfoSyncAndExport(OnFileInfoSyncCompleted);
        }

        private void OnFileInfoSyncCompleted()
        {
            // Errors and warnings gathered during the refresh are shown only after it ends.
            if (_syncErrorViewShower.HasErrorsOrWarningsToShow)
            {
                _syncErrorViewShower.ShowErrorView();
            }
            NotifyIsDeviceCommandPossibleChanged();
        }

        private void OnSyncModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSyncInProgress")
            {
                NotifyIsDeviceCommandPossibleChanged();
            }
            else if (e.PropertyName == "CurrentSyncStatus")
            {
                NotifySyncStatusChanged();
            }
        }

        /// <summary>
        /// Status text depends on IsSyncInProgress and HasActiveDevice, so every gate notification
        /// also raises the status properties.
        /// </summary>
        private void NotifyIsDeviceCommandPossibleChanged()
        {
            NotifyPropertyChanged("IsSyncInProgress");
            NotifyPropertyChanged("IsDeviceCommandPossible");
            NotifyPropertyChanged("IsDeviceCommandInProgress");
            NotifySyncStatusChanged();
        }

        private void NotifySyncStatusChanged()
        {
            NotifyPropertyChanged("SyncStatus");
            NotifyPropertyChanged("SyncStatusDetailed");
            NotifyPropertyChanged("ShowFileDownloadProgress");
            NotifyPropertyChanged("CurrentlyDownloadingFile");
        }

        /// <summary>
        /// Reads the tracker's HasActiveDeviceId, while the change handler reacts to the tracker's
        /// "HasActiveDevice" notification.
        /// </summary>
        private bool HasActiveDevice
        {
            get
            {
                return _deviceStateTracker.HasActiveDeviceId;
            }
        }

        /// <summary>
        /// Looks up options by the current device id; GetStatusSync reads it only after confirming
        /// a device is active.
        /// </summary>
        private IDeviceSyncOptionSet ActiveDeviceOptions
        {
            get
            {
                return _syncOptionsModel.GetDeviceOptions(ActiveDeviceId);
            }
        }

        private string ActiveDeviceId
        {
            get
            {
                return _deviceStateTracker.ActiveDeviceId;
            }
        }

        public ICommand CleanDeviceCommand
        {
            get
            {
                // Created on first read and cached, so bindings always receive the same command
                // instance.
                return _cleanDeviceCommand ?? (_cleanDeviceCommand = new RelayCommand(BeginCleanDevice, CanCleanDevice));
            }
        }

        private bool CanCleanDevice()
        {
            return CanSync();
        }

        private bool IsProcessingDeviceCommand
        {
            get
            {
                return _isProcessingDeviceCommand;
            }
            // Raising notifications in the setter lets bound buttons and status update as soon as
            // a command starts or ends.
            set
            {
                _isProcessingDeviceCommand = value;
                NotifyIsDeviceCommandPossibleChanged();
            }
        }

        private void BeginCleanDevice()
        {
            // The flag is set before the model call so the gate closes while the clean runs;
            // EndCleanDevice clears it.
            IsProcessingDeviceCommand = true;
            _deviceCleanModel.CleanDevice(ActiveDeviceId, EndCleanDevice);
        }

        private void EndCleanDevice()
        {
            IsProcessingDeviceCommand = false;

            // The file list is refreshed only when the clean reports success and the device is
            // still usable, since the device may have gone or another operation may have started
            // in the meantime.
            if (_deviceCleanModel.WasDeviceCleanedByLastRequest == true && IsDeviceCommandPossible)
            {
                if (IsLogInfoEnabled)
                {
                    Log.Info("Refreshing file list after device clean ...");
                }
                BeginFileInfoSync();
            }
        }

        public ICommand UploadFileCommand
        {
            get
            {
                return _uploadFanDeckCommand ?? (_uploadFanDeckCommand = new RelayCommand(UploadFile, CanUploadFile));
            }
        }

        private bool CanUploadFile()
        {
            return CanSync();
        }

        private void UploadFile()
        {
            IsProcessingDeviceCommand = true;
            // A false return means the upload did not begin, so the flag is cleared here instead
            // of waiting for OnFileUploadCompleted.
            if (!_deviceFileLoader.BeginUploadUserSelectedFile(OnFileUploadCompleted))
            {
                IsProcessingDeviceCommand = false;
            }
        }

        private void OnFileUploadCompleted()
        {
            IsProcessingDeviceCommand = false;

            if (_syncErrorViewShower.HasErrorsOrWarningsToShow)
            {
                _syncErrorViewShower.ShowErrorView();
            }
            else
            {
                // The success dialog appears only when no errors or warnings were collected.
                _timedSyncDialogShower.ShowTopMostMessageDialog("File Upload", "Finished uploading file.", MessageBoxImage.Asterisk); 
            }
        }

        public ICommand DecompressFileCommand
        {
            get
            {
                // No CanExecute is given, so this command stays enabled whatever the device state.
                return _decompressFileCommand ?? (_decompressFileCommand = new RelayCommand(DecompressFile));
            }
        }

        private void DecompressFile()
        {
            // The call blocks, so the flag is set and cleared around it, and gate notifications
            // are raised before and after.
            IsProcessingDeviceCommand = true;
            _deviceFileLoader.DecompressUserSelectedFile();
            IsProcessingDeviceCommand = false;
        }

        public ICommand SyncCommand
        {
            get
            {
                return _syncCommand ?? (_syncCommand = new RelayCommand(BeginSync, CanSync));
            }
        }

        private bool CanSync()
        {
            return IsDeviceCommandPossible;
        }

        private void BeginSync()
        {
            // Suspending quit is keyed by the class name and is matched by ResumeQuit in
            // OnSyncCompleted.
            _appQuitRequestTracker.SuspendQuit(nameof(SyncProcessViewModel));
            CloseOpenDialogs();
            _syncModel.BeginFullSync(OnSyncCompleted);
        }

        private void OnSyncCompleted()
        {
            // Only a successful result records a timestamp, and it is stored under
            // LastSyncDeviceId, the device that was synced, not whichever device is active now.
            if (_syncModel.LastSyncResult == SyncResults.FinishedWithSuccess)
            {
                _syncOptionsModel.SaveLastSuccessfulSyncDateTime(_syncModel.LastSyncDeviceId, DateTime.Now);
            }

            _appQuitRequestTracker.ResumeQuit(nameof(SyncProcessViewModel));
            ShowErrorsAndNotifySyncStatus();
        }

        /// <summary>
        /// Shared by full-sync and offline-cache completion; it always raises the status
        /// notifications even when there is nothing to show.
        /// </summary>
        private void ShowErrorsAndNotifySyncStatus()
        {
            if (_syncErrorViewShower.HasErrorsOrWarningsToShow)
            {
                _syncErrorViewShower.ShowErrorView();
            }
            NotifySyncStatusChanged();
        }

        public ICommand ExportMeasurementsCommand
        {
            get
            {
                return _exportMeasurementsCommand ?? (_exportMeasurementsCommand = new RelayCommand(ExportMeasurements, CanSync));
            }
        }

        private void ExportMeasurements()
        {
            // Builds a save-dialog filter limited to .cxf files.
            string fileTypeFilter = _fileImportExportOptionProvider.GetFileTypeFilter(Resources.SyncProcessViewModel_CxfDescription, ".cxf");
            var fileSaveDialogResult = _timedSyncDialogShower.ShowTopMostFileSaveDialog(Resources.SyncProcessViewModel_ExportMeasurementTitle, fileTypeFilter, Resources.SyncProcessViewModel_CxfDefaultName, 0);

            // A null dialog result or a null path ends here without starting an export.
            if (fileSaveDialogResult == null)
            {
                return;
            }

            var filePath = fileSaveDialogResult.FilePath;
            if (filePath != null)
            {
                _syncExportMeasurementsModel.BeginExport(ActiveDeviceId, filePath, OnExportCompleted);
                // Raised after BeginExport so the label is re-read once the model has started
                // exporting.
                NotifyPropertyChanged("ExportMatchesStatus");
            }
        }

        private void OnExportCompleted()
        {
            NotifyPropertyChanged("ExportMatchesStatus");
            // Only IsDeviceCommandPossible is raised here, not the full set from
            // NotifyIsDeviceCommandPossibleChanged.
            NotifyPropertyChanged("IsDeviceCommandPossible");

            if (_syncErrorViewShower.HasErrorsOrWarningsToShow)
            {
                _syncErrorViewShower.ShowErrorView();
            }
        }

        public ICommand BackUpOfflineCacheCommand
        {
            get
            {
                return _backUpOfflineCacheCommand ?? (_backUpOfflineCacheCommand = new RelayCommand(BackUpOfflineCache, CanSync));
            }
        }

        private void BackUpOfflineCache()
        {
            // true selects backup; RestoreOfflineCache passes false with its own callback.
            _offlineCacheSyncModel.BeginCacheSync(true, EndBackUpOfflineCache);
        }

        private void EndBackUpOfflineCache()
        {
            OnOfflineCacheCommandCompleted(true);
        }

        public ICommand RestoreOfflineCacheCommand
        {
            get
            {
                return _restoreOfflineCacheCommand ?? (_restoreOfflineCacheCommand = new RelayCommand(RestoreOfflineCache, CanSync));
            }
        }

        private void RestoreOfflineCache()
        {
            _offlineCacheSyncModel.BeginCacheSync(false, EndRestoreOfflineCache);
        }

        private void EndRestoreOfflineCache()
        {
            OnOfflineCacheCommandCompleted(false);
        }

        /// <summary>
        /// The success dialog needs both a successful result and no collected errors; for example,
        /// a successful backup that logged a warning skips the dialog and shows the error view
        /// instead.
        /// </summary>
        private void OnOfflineCacheCommandCompleted(bool isBackup)
        {
            if (_offlineCacheSyncModel.LastSyncResult == SyncResults.FinishedWithSuccess && !_syncErrorViewShower.HasErrorsOrWarningsToShow)
            {
                string title = isBackup ? Resources.SyncProcessViewModel_OfflineCacheBackupSuccessPromptTitle : Resources.SyncProcessViewModel_OfflineCacheRestoreSuccessPromptTitle;
                string message = isBackup ? Resources.SyncProcessViewModel_OfflineCacheBackupSuccessPromptMessage : Resources.SyncProcessViewModel_OfflineCacheRestoreSuccessPromptMessage;
                _timedSyncDialogShower.ShowTopMostMessageDialog(title, message, MessageBoxImage.Asterisk);
            }
            ShowErrorsAndNotifySyncStatus();
        }

        public ICommand HelpCommand
        {
            get
            {
                return _helpCommand ?? (_helpCommand = new RelayCommand(Help));
            }
        }

        private void Help()
        {
            _helpDocShower.ShowHelp();
        }

        /// <summary>
        /// Delegates to the registration view model's command instead of wrapping it.
        /// </summary>
        public ICommand RegisterCommand
        {
            get
            {
                return _registrationViewModel.RegisterCommand;
            }
        }

        /// <summary>
        /// Set from outside before a device connects and cleared by BeginSyncOnDeviceConnection
        /// after it triggers one full sync.
        /// </summary>
        public bool WasAutoSyncRequestedByStartupArg { get; set; }

        public bool WasSettingsViewRequestedByStartupArg { get; set; }

        /// <summary>
        /// True while either model runs, so offline cache operations also block device commands.
        /// </summary>
        public bool IsSyncInProgress
        {
            get
            {
                return _syncModel.IsSyncInProgress || _offlineCacheSyncModel.IsSyncInProgress;
            }
        }

        public bool IsDeviceCommandPossible
        {
            get
            {
                // For example, an active device that is not calibrating but has an export running
                // gives false.
                return HasActiveDevice && !_deviceStateTracker.IsActiveDeviceCalibrating && !IsDeviceCommandInProgress;
            }
        }

        public bool IsDeviceCommandInProgress
        {
            get
            {
                return IsSyncInProgress || IsProcessingDeviceCommand || _syncExportMeasurementsModel.IsExportingMeasurements;
            }
        }

        public string SyncStatus
        {
            get
            {
                return GetStatusSync(false);
            }
        }

        public string SyncStatusDetailed
        {
            get
            {
                return GetStatusSync(true);
            }
        }

        public bool ShowFileDownloadProgress
        {
            get
            {
                return _syncModel.ShowFileDownloadProgress || _offlineCacheSyncModel.ShowFileDownloadProgress;
            }
        }

        public FileInfoItem CurrentlyDownloadingFile
        {
            get
            {
                // Prefers the sync model's file when that model is showing progress, otherwise
                // takes the offline cache model's file.
                return _syncModel.ShowFileDownloadProgress
                    ? _syncModel.CurrentlyDownloadingFile
                    : _offlineCacheSyncModel.CurrentlyDownloadingFile;
            }
        }

        /// <summary>
        /// Returns the live status while a run is in progress, a no-device message without an
        /// active device, and otherwise the last-sync text. The label is prepended only in the
        /// first two cases, so SyncStatus and SyncStatusDetailed match once a device is idle.
        /// </summary>
        private string GetStatusSync(bool prependDeviceStatusLabel)
        {
            string syncStatus;
            if (IsSyncInProgress)
            {
                // If both models run at once, the sync model's status wins.
                syncStatus = _syncModel.IsSyncInProgress
                    ? _syncModel.CurrentSyncStatus
                    : _offlineCacheSyncModel.CurrentSyncStatus;

                return prependDeviceStatusLabel
                    ? string.Format(Resources.SyncProcessViewModel_Status, syncStatus)
                    : syncStatus;
            }

            if (!HasActiveDevice)
            {
                var status = Resources.SyncProcessViewModel_NoDeviceStatus;

                return prependDeviceStatusLabel
                    ? string.Format(Resources.SyncProcessViewModel_Status, status)
                    : status;
            }

            // Formats the stored last successful sync time of the active device, the value that
            // OnSyncCompleted saves.
            string builtStatus = _syncStatusBuilder.BuildStatus(ActiveDeviceOptions.LastSuccessfulSyncDateTime);

            return string.Format(Resources.SyncProcessViewModel_LastSync, builtStatus);
        }

        public string ExportMatchesStatus
        {
            get
            {
                // Label text follows the export flag; it is re-read when BeginExport and
                // OnExportCompleted raise ExportMatchesStatus.
                return _syncExportMeasurementsModel.IsExportingMeasurements
                    ? Resources.SyncSettingsViewModel_ExportMatchesInProgress
                    : Resources.SyncSettingsViewModel_ExportMatches;
            }
        }
    }
}
