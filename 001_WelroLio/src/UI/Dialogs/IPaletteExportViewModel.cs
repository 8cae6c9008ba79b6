/*
 * Defines what a palette export dialog binds to: the file formats, color export types and color
 * spaces to choose from, flags for what to show and whether to proceed, the export settings,
 * Continue and Cancel commands, and CloseRequested for asking the view to close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;

namespace WelroLio.UI.Dialogs
{
    public interface IPaletteExportViewModel : INotifyPropertyChanged 
    {
        event Action CloseRequested;

        List<FileImportExportOption> FileExportOptions { get; } 
        FileImportExportTypes CurrentFileExportOptionType { get; } 

        List<EnumNamedItem<ColorExportTypes>> ColorTypes { get; }
        EnumNamedItem<ColorExportTypes> CurrentColorType { get; set; }

        // For dealing with the color spaces, both available and the current.
        List<EnumNamedItem<ColorSpaces>> ColorSpaceList { get; }
        /// <summary>
        /// ObservableCollection tells bound views when items are added or removed; the List
        /// properties give no such notice.
        /// </summary>
        ObservableCollection<EnumNamedItem<ColorSpaces>> CurrentColorSpaces { get; }

        bool ShouldShowUIToUser { get; }
        bool ShouldShowColorTypes { get; }
        bool ProceedWithExport { get; } 

        IPaletteExportSettings ExportSettings { get; }

        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
    }
}
