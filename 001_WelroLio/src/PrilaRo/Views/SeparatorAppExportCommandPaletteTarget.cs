/*
 * Defines a separator entry for a palette-target submenu, marked by IsSeparator returning true.
 * Every getter except the settable DisplayName and Icon returns null, and both Configure overloads
 * do no configuring. As a result the entry has no subcommands, no export command and no palette
 * attached, whatever is passed in.
 */
namespace PrilaRo.Views
{
    using System;
    using System.Collections.Generic;
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.ImportExport;
    using WelroLio.UI.Core;
    using WelroLio.UI.ImportExport;


    public class SeparatorAppExportCommandPaletteTarget : IAppExportCommandPaletteTarget
    {
        public bool IsSeparator
        {
            get { return true; }
        }

    
        /// <summary>
        /// Ignores every argument and returns null rather than a configured target instance.
        /// </summary>
        public IAppExportCommandPaletteTarget Configure(
            IPalette palette, 
            IColorSpec lightingSpec, 
            IAppExportPlugin plugin, 
            System.Windows.Controls.Image image, 
            ColorExportTypes exportType,
            Type appPluginExportCommandItemType)
        {
            return null;
        }


        public string DisplayName { get; set; }
        public IEnumerable<IAppExportCommandItem> TargetCommands
        {
            get 
            {
                return null;
            }
        }
        public System.Windows.Controls.Image Icon { get; set; }

        public System.Windows.Input.ICommand ExportCommand 
        { get 
        { 
            return null;        
        } }
        public System.Collections.ObjectModel.ObservableCollection<IAppExportCommandPaletteTarget> PaletteTargets 
        { get 
        { 
            return null;
        }}


        public IPalette Palette 
        { get 
        { 
            return null;
        } }
        public IColorSpec LightingSpec 
        { get 
        { 
            return null;
        } }
        /// <summary>
        /// Leaves Palette and LightingSpec as null, since their getters return null regardless of
        /// input.
        /// </summary>
        public void Configure(IPalette palette, IColorSpec lightingSpec)
        {
            // do nothing.
        }
   
    }
}
