/*
 * Code-behind for a tool-window dialog whose OK handler sets DialogResult to true and then closes
 * it.
 */
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using System.Windows;

namespace WelroLio.UI.Dialogs
{
    public partial class EditDeltaEToleranceDialog : SkinnedToolWindow
    {
        public EditDeltaEToleranceDialog()
        {
            InitializeComponent();
        }

		private void onOkClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			this.Close();
		}
    }
}
