/*
 * Model for a workflow step's options dialog: Configure takes the step and its owner window, after
 * which the model exposes the step's options, the chosen option and its description, plus commands
 * to browse for a folder and to close.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IWorkflowOptionsViewModel : IViewReferencingModel, INotifyPropertyChanged
    {
        void Configure(WorkflowStep selectedWorkflowStep, IWindow ownerWindow);

        WorkflowStep SelectedWorkflowStep { get; } // may be null
        
        /// <summary>
        /// Flag counterpart to the nullable SelectedWorkflowStep; HasSelectedOption does the same
        /// for SelectedOption.
        /// </summary>
        bool HasSelectedWorkflowStep { get; }

        string DialogTitle { get; }

        IList<WorkflowStepOption> WorkflowOptions { get; }

        WorkflowStepOption SelectedOption { get; set; } // may be null

        bool HasSelectedOption { get; }

        string SelectedOptionDescription { get; }
    
        ICommand BrowseForFolderCommand { get; }

        ICommand CloseCommand { get; }
    }
}
