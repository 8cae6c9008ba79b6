/*
 * Code-behind for a user control in which a double left-click on imagePreview runs
 * ItemCommands.BrowseImageViewCommand with a null parameter and this control as the target. Other
 * buttons and single clicks are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WelroLio.UI.Command;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Interaction logic for ImageReflection.xaml
    /// </summary>
    public partial class ImageReflection : UserControl
    {
        public ImageReflection()
        {
            InitializeComponent();
        }

        private void imagePreview_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                ItemCommands.BrowseImageViewCommand.Execute(null, this);
            }
        }
    }
}
