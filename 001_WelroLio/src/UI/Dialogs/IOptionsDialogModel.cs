/*
 * Model for an options dialog. It wraps an IOptionsModel, lists file export options and sync
 * locations, and offers calls to save, change the background color, add or remove sync locations
 * and handle dialog closing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Synchronization;

namespace WelroLio.UI.Dialogs
{
    public interface IOptionsDialogModel : INotifyPropertyChanged
    {
        void OnDialogClosing(bool okPressed);

        void Save();
        /// <summary>
        /// Returns a nullable WPF Color, so callers must handle the case of no value.
        /// </summary>
        Color? ChangeBackgroundColor();
        void AddSyncLocation();
        void RemoveSyncLocation();
        void SetSyncSelectedItem(SyncLocation syncLocation);

        IOptionsModel OptionsModel { get; }

        List<FileImportExportOption> FileExportOptions { get; }
        ObservableCollection<SyncLocation> SyncLocations { get; }
        bool AllowSyncLocationRemoval { get; }

        /// <summary>
        /// A paired auto flag and explicit size for grid color cells.
        /// </summary>
        bool IsGridColorWidthHeightAuto { get; set; }
        double GridColorWidthHeight { get; set; }

        bool IsDeltaEToleranceVisible { get; }

        string ShowColorNameOptionText { get; }
        string ShowColorCategoryOptionText { get; }

        bool IsBridgeGamutWarningsOptionVisible { get; }
    }
}
