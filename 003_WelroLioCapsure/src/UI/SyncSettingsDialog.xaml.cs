/*
 * Dialog registered for injection as the sync settings view; its constructor only loads the
 * markup.
 */
using WelroLio.Core.Config;
using WelroLio.UI.Dialogs;

namespace WelroLio.Capsure.UI
{
    [ImplementsInjectionInterface(typeof(ISyncSettingsView))]
    public partial class SyncSettingsDialog : BaseHiddenOnCloseDialog, ISyncSettingsView
    {
        public SyncSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
