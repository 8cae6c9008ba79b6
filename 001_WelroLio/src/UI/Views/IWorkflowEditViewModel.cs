using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.UI.ImportExport;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// View model for editing workflows, their ordered steps and their run triggers.
    /// </summary>
    public interface IWorkflowEditViewModel : IViewReferencingModel, INotifyPropertyChanged
    {
        IList<Workflow> Workflows { get; }

        /// <summary>
        /// Null if none is selected.
        /// </summary>
        Workflow SelectedWorkflow { get; set; }

        /// <summary>
        /// Mirrors SelectedWorkflow being non-null, for binding.
        /// </summary>
        bool HasSelectedWorkflow { get; }

        /// <summary>
        /// Adds a workflow.
        /// </summary>
        ICommand AddWorkflowCommand { get; }

        /// <summary>
        /// Removes the selected workflow.
        /// </summary>
        ICommand RemoveWorkflowCommand { get; }


        /// <remarks>
        /// Just providing a read only property does not make this work. Even when I publish the property with a ding.
        /// (Maybe it doesn't notify about property changes on ends and I'll need a nice "mixin" for that, deriving 
        /// from ObservableCollection.)
        /// </remarks>
        WorkflowStep SelectedWorkflowStep { get; set; }
        
        /// <summary>
        /// Mirrors SelectedWorkflowStep being non-null, for binding.
        /// </summary>
        bool HasSelectedWorkflowStep { get; }

        /// <summary>
        /// Export plugins that a step can use.
        /// </summary>
        IList<IAppExportPlugin> AppExportPlugins { get; }
        /// <summary>
        /// Opens the options for the selected step.
        /// </summary>
        ICommand ShowStepOptionsCommand { get; }

        ICommand AddWorkflowStepCommand { get; }
        ICommand RemoveWorkflowStepCommand { get; }
        /// <summary>
        /// Move commands change the step order, which is the order the steps run in.
        /// </summary>
        ICommand MoveWorkflowStepUpCommand { get; }
        ICommand MoveWorkflowStepDownCommand { get; }


        /// <summary>
        /// Trigger choices that decide when the workflow runs.
        /// </summary>
        IList<WorkflowRunTriggerItem> RunTriggersItems { get; }


        ICommand CloseCommand { get; }
    }
}
