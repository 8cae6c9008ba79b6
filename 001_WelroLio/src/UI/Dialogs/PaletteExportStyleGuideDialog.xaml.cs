/*
 * Code-behind for a dialog registered as the IPaletteExportStyleGuideView implementation. After
 * loading its XAML, the constructor passes itself to ViewInjector to connect its view model.
 */
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using System.Windows;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// Interaction logic for PaletteExportStyleGuideDialog.xaml
    /// </summary>
    [ImplementsInjectionInterface(typeof(IPaletteExportStyleGuideView))]
    public partial class PaletteExportStyleGuideDialog : IPaletteExportStyleGuideView
    {
        public PaletteExportStyleGuideDialog()
        {
            InitializeComponent();

            ViewInjector.InjectViewModelReference<IPaletteExportStyleGuideView>(this);
        }
    }
}
