/*
 * Code-behind for an activity item view; its constructor only loads the XAML.
 */
using System.Windows.Controls;
using WelroLio.Core.Config;

namespace WelroLio.UI.Views
{
    public partial class ActivityItemControl : ModelReferencingControlBase, IActivityItemControlView
    {
        public ActivityItemControl()
        {
            InitializeComponent();
        }
    }
}
