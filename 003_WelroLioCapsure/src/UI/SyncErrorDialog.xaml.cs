/*
 * Code-behind for the sync error window, registered for injection as the ISyncErrorView
 * implementation.
 */
using System.Windows;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// Interaction logic for SyncErrorDialog.xaml
    /// </summary>
    [ImplementsInjectionInterface(typeof(ISyncErrorView))]
    public partial class SyncErrorDialog : BaseHiddenOnCloseDialog, ISyncErrorView
    {
        public SyncErrorDialog()
        {
            InitializeComponent();
            // Runs after the XAML is loaded, linking this window to its view model.
            ViewInjector.InjectViewModelReference<ISyncErrorView>(this);
        }
    }
}
