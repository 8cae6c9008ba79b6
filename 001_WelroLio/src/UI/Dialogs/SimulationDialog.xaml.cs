using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Dialogs
{
    public partial class SimulationDialog : SkinnedToolWindow
    {
        public SimulationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The template part exists only once the template is applied, so the lock image is set
        /// here and not in the constructor.
        /// </summary>
        protected override void AttachToVisualTree()
        {
            base.AttachToVisualTree();
            SetLockImageVisibility();
        }

        private void SetLockImageVisibility()
        {
            // A cast that throws when the template has no PART_ReadOnlyImage image.
            var readonlyImage = (Image)GetTemplateChild("PART_ReadOnlyImage");
            readonlyImage.Visibility = Visibility.Visible;
        }
    }
}
