/*
 * Presents the active device's sync settings and the state of a running sync to a view. Most
 * properties read through to the sync process view model, the sync options model or the device
 * state tracker instead of holding values of their own. Change events from the first two models
 * are re-raised as property changes. The fan deck list is rebuilt whenever the file info model
 * reports new sync-available files. The constructor subscribes to all three sources and OnDispose
 * unsubscribes from them.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Capsure.Properties;
using WelroLio.Capsure.SyncWebService;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Command;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The view model of the device's sync settings control: the device, its fan decks, the sync options and the
    /// sync commands of the sync process view model, whose changes it passes on; the control's progress animation
    /// runs while a sync is in progress.
    /// </summary>
    [InjectedSingleton]
    public class SyncSettingsViewModel : ViewModelDispatcherBase<ISyncSettingsControl>, ISyncSettingsViewModel
    {
        private readonly ISyncProcessViewModel _syncProcessViewModel;
        private readonly ISyncOptionsModel _syncOptionsModel;
        private readonly IDeviceStateTracker _deviceStateTracker;
        private readonly IFileInfoModel _fileInfoModel;
        private readonly ISyncDialogShower _syncDialogShower;
        /// <summary>
        /// Each command is created on first read and then cached, so every later read of the
        /// property returns the same instance.
        /// </summary>
        private ICommand _saveSettingsCommand;
        private ICommand _cancelSettingsCommand;
        private ICommand _buyCommand;

        public SyncSettingsViewModel(IDispatcherWrapper dispatcherWrapper, ISyncProcessViewModel syncProcessViewModel, ISyncOptionsModel syncOptionsModel, IDeviceStateTracker deviceStateTracker, IFileInfoModel fileInfoModel, ISyncDialogShower syncDialogShower)
            : base(dispatcherWrapper)
        {
            _syncProcessViewModel = syncProcessViewModel;
            _syncOptionsModel = syncOptionsModel;
            _deviceStateTracker = deviceStateTracker;
            _fileInfoModel = fileInfoModel;
            _syncDialogShower = syncDialogShower;
            // These handlers must be removed in OnDispose. Otherwise the source objects keep a
            // reference to this instance and keep calling into it after disposal.
            _syncProcessViewModel.PropertyChanged += OnSyncProcessViewModelPropertyChanged;
            _syncOptionsModel.PropertyChanged += OnSyncOptionsModelPropertyChanged;
            _fileInfoModel.SyncAvailableFilesUpdated += OnSyncAvailableFilesUpdated;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            _syncProcessViewModel.PropertyChanged -= OnSyncProcessViewModelPropertyChanged;
            _syncOptionsModel.PropertyChanged -= OnSyncOptionsModelPropertyChanged;
            _fileInfoModel.SyncAvailableFilesUpdated -= OnSyncAvailableFilesUpdated;
        }

        private void OnSyncProcessViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of IsSyncInProgress starts or stops the animation. A view that does
            // not implement the animation interface is skipped, but still gets the property
            // notifications below.
            if (e.PropertyName == "IsSyncInProgress")
            {
                var animationView = View as ISyncProgressAnimationView;
                if (animationView != null)
                {
                    if (IsSyncInProgress) animationView.StartProgressAnimation();
                    else animationView.StopProgressAnimation();
                }
            }
            // Nearly every public property passes through to the sync process view model, so any
            // change there re-raises all of them, whichever property actually changed.
            NotifyAllPublicPropertiesChanged();
        }

        private void OnSyncOptionsModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All three properties read the options model. IsManualSyncEnabled is the negation of
            // ShouldAutoSyncAtDeviceConnection, so it must be raised too.
            NotifyPropertyChanged("ShouldAutoSyncAtDeviceConnection");
            NotifyPropertyChanged("ShouldShowUpdateListBeforeSync");
            NotifyPropertyChanged("IsManualSyncEnabled");
        }

        private void OnSyncAvailableFilesUpdated()
        {
            // The rebuild runs through the base class's dispatcher wrapper, not directly on the
            // thread that raised the event.
            SafeDispatch(() =>
            {
                // The list is cleared first, so with no active device it ends up empty rather than
                // keeping the previous device's fan decks.
                FanDecks.Clear();
                // SerialNumber is null when no device is active. Reading it once keeps the check
                // and the lookup on the same value.
                var serialNumber = SerialNumber;
                if (serialNumber != null)
                {
                    FanDecks.AddRange(_fileInfoModel.GetSyncAvailableFiles(serialNumber, FileTypes.Fandeck));
                }
            });
        }

        public ICommand SyncCommand => _syncProcessViewModel.SyncCommand;

        public ICommand SaveSettingsCommand => _saveSettingsCommand ?? (_saveSettingsCommand = new RelayCommand(() =>
        {
            // The setters below already write into the options model, so saving persists edits
            // that are already live in it.
            _syncOptionsModel.Save();
            _syncDialogShower.HideSettingsView();
        }));

        public ICommand CancelSettingsCommand => _cancelSettingsCommand ?? (_cancelSettingsCommand = new RelayCommand(() =>
        {
            // Reloading the options replaces any edits made through the setters, since those went
            // straight into the model.
            _syncOptionsModel.Load();
            _syncDialogShower.HideSettingsView();
        }));

        /// <summary>
        /// The plug-in names no store to buy from, so buying is never possible.
        /// </summary>
        public ICommand BuyCommand => _buyCommand ?? (_buyCommand = new RelayCommand(() => { }, () => false));

        public ICommand HelpCommand => _syncProcessViewModel.HelpCommand;

        public bool IsDeviceUIEnabled => _syncProcessViewModel.IsDeviceCommandPossible;

        public BitmapImage Logo
        {
            get
            {
                var device = _deviceStateTracker.ActiveDevice;
                // Returns null both when there is no active device and when the device has no
                // branding.
                return device != null && device.HasBranding ? device.Branding.MeasureImage : null;
            }
        }

        /// <summary>
        /// The device SDK reports no free storage; nothing is shown.
        /// </summary>
        public string StorageAvailable => null;

        /// <summary>
        /// This is null when no device is active, and OnSyncAvailableFilesUpdated relies on that to
        /// skip the file lookup.
        /// </summary>
        public string SerialNumber => _deviceStateTracker.HasActiveDevice ? _deviceStateTracker.ActiveDevice.SerialNumber : null;

        public string FirmwareVersion => _deviceStateTracker.HasActiveDevice ? _deviceStateTracker.ActiveDevice.FirmwareVersionDescription : null;

        public bool IsManualSyncEnabled
        {
            // This is the inverse of the auto-sync option. If auto sync is on, this reads false,
            // and setting this to true switches auto sync off.
            get { return !_syncOptionsModel.ShouldAutoSyncAtDeviceConnection; }
            set { _syncOptionsModel.ShouldAutoSyncAtDeviceConnection = !value; }
        }

        public ObservableCollection<FileInfoItem> FanDecks { get; } = new ObservableCollection<FileInfoItem>();

        /// <summary>
        /// These four properties change only when the sync process view model raises
        /// PropertyChanged, which triggers NotifyAllPublicPropertiesChanged.
        /// </summary>
        public bool IsSyncInProgress => _syncProcessViewModel.IsSyncInProgress;

        public string SyncStatus => _syncProcessViewModel.SyncStatusDetailed;

        public bool ShowFileDownloadProgress => _syncProcessViewModel.ShowFileDownloadProgress;

        public FileInfoItem CurrentlyDownloadingFile => _syncProcessViewModel.CurrentlyDownloadingFile;

        public bool ShouldAutoSyncAtDeviceConnection
        {
            get { return _syncOptionsModel.ShouldAutoSyncAtDeviceConnection; }
            set { _syncOptionsModel.ShouldAutoSyncAtDeviceConnection = value; }
        }

        public bool ShouldShowUpdateListBeforeSync
        {
            get { return _syncOptionsModel.ShouldShowUpdateListBeforeSync; }
            set { _syncOptionsModel.ShouldShowUpdateListBeforeSync = value; }
        }

        public bool IsHelpAvailable => true;

        public string SaveSettingsButtonText => Resources.SyncSettingsViewModel_SaveSettingsButtonText;

        public string CancelSettingsButtonText => Resources.SyncSettingsViewModel_CancelSettingsButtonText;
    }
}
