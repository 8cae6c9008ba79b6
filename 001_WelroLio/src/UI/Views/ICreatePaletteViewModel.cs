using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// View model for naming a new palette and picking where it goes.
    /// </summary>
    public interface ICreatePaletteViewModel : IViewReferencingModel, INotifyPropertyChanged
    {
		/// <summary>
		/// Sets the initial palette name before the view is shown.
		/// </summary>
		void Configure(string defaultPaletteName);

        string PaletteName { get; set; }
        /// <summary>
        /// Palettes offered for selection.
        /// </summary>
        IList<PaletteInfoItem> PaletteItems { get; }
        /// <summary>
        /// The chosen entry from PaletteItems.
        /// </summary>
        PaletteInfoItem SelectedPaletteItem { get; set; }

        /// <summary>
        /// Creates the palette from the current name and selection.
        /// </summary>
        ICommand CreateCommand { get; }

        /// <summary>
        /// If given, this palette is either the same as selected in PaletteItems as a DigitalBridgeUserContextPalette 
        /// or you selected an &quot;Extracted Palette&quot; that is not in that list.
        /// <para>If the user selects an item in the PaletteItems list as the chosen palette, 
        /// this will give the value of that palette's GUID. Use it e.g. when importing directly 
        /// into the user context palette dir, and the user asked for the directly imported colors as 
        /// an extracted palette.</para>
        /// </summary>
        string ContextPaletteId { get; }
        /// <summary>
        /// Name paired with ContextPaletteId.
        /// </summary>
        string ContextPaletteName { get; }
    }
}
