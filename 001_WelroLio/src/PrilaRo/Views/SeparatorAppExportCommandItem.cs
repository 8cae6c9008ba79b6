/*
 * Defines a separator entry for the export command menu. It reports IsSeparator as true and
 * returns null for its name, command and palette targets, so it carries no action.
 */
namespace PrilaRo.Views
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using WelroLio.Core.ColorObjects;
    using WelroLio.UI.Core;
    using WelroLio.UI.ImportExport;
    using WelroLio.UI.Models;


    public class SeparatorAppExportCommandItem : ViewModelBase, IAppExportCommandItem
    {
        public bool IsSeparator
        {
            get { return true; }
        }


        public string DisplayName
        {
            get
            {
                return null;
            }
        }
        public Image Icon { get; set; }
        public ICommand ExportCommand
        {
            get 
            {
                return null;
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<IAppExportCommandPaletteTarget> PaletteTargets
        {
            get 
            { 
                return null;
            }
        }


        public IPalette Palette { get; private set; }
        public IColorSpec LightingSpec { get; private set; }
        /// <summary>
        /// Ignores both arguments, so Palette and LightingSpec keep their default null values on a
        /// separator item.
        /// </summary>
        public void Configure(IPalette palette, IColorSpec lightingSpec)
        {
            // do nothing.
        }
    }
}
