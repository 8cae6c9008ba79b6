/*
 * An export menu entry that holds a display name, icon, export command and palette targets.
 * Configure takes a palette and lighting spec, matching the Palette and LightingSpec properties.
 */
using System.Windows.Controls;
using System.Windows.Input;

using WelroLio.UI.Models;
using System.Collections.ObjectModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.ImportExport
{
    public interface IAppExportCommandItem : IViewModelBase, UI.Views.ISeparatableItem
    {
        string DisplayName { get; }

        Image Icon { get; set; }
        ICommand ExportCommand { get; }
        ObservableCollection<IAppExportCommandPaletteTarget> PaletteTargets { get; }
        IPalette Palette { get; }
        IColorSpec LightingSpec { get; }

        void Configure(IPalette palette, IColorSpec lightingSpec);
    }
}
