/*
 * Code-behind that only loads the panel's XAML-defined layout.
 */
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
    public partial class PaletteInfoPanel : UserControl
    {
        public PaletteInfoPanel()
        {
            InitializeComponent();
        }
    }
}
