using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;
using WelroLio.Core.ImportExport;

namespace WelroLio.UI.ImportExport
{
    /// <summary>
    /// This class is for handling palette targets with their own commands.
    /// </summary>
    public interface IAppExportCommandPaletteTarget : ISeparatableItem
    {
        /// <summary>
        /// Takes the command item type that target commands are built from, and returns the target
        /// so creation and setup fit in one expression.
        /// </summary>
        IAppExportCommandPaletteTarget Configure(IPalette palette, IColorSpec lightingSpec, IAppExportPlugin plugin, Image image, ColorExportTypes exportType, System.Type appPluginExportCommandItemType);

        string DisplayName { get; }

        /// <summary>
        /// This will hold all the commands associated with this available
        /// export.
        /// </summary>
        IEnumerable<IAppExportCommandItem> TargetCommands { get; }
        /// <summary>
        /// The target's own command, separate from TargetCommands.
        /// </summary>
        ICommand ExportCommand { get; }
    }
}
