/*
 * Model for the palette export options dialog: Configure takes the palette, the file option and
 * the selectable color-space items, and the view then binds to the file type description, the
 * export item list and the continue command.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ImportExport;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IPaletteExportOptionsViewModel : IViewReferencingModel, INotifyPropertyChanged
    {
        void Configure(IPalette palette, FileImportExportOption fileOption,
            IList<IPaletteExportColorSpaceSelectableItem> selectableItems);

        string FileTypeDescription { get; }
        IList<IPaletteExportColorSpaceSelectableItem> PaletteExportItems { get; }

        ICommand ContinueCommand { get; }
    }
}
