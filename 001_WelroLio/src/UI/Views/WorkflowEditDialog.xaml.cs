/*
 * A dialog for editing workflows and their steps, backed by the IWorkflowEditViewModel held in
 * DataContext. Pressing Delete in either list runs the view model's matching remove command. When
 * an edit in the plugin-template column is committed, the code copies the combo box selection into
 * the row's WorkflowStep and refreshes the row button's IsEnabled binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// Interaction logic for WorkflowEditDialog.xaml
    /// </summary>
    public partial class WorkflowEditDialog : ModelReferencingWindowBase, IWorkflowEditView
    {
        private readonly IControlHelper _controlHelper = null;

        public WorkflowEditDialog()
        {
            InitializeComponent();
            _controlHelper = InjectionContainerHolder.GetInstance<IControlHelper>();
        }

        public IWorkflowEditViewModel TypedModel
        {
            // This is a hard cast, so a DataContext of another type throws, while a null
            // DataContext gives null.
            get { return (IWorkflowEditViewModel)DataContext; }
        }

        private void OnWorkflowListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                TypedModel.RemoveWorkflowCommand.Execute(null);
            }
        }

        private void OnWorkflowStepListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                TypedModel.RemoveWorkflowStepCommand.Execute(null);
            }
        }

        public void SelectWorkflowNameText()
        {
            _workflowNameTextBox.Focus();
        }

        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Cancelled edits leave the step unchanged.
            if (e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }

            if (e.Column == _pluginTemplateColumn)
            {
                // Takes the first ComboBox found in the row's visual tree. Indexing throws if the
                // row has none.
                ComboBox cb = _controlHelper.FindChildrenOfType<ComboBox>(e.Row, true)[0];
                WorkflowStep step = (WorkflowStep)e.Row.Item;

                step.PluginUniqueId = (string)cb.SelectedValue;

                Button butt = _controlHelper.FindFirstChildOfType<Button>(e.Row, true);
                // The button's IsEnabled binding is not told about the new PluginUniqueId, so
                // UpdateTarget re-reads its source value.
                BindingExpression exp = BindingOperations.GetBindingExpression(butt, Button.IsEnabledProperty);
                if (exp != null)
                {
                    exp.UpdateTarget();
                }
            }
        }
    }
}
