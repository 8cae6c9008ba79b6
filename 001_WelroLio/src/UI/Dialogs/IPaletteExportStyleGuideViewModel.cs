/*
 * View model bound to an IPaletteExportStyleGuideView. For a settable Palette, it offers a list of
 * color spaces to choose from and keeps the chosen ones and the preview lines in observable
 * collections. Its add, remove, continue and cancel commands sit alongside a ProceedWithExport
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    public interface IPaletteExportStyleGuideViewModel : IViewInjectedViewModel<IPaletteExportStyleGuideView>, IDisposable, INotifyPropertyChanged
    {
        Palette Palette { get; set; }
        Color PreviewColor { get; }
        List<EnumNamedItem<ColorSpaces>> AvailableColorSpaces { get; }
        /// <summary>
        /// Its items are the ColorSpaceLine type nested in the concrete
        /// PaletteExportStyleGuideViewModel class, so this interface depends on that class.
        /// </summary>
        ObservableCollection<PaletteExportStyleGuideViewModel.ColorSpaceLine> SelectedColorSpaces { get; }
        ObservableCollection<String> PreviewLines { get; }
        Boolean ProceedWithExport { get; }

        /// <summary>
        /// Writes the style guide of the palette's colors, with the selected color spaces, to a
        /// new PDF file.
        /// </summary>
        void ExportStyleGuide(string filePath);

        ICommand AddColorSpaceCommand { get; }
        ICommand RemoveColorSpaceCommand { get; }
        ICommand ContinueCommand { get; }
        ICommand CancelCommand { get; }
    }
}
