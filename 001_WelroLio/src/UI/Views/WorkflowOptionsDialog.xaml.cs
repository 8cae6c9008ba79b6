/*
 * An options dialog that remembers the TextBox of the grid row last prepared for editing. Through
 * IWorkflowOptionsView, the view model can call RefreshCurrentTextBoxData to make that text box
 * re-read its Text binding from the source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WelroLio.Core.Config;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// Interaction logic for WorkflowOptionsDialog.xaml
    /// </summary>
    public partial class WorkflowOptionsDialog : ModelReferencingWindowBase, IWorkflowOptionsView
    {
        private readonly IControlHelper _controlHelper = null;
        /// <summary>
        /// Kept after the edit ends and replaced only when another cell is prepared for editing.
        /// </summary>
        private TextBox _lastEditedTextBox;

        public WorkflowOptionsDialog()
        {
            InitializeComponent();
            _controlHelper = InjectionContainerHolder.GetInstance<IControlHelper>();
        }

        private void DataGrid_OnPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            //Just store this for now so we can refresh binding if we need to, easier here
            _lastEditedTextBox = _controlHelper.FindChildrenOfType<TextBox>(e.Row, true)[0];

            // Only a visible text box is given focus.
            if (_lastEditedTextBox.IsVisible)
            {
                _lastEditedTextBox.Focus();
            }
        }

        #region IWorkflowOptionsView implementation

        public void RefreshCurrentTextBoxData()
        {
            // Nothing has been edited yet, so there is nothing to refresh.
            if (_lastEditedTextBox == null)
            {
                return;
            }

            BindingExpression exp = BindingOperations.GetBindingExpression(_lastEditedTextBox, TextBox.TextProperty);
            if (exp != null)
            {
                exp.UpdateTarget();
            }
        }

        #endregion
    }
}
