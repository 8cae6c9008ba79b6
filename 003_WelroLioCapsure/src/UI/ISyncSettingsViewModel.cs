/*
 * Settings view model injected into its settings control, with commands for sync, save, cancel,
 * buying and help. It exposes the manual sync switch with the fan deck list, sync progress and
 * download state. It also carries the same two sync option flags that ISyncOptionsModel declares,
 * settable here from the view. Button texts and help availability are grouped as contextual.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WelroLio.Capsure.Core.Sync;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    public interface ISyncSettingsViewModel : IViewInjectedViewModel<ISyncSettingsControl>, IDisposable
    {
        // Commands:
        ICommand SyncCommand { get; }
        ICommand SaveSettingsCommand { get; }
        ICommand CancelSettingsCommand { get; }
        ICommand BuyCommand { get; }
        ICommand HelpCommand { get; }

        // UI Properties:
        bool IsDeviceUIEnabled { get; }
        BitmapImage Logo { get; }
        string StorageAvailable { get; }
        string SerialNumber { get; }
        string FirmwareVersion { get; }

        bool IsManualSyncEnabled { get; set; }
        ObservableCollection<FileInfoItem> FanDecks { get; }

        bool IsSyncInProgress { get; }
        string SyncStatus { get; }

        bool ShowFileDownloadProgress { get; }
        FileInfoItem CurrentlyDownloadingFile { get; }

        bool ShouldAutoSyncAtDeviceConnection { get; set; }
        bool ShouldShowUpdateListBeforeSync { get; set; }

        // Contextual UI Properties:
        bool IsHelpAvailable { get; }
        string SaveSettingsButtonText { get; }
        string CancelSettingsButtonText { get; }
    }
}
