/*
 * Main sync screen view model: commands for device actions, sync, export, offline cache backup and
 * restore, help and registration. It also has status properties that the view binds to. Two
 * settable flags record whether auto sync or the settings view was requested by a startup
 * argument. CheckForActiveDevice is its only method.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Capsure.Core.Sync;

namespace WelroLio.Capsure.UI
{
    public interface ISyncProcessViewModel : IDisposable, INotifyPropertyChanged
    {
        // Device Commands:
        ICommand CleanDeviceCommand { get; }
        ICommand UploadFileCommand { get; }
        ICommand DecompressFileCommand { get; }

        // Device Sync:
        ICommand SyncCommand { get; }
        ICommand ExportMeasurementsCommand { get; }
        ICommand BackUpOfflineCacheCommand { get; }
        ICommand RestoreOfflineCacheCommand { get; }

        // Help:
        ICommand HelpCommand { get; }
        ICommand RegisterCommand { get; }

        // Startup Flags:
        bool WasAutoSyncRequestedByStartupArg { get; set; }
        bool WasSettingsViewRequestedByStartupArg { get; set; }

        // UI Properties:
        bool IsSyncInProgress { get; }
        /// <summary>
        /// Whether a device command may start, which is kept apart from whether one is already
        /// running.
        /// </summary>
        bool IsDeviceCommandPossible { get; }
        bool IsDeviceCommandInProgress { get; }
        string SyncStatus { get; }
        string SyncStatusDetailed { get; }
        /// <summary>
        /// Repeats the two download progress members of IFileDownloadingSyncModel for the view.
        /// </summary>
        bool ShowFileDownloadProgress { get; }
        FileInfoItem CurrentlyDownloadingFile { get; }
        string ExportMatchesStatus { get; }
        void CheckForActiveDevice();
    }
}
