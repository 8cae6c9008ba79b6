/*
 * Declares persisted sync options: load and save, per-device fan deck lists and last successful
 * sync time, and per-device option sets. It also holds two app-level flags for auto sync on
 * connection and for showing the update list first. It is disposable and raises change
 * notifications.
 */
using System;
using System.ComponentModel;
using WelroLio.Capsure.Core.Config;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncOptionsModel : IDisposable, INotifyPropertyChanged
    {
        void Load();
        void LoadAndSetFanDeckOptions( string deviceId );
        void Save();
        void StoreFanDeckListAndSave( string deviceId );
        void SaveLastSuccessfulSyncDateTime( string deviceId, DateTime dateTime );
        IDeviceSyncOptionSet GetDeviceOptions( string deviceId );

        bool ShouldAutoSyncAtDeviceConnection { get; set; }
        bool ShouldShowUpdateListBeforeSync { get; set; }
    }
}
