/*
 * Window where the user chooses palette export items. The view model sets
 * IsMultipleItemSelectionAllowed, which switches the item list between several selections and one.
 */
using System.Windows.Controls;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// Interaction logic for PaletteExportOptionsDialog.xaml
    /// </summary>
    public partial class PaletteExportOptionsDialog : ModelReferencingWindowBase, IPaletteExportOptionsView
    {
        public PaletteExportOptionsDialog()
        {
            InitializeComponent();
        }

        public bool IsMultipleItemSelectionAllowed
        {
            set
            {
                // This property is write-only: true lets several items be picked at once, and
                // false limits the list to a single item.
                _paletteExportItems.SelectionMode = value
                    ? SelectionMode.Multiple
                    : SelectionMode.Single;
            }
        }
    }
}
