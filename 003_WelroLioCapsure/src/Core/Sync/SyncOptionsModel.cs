using System;
using System.ComponentModel;
using System.Globalization;
using WelroLio.Capsure.Core.Config;
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// The sync options, kept in the program's options: whether a device is synced when it connects, whether the
    /// update list is shown first, and per device the time of its last successful sync.
    /// </summary>
    [InjectedSingleton]
    public class SyncOptionsModel : DisposableBase, ISyncOptionsModel
    {
        private static readonly OptionItem<bool> AutoSyncAtDeviceConnection = new OptionItem<bool>("CapsureAutoSyncAtDeviceConnection", true);
        private static readonly OptionItem<bool> ShowUpdateListBeforeSync = new OptionItem<bool>("CapsureShowUpdateListBeforeSync", false);
        private const string LastSuccessfulSyncKeyPrefix = "CapsureLastSuccessfulSync_";

        private readonly IOptionsModel _optionsModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public SyncOptionsModel(IOptionsModel optionsModel)
        {
            _optionsModel = optionsModel;
        }

        public void Load()
        {
            _optionsModel.Load();
            NotifyPropertyChanged(null);
        }

        /// <summary>
        /// The device's options are read when asked for (GetDeviceOptions); there is nothing more to load.
        /// </summary>
        public void LoadAndSetFanDeckOptions(string deviceId)
        {
            Load();
        }

        public void Save()
        {
            _optionsModel.Save();
        }

        public void StoreFanDeckListAndSave(string deviceId)
        {
            Save();
        }

        public void SaveLastSuccessfulSyncDateTime(string deviceId, DateTime dateTime)
        {
            _optionsModel.SetValue(LastSuccessfulSyncOption(deviceId), dateTime.ToString("o", CultureInfo.InvariantCulture));
            Save();
        }

        public IDeviceSyncOptionSet GetDeviceOptions(string deviceId)
        {
            DateTime lastSuccessfulSync;
            var storedValue = _optionsModel.GetValue(LastSuccessfulSyncOption(deviceId));
            if (!DateTime.TryParse(storedValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastSuccessfulSync))
            {
                lastSuccessfulSync = DateTime.MinValue;
            }
            return new DeviceSyncOptionSet(lastSuccessfulSync);
        }

        private static OptionItem<string> LastSuccessfulSyncOption(string deviceId)
        {
            return new OptionItem<string>(LastSuccessfulSyncKeyPrefix + deviceId);
        }

        public bool ShouldAutoSyncAtDeviceConnection
        {
            get { return _optionsModel.GetValue(AutoSyncAtDeviceConnection); }
            set
            {
                _optionsModel.SetValue(AutoSyncAtDeviceConnection, value);
                NotifyPropertyChanged("ShouldAutoSyncAtDeviceConnection");
            }
        }

        public bool ShouldShowUpdateListBeforeSync
        {
            get { return _optionsModel.GetValue(ShowUpdateListBeforeSync); }
            set
            {
                _optionsModel.SetValue(ShowUpdateListBeforeSync, value);
                NotifyPropertyChanged("ShouldShowUpdateListBeforeSync");
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
