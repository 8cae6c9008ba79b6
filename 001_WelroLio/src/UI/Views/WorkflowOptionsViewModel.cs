/*
 * View model for a dialog that edits the options of a single workflow step. A caller runs
 * Configure first; it stores the step, preselects the step's first option when there is one, and
 * sets the dialog owner. The title, option list and description are all derived from the selected
 * step and option, so each setter re-raises change notification for every public property. The
 * browse command opens a folder picker seeded from the selected option, writes the chosen path
 * back into that option, and asks the view to refresh its text box.
 */
#region

using System.Collections.Generic;
using System.Windows.Input;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Properties;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

#endregion

namespace WelroLio.UI.Views
{
    public class WorkflowOptionsViewModel : ViewReferencingModel<IWorkflowOptionsView>, IWorkflowOptionsViewModel
    {
        private readonly IAppExportPluginProvider _appExportPluginProvider;
        private readonly ICommandHandler _commandHandler;
        private readonly IDialogShower _dialogShower;

        private WorkflowStep _selectedWorkflowStep;
        private WorkflowStepOption _selectedOption;
        private ICommand _browseForFolderCommand;
        private ICommand _closeCommand;

        /// <summary>
        /// The view, plugin provider, command factory and dialog service are injected; only the
        /// behavior helper is used here and not kept.
        /// </summary>
        public WorkflowOptionsViewModel(IWorkflowOptionsView view, IAppExportPluginProvider appExportPluginProvider, ICommandHandler commandHandler, IDialogShower dialogShower, IViewModelBehaviorHelper viewModelBehaviorHelper) : base(view)
        {
            _appExportPluginProvider = appExportPluginProvider;
            _commandHandler = commandHandler;
            _dialogShower = dialogShower;
            RegisterListeners(viewModelBehaviorHelper);
        }

        private void RegisterListeners(IViewModelBehaviorHelper viewModelBehaviorHelper)
        {
            // Registers this view model with the helper's close-on-modal-dialog behavior; the
            // second argument is passed as null.
            viewModelBehaviorHelper.CloseOnModalDialogShown(this, null);
        }

        /// <summary>
        /// Must run before the derived properties are meaningful, since they all return null until
        /// a step is set. The owner is assigned only when one is given, and it must be a WPF Window
        /// at runtime or the cast throws InvalidCastException.
        /// </summary>
        public void Configure(WorkflowStep selectedWorkflowStep, IWindow ownerWindow)
        {
            SelectedWorkflowStep = selectedWorkflowStep;
            if (ownerWindow != null)
            {
                View.Owner = (System.Windows.Window)ownerWindow;
            }
        }

        public WorkflowStep SelectedWorkflowStep
        {
            get { return _selectedWorkflowStep; }
            // The value must not be null because HasOptions is read at once. The backing field is
            // set directly so there is a single notification; when the step has no options, the
            // previously selected option is left in place.
            private set
            {
                _selectedWorkflowStep = value;
                if (_selectedWorkflowStep.HasOptions)
                {
                    _selectedOption = _selectedWorkflowStep.Options[0];
                }
                NotifyAllPublicPropertiesChanged();
            }
        }

        public bool HasSelectedWorkflowStep { get { return SelectedWorkflowStep != null; } }

        public string DialogTitle
        {
            get
            {
                if (!HasSelectedWorkflowStep)
                {
                    return null;
                }
                // The title is built by inserting the display name of the step's plugin, looked up
                // by its unique id, into a resource format string.
                var plugin = _appExportPluginProvider.GetPluginById(SelectedWorkflowStep.PluginUniqueId);
                string title = string.Format(Resources.WorkflowOptionsViewModel_DialogTitleFormat, plugin.DisplayName);
                return title;
            }
        }

        public IList<WorkflowStepOption> WorkflowOptions
        {
            get
            {
                return HasSelectedWorkflowStep ? SelectedWorkflowStep.Options : null;
            }
        }

        public WorkflowStepOption SelectedOption
        {
            get { return _selectedOption; }
            // Every public property is refreshed because HasSelectedOption and
            // SelectedOptionDescription both derive from this value.
            set
            {
                _selectedOption = value;
                NotifyAllPublicPropertiesChanged();
            }
        }

        public bool HasSelectedOption { get { return SelectedOption != null; } }

        public string SelectedOptionDescription
        {
            get
            {
                return HasSelectedOption ? SelectedOption.DisplayDescription : null;
            }
        }

        public ICommand BrowseForFolderCommand
        {
            // The command is created lazily on first read, and later reads return that same
            // instance.
            get { return _browseForFolderCommand ?? (_browseForFolderCommand = _commandHandler.CreateCommand(BrowseForFolder)); }
        }

        private void BrowseForFolder(object arg)
        {
            // Requires a selected option: its description becomes the dialog prompt and its
            // current value the starting folder.
            string result = _dialogShower.ShowFolderOpenDialog(SelectedOption.DisplayDescription, SelectedOption.Value);
            // A null result leaves the option unchanged. Otherwise the view is refreshed
            // explicitly, because assigning Value on the option raises no notification from this
            // view model.
            if (result != null)
            {
                // Save the selected folder path.
                SelectedOption.Value = result;

                // Update the text box manually.
                View.RefreshCurrentTextBoxData();
            }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = _commandHandler.CreateCommand(Close)); }
        }

        private void Close(object arg)
        {
            // Closing goes through the view, which owns the window.
            View.Close();
        }
    }
}
