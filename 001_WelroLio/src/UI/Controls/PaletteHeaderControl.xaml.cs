/*
 * Code-behind that only loads the header's XAML-defined layout.
 */
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
    public partial class PaletteHeaderControl : UserControl
    {
        public PaletteHeaderControl()
        {
            InitializeComponent();
        }
    }
}
