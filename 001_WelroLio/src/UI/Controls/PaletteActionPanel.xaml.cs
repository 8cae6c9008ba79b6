/*
 * Code-behind that only loads the panel's XAML-defined layout.
 */
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
    public partial class PaletteActionPanel : UserControl
    {
        public PaletteActionPanel()
        {
            InitializeComponent();
        }
    }
}
