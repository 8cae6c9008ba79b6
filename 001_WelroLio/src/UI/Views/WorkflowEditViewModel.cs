/*
 * Lets the user edit the list of workflows in one window: pick a workflow, rename it, add or
 * remove workflows, edit its ordered steps and choose which run triggers start it. The view-model
 * keeps two lazy caches, a name-sorted copy of the list model's workflows and the trigger items
 * for the current selection. Either cache is set to null to force a rebuild on the next getter
 * call. Nearly every edit ends with PersistWorkflows, which writes the whole list through the list
 * model, and closing the view writes it once more. Selection changes go through the
 * SelectedWorkflow and SelectedWorkflowStep setters, which move event handlers from the old item
 * to the new one, notify bindings and refresh the enabled state of the commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.ImportExport;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
	/// <summary>
	/// Holds its view through the base class and hooks the view's Loaded and Closed events in the
	/// constructor, unhooking them again in OnDispose.
	/// </summary>
	public class WorkflowEditViewModel : ViewReferencingModel<IWorkflowEditView>, IWorkflowEditViewModel
	{
		private readonly IWorkflowListModel _workflowListModel;
		private readonly ICommandHandler _commandHandler;
		private readonly IAppExportPluginProvider _appExportPluginProvider;
		private readonly IDialogShower _dialogShower;
		private readonly IAppDialogShower _appDialogShower;
		private readonly IEventAggregatorWrapper _eventAggregator;
		private readonly IWorkflowRunTriggerUtility _workflowRunTriggerUtility;
		private readonly INameValidator _nameValidator;
		private readonly IInjectionContainer _injectionContainer;
		private readonly ILogger _logger;
		private readonly IViewModelBehaviorHelper _viewModelBehaviorHelper;

		/// <summary>
		/// Name-sorted copy of the list model's workflows; null means GenerateWorkflows rebuilds it
		/// on the next read of Workflows, which is how edits make a re-sort happen.
		/// </summary>
		private IList<Workflow> _workflows;
		private Workflow _selectedWorkflow;
		private ICommand _addWorkflowCommandCommand;
		private ICommand _removeWorkflowCommandCommand;
		private WorkflowStep _selectedWorkflowStep;
		private ICommand _showStepOptionsCommandCommand;
		private ICommand _addWorkflowStepCommandCommand;
		private ICommand _removeWorkflowStepCommandCommand;
		private ICommand _moveWorkflowStepUpCommandCommand;
		private ICommand _moveWorkflowStepDownCommandCommand;
		/// <summary>
		/// Trigger items for the current workflow; null until RunTriggersItems is read, and reset
		/// to null by every change of the selected workflow.
		/// </summary>
		private IList<WorkflowRunTriggerItem> _runTriggerItems;
		private ICommand _closeCommand;

		public WorkflowEditViewModel(IWorkflowEditView view, IWorkflowListModel workflowListModel, ICommandHandler commandHandler, IAppExportPluginProvider appExportPluginProvider,
			IDialogShower dialogShower, IAppDialogShower appDialogShower, IEventAggregatorWrapper eventAggregator, IWorkflowRunTriggerUtility workflowRunTriggerUtility, INameValidator nameValidator,
			IInjectionContainer injectionContainer, ILogger logger, IViewModelBehaviorHelper viewModelBehaviorHelper)
			: base(view)
		{
			_workflowListModel = workflowListModel;
			_commandHandler = commandHandler;
			_appExportPluginProvider = appExportPluginProvider;
			_dialogShower = dialogShower;
			_appDialogShower = appDialogShower;
			_eventAggregator = eventAggregator;
			_workflowRunTriggerUtility = workflowRunTriggerUtility;
			_nameValidator = nameValidator;
			_injectionContainer = injectionContainer;
			_logger = logger;
			_viewModelBehaviorHelper = viewModelBehaviorHelper;
			RegisterListeners();
		}

		private void RegisterListeners()
		{
			View.Loaded += OnViewLoaded;
			View.Closed += OnViewClosed;
			// Registers this view-model with the behavior helper; ShowStepOptions toggles the
			// helper's IsCloseOnModalDialogShownPaused flag around its own options dialog.
			_viewModelBehaviorHelper.CloseOnModalDialogShown(this);
		}

		protected override void OnDispose()
		{
			// The handlers are removed through the view's dispatcher so the unhooking runs on the
			// thread that owns the view.
			View.Dispatcher.SafeDispatch(delegate
			{
				View.Loaded -= OnViewLoaded;
				View.Closed -= OnViewClosed;
			});
		}

		private void OnViewLoaded(object sender, RoutedEventArgs e)
		{
			// Picks the alphabetically first workflow only when nothing was selected before
			// loading; with an empty list the selection stays null.
			if ((_selectedWorkflow == null) && (HasWorkflows))
			{
				SelectedWorkflow = Workflows[0];
			}
		}

		private void OnViewClosed(object sender, EventArgs e)
		{
			PersistWorkflows();
		}

		private void PersistWorkflows()
		{
			_workflowListModel.WriteWorkflows();
		}

		public IList<Workflow> Workflows
		{
			// Reading this property may build the cache, so even the HasWorkflows check can
			// trigger a query of the list model.
			get { return _workflows ?? GenerateWorkflows(); }
		}

		private IList<Workflow> GenerateWorkflows()
		{
			_workflows = new List<Workflow>();
			// Only the cached copy is sorted; for workflows named "B" and "A" the cache holds
			// "A","B" while the list model keeps its own order.
			_workflows.AddRange(_workflowListModel.Workflows.OrderBy(eachWorkflow => eachWorkflow.Name));
			return _workflows;
		}

		private bool HasWorkflows
		{
			get { return (Workflows.Count > 0); }
		}

		public Workflow SelectedWorkflow
		{
			get { return _selectedWorkflow; }
			set
			{
				if (_selectedWorkflow != null)
				{
					_selectedWorkflow.NameChangeRequested -= OnSelectedWorkflowNameChangeRequested;
					_selectedWorkflow.NameChanged -= OnSelectedWorkflowNameChanged;
				}
				// Writes before switching so pending edits to the outgoing workflow are saved with
				// it.
				PersistWorkflows();
				_selectedWorkflow = value;
				// The step selection is cleared through the field; the notification of all public
				// properties below tells bindings about it.
				_selectedWorkflowStep = null;
				// Trigger items are rebuilt from the new workflow's triggers the next time
				// RunTriggersItems is read.
				ResetRunTriggerItems();
				NotifyAllPublicPropertiesChanged();
				_commandHandler.RaiseCanExecuteChanged(RemoveWorkflowCommand);
				View.SelectWorkflowNameText();
				if (_selectedWorkflow != null)
				{
					_selectedWorkflow.NameChangeRequested += OnSelectedWorkflowNameChangeRequested;
					_selectedWorkflow.NameChanged += OnSelectedWorkflowNameChanged;
					// Steps whose plugin is not among the visible plugins are dropped from the
					// newly selected workflow.
					RemoveNonVisiblePluginSteps();
				}
			}
		}

		private void RemoveNonVisiblePluginSteps()
		{
			// Walks backward so RemoveAt does not shift the steps still to be visited; for steps
			// a,b,c with b hidden, index 2 keeps c, index 1 removes b, index 0 keeps a.
			for (var index = SelectedWorkflow.Steps.Count - 1; index >= 0; index--)
			{
				WorkflowStep eachStep = SelectedWorkflow.Steps[index];
				String pluginUniqueId = eachStep.PluginUniqueId;
				IAppExportPlugin matchingPlugin = _appExportPluginProvider.VisibleAppExportPlugins.FirstOrDefault(x => x.UniqueId == pluginUniqueId);
				if (matchingPlugin == null)
				{
					_logger.ErrorFormat("Plugin [{0}] is not visible, so cannot be part of the currently edited workflow [{1}]. Removing step", pluginUniqueId, SelectedWorkflow);
					SelectedWorkflow.Steps.RemoveAt(index);
				}

			}
		}

		private void ResetRunTriggerItems()
		{
			// Detaches the handlers so items built for the previous workflow can no longer rewrite
			// triggers.
			if (_runTriggerItems != null)
			{
				foreach (WorkflowRunTriggerItem eachItem in _runTriggerItems)
				{
					eachItem.SelectionChanged -= OnRunTriggerItemSelectionChanged;
				}
				_runTriggerItems = null;
			}
		}

		private bool OnSelectedWorkflowNameChangeRequested(String newName, out String errorMessage)
		{
			// Returns whether the rename is allowed; the validator sees the whole list and the
			// workflow being renamed, and supplies errorMessage when it refuses.
			return _nameValidator.ValidateName(Workflows, SelectedWorkflow, newName, out errorMessage);
		}

		private void OnSelectedWorkflowNameChanged()
		{
			// Announces the rename with the renamed workflow as payload.
			_eventAggregator.Publish(new WorkflowRenamedEventPayload(SelectedWorkflow));
			//Trigger refresh of list so sorting occurs on new name
			_workflows = null;
			NotifyPropertyChanged("Workflows");
		}

		public Boolean HasSelectedWorkflow
		{
			get { return (SelectedWorkflow != null); }
		}

		public ICommand AddWorkflowCommand
		{
			get { return _addWorkflowCommandCommand ?? (_addWorkflowCommandCommand = _commandHandler.CreateCommand(AddWorkflow)); }
		}

		private void AddWorkflow(Object arg)
		{
			// The default name comes from a resource format given the count plus one; with three
			// workflows the argument is 4.
			var newWorkflow = new Workflow { Name = String.Format(Properties.Resources.WorkflowEditViewModel_DefaultWorkflowName, (Workflows.Count + 1)) };
			_workflowListModel.AddWorkflow(newWorkflow);
			PersistWorkflows();
			// The cache is dropped so the new workflow shows up in sorted order before it is
			// selected through the setter.
			_workflows = null;
			NotifyPropertyChanged("Workflows");
			SelectedWorkflow = newWorkflow;
		}

		public ICommand RemoveWorkflowCommand
		{
			get { return _removeWorkflowCommandCommand ?? (_removeWorkflowCommandCommand = _commandHandler.CreateCommand(RemoveWorkflow, CanRemoveWorkflow)); }
		}

		private Boolean CanRemoveWorkflow(Object arg)
		{
			return HasSelectedWorkflow;
		}

		private void RemoveWorkflow(Object arg)
		{
			String promptText = String.Format(Properties.Resources.WorkflowEditViewModel_DeleteWorkflowPrompt, SelectedWorkflow.Name);
			// The dialog's owner is the view cast to Window, which is null when the view is not a
			// Window.
			Boolean? answer = _dialogShower.ShowYesNoDialog(View as Window, Properties.Resources.WorkflowEditViewModel_DeleteWorkflowTitle, promptText, MessageBoxImage.Warning);
			// Both a dialog closed without an answer (null) and an explicit No cancel the removal.
			if ((answer == null) || (answer == false))
			{
				return;
			}
			// The position is taken from the sorted cache before the workflow is removed.
			Int32 index = Workflows.IndexOf(SelectedWorkflow);
			_workflowListModel.RemoveWorkflow(SelectedWorkflow);
			PersistWorkflows();
			Workflow newSelectedWorkflow;
			if (_workflowListModel.HasWorkflows)
			{
				// Moves the selection to the previous position; removing at index 3 selects index
				// 2, removing at index 0 stays at 0.
				index = Math.Max(0, index - 1);
				newSelectedWorkflow = _workflowListModel.Workflows[index];
			}
			else
			{
				newSelectedWorkflow = null;
			}
			_workflows = null;
			NotifyPropertyChanged("Workflows");
			// Going through the setter moves the name handlers to the new selection and rebuilds
			// the trigger items from its triggers.
			SelectedWorkflow = newSelectedWorkflow;
			// After the setter the step-related commands are refreshed too, since the step
			// selection is now null.
			_selectedWorkflowStep = null;
			NotifyAllPublicPropertiesChanged();
			_commandHandler.RaiseCanExecuteChanged(RemoveWorkflowCommand);
			_commandHandler.RaiseCanExecuteChanged(RemoveWorkflowStepCommand);
			_commandHandler.RaiseCanExecuteChanged(MoveWorkflowStepUpCommand);
			_commandHandler.RaiseCanExecuteChanged(MoveWorkflowStepDownCommand);
		}

		public WorkflowStep SelectedWorkflowStep
		{
			get { return _selectedWorkflowStep; }
			set
			{
				if (_selectedWorkflowStep != null)
				{
					// Unhooks the outgoing step so only the selected step can reset its options on
					// a plugin change.
					_selectedWorkflowStep.PluginUniqueIdChanged -= OnSelectedWorkflowStepPluginUniqueIdChanged;
				}
				_selectedWorkflowStep = value;
				NotifyAllPublicPropertiesChanged();
				_commandHandler.RaiseCanExecuteChanged(RemoveWorkflowStepCommand);
				_commandHandler.RaiseCanExecuteChanged(MoveWorkflowStepUpCommand);
				_commandHandler.RaiseCanExecuteChanged(MoveWorkflowStepDownCommand);
				if (_selectedWorkflowStep != null)
				{
					_selectedWorkflowStep.PluginUniqueIdChanged += OnSelectedWorkflowStepPluginUniqueIdChanged;
				}
			}
		}

		private void OnSelectedWorkflowStepPluginUniqueIdChanged()
		{
			// Changing the plugin of the selected step replaces its options with that plugin's
			// defaults.
			CopyDefaultOptionsToSelectedStep();
		}

		private void CopyDefaultOptionsToSelectedStep()
		{
			// Clearing first means a plugin without step options leaves the step with no options
			// at all.
			SelectedWorkflowStep.Options.Clear();
			IAppExportPlugin appExportPlugin = _appExportPluginProvider.GetPluginById(SelectedWorkflowStep.PluginUniqueId);
			if (!appExportPlugin.SupportsWorkflowStepOptions)
			{
				return;
			}
			foreach (WorkflowStepOption eachWorkflowStepOption in appExportPlugin.DefaultWorkflowStepOptions)
			{
				// Each default is cloned so editing the step's options leaves the plugin's
				// defaults unchanged.
				SelectedWorkflowStep.Options.Add(eachWorkflowStepOption.Clone());
			}
		}

		public Boolean HasSelectedWorkflowStep
		{
			get { return (SelectedWorkflowStep != null); }
		}

		public IList<IAppExportPlugin> AppExportPlugins
		{
			get { return _appExportPluginProvider.VisibleAppExportPlugins; }
		}

		public ICommand ShowStepOptionsCommand
		{
			get { return _showStepOptionsCommandCommand ?? (_showStepOptionsCommandCommand = _commandHandler.CreateCommand(ShowStepOptions)); }
		}

		private void ShowStepOptions(Object arg)
		{
			// Refreshes the choices of list options before the dialog shows them.
			CopyDefaultListOptionsToSelectedStep();
			// The helper's pause flag is set before the dialog and cleared inside the callback
			// once the options view-model has been configured with the step and this view.
			_viewModelBehaviorHelper.IsCloseOnModalDialogShownPaused = true;
			_appDialogShower.CreateAndShowDialogFor<IWorkflowOptionsViewModel>(delegate(IWorkflowOptionsViewModel vm)
			{
				vm.Configure(SelectedWorkflowStep, View);
				_viewModelBehaviorHelper.IsCloseOnModalDialogShownPaused = false;
			});
			// The step's options are written once the dialog call returns.
			PersistWorkflows();
		}

		private void CopyDefaultListOptionsToSelectedStep()
		{
			if (!SelectedWorkflowStep.HasOptions)
			{
				return;
			}
			IAppExportPlugin appExportPlugin = _appExportPluginProvider.GetPluginById(SelectedWorkflowStep.PluginUniqueId);
			IList<WorkflowStepOption> defaultWorkflowStepOptions = appExportPlugin.DefaultWorkflowStepOptions;
			for (var index = 0; index < SelectedWorkflowStep.Options.Count; index++)
			{
				WorkflowStepOption option = SelectedWorkflowStep.Options[index];
				// Only list options change: their choices are replaced by the plugin default with
				// the same key, and First throws InvalidOperationException if the defaults lack
				// that key.
				if (option.OptionType == WorkflowStepOptionTypes.List)
				{
					option.OptionValues.Clear();
					WorkflowStepOption defaultOption = defaultWorkflowStepOptions.First(x => x.Key == option.Key);
					option.OptionValues.AddRange(defaultOption.OptionValues);
				}
			}
		}

		public ICommand AddWorkflowStepCommand
		{
			get { return _addWorkflowStepCommandCommand ?? (_addWorkflowStepCommandCommand = _commandHandler.CreateCommand(AddWorkflowStep)); }
		}

		private void AddWorkflowStep(Object arg)
		{
			Workflow workflow = SelectedWorkflow;
			// New steps get the preferred plugin and are set to ignore failures.
			var newStep = new WorkflowStep { PluginUniqueId = GetDefaultPluginUniqueIdToSelect(), ShouldIgnoreFailures = true };
			workflow.Steps.Add(newStep);
			// Briefly nulls the selection with a notification so bindings on SelectedWorkflow see
			// a change and re-read the workflow, then restores it in the field, bypassing the
			// setter that would persist, reset triggers and clear the step.
			_selectedWorkflow = null;
			NotifyPropertyChanged("SelectedWorkflow");
			_selectedWorkflow = workflow;
			SelectedWorkflowStep = newStep;
			// Defaults are copied explicitly because the plugin id was set before the
			// PluginUniqueIdChanged handler was attached.
			CopyDefaultOptionsToSelectedStep();
			PersistWorkflows();
		}

		private String GetDefaultPluginUniqueIdToSelect()
		{
			// Prefers the first available visible plugin, otherwise the first visible one; First
			// throws when no plugin is visible.
			IAppExportPlugin preferredPlugin = AppExportPlugins.FirstOrDefault(x => x.IsAvailable) ?? AppExportPlugins.First();
			return preferredPlugin.UniqueId;
		}

		public ICommand RemoveWorkflowStepCommand
		{
			get { return _removeWorkflowStepCommandCommand ?? (_removeWorkflowStepCommandCommand = _commandHandler.CreateCommand(RemoveWorkflowStep, CanRemoveWorkflowStep)); }
		}

		private Boolean CanRemoveWorkflowStep(Object arg)
		{
			return HasSelectedWorkflowStep;
		}

		private void RemoveWorkflowStep(Object arg)
		{
			Workflow workflow = SelectedWorkflow;
			Int32 index = workflow.Steps.IndexOf(SelectedWorkflowStep);
			workflow.Steps.RemoveAt(index);
			WorkflowStep newStepToSelect;
			if (workflow.HasSteps)
			{
				// Selects the previous step; removing the only step leaves the selection null.
				index = Math.Max(0, index - 1);
				newStepToSelect = workflow.Steps[index];
			}
			else
			{
				newStepToSelect = null;
			}
			ReselectStepAndPersistData(workflow, newStepToSelect);
		}

		public ICommand MoveWorkflowStepUpCommand
		{
			get { return _moveWorkflowStepUpCommandCommand ?? (_moveWorkflowStepUpCommandCommand = _commandHandler.CreateCommand(MoveWorkflowStepUp, CanMoveWorkflowStepUp)); }
		}

		private Boolean CanMoveWorkflowStepUp(Object arg)
		{
			if (!HasSelectedWorkflowStep)
			{
				return false;
			}
			var steps = SelectedWorkflow.Steps;
			// Moving up is allowed for any selected step except the first.
			return ((steps.Count > 1) && (steps.IndexOf(SelectedWorkflowStep) != 0));
		}

		private void MoveWorkflowStepUp(Object arg)
		{
			Workflow workflow = SelectedWorkflow;
			WorkflowStep step = SelectedWorkflowStep;
			var steps = workflow.Steps;
			Int32 index = steps.IndexOf(step);
			steps.RemoveAt(index);
			// A step at index 2 is removed and reinserted at index 1, trading places with its
			// predecessor.
			steps.Insert(index - 1, step);
			ReselectStepAndPersistData(workflow, step);
		}

		private void ReselectStepAndPersistData(Workflow workflow, WorkflowStep selectedStep)
		{
			// The same null-and-restore trick as in AddWorkflowStep makes bindings refresh the
			// reordered step list.
			_selectedWorkflow = null;
			NotifyPropertyChanged("SelectedWorkflow");
			_selectedWorkflow = workflow;
			SelectedWorkflowStep = selectedStep;
			NotifyAllPublicPropertiesChanged();
			_commandHandler.RaiseCanExecuteChanged(RemoveWorkflowStepCommand);
			_commandHandler.RaiseCanExecuteChanged(MoveWorkflowStepUpCommand);
			_commandHandler.RaiseCanExecuteChanged(MoveWorkflowStepDownCommand);
			PersistWorkflows();
		}

		public ICommand MoveWorkflowStepDownCommand
		{
			get { return _moveWorkflowStepDownCommandCommand ?? (_moveWorkflowStepDownCommandCommand = _commandHandler.CreateCommand(MoveWorkflowStepDown, CanMoveWorkflowStepDown)); }
		}

		private Boolean CanMoveWorkflowStepDown(Object arg)
		{
			if (!HasSelectedWorkflowStep)
			{
				return false;
			}
			var steps = SelectedWorkflow.Steps;
			// Moving down is allowed for any selected step except the last.
			return ((steps.Count > 1) && (steps.IndexOf(SelectedWorkflowStep) != (steps.Count - 1)));
		}

		private void MoveWorkflowStepDown(Object arg)
		{
			Workflow workflow = SelectedWorkflow;
			WorkflowStep step = SelectedWorkflowStep;
			var steps = workflow.Steps;
			Int32 index = steps.IndexOf(step);
			steps.RemoveAt(index);
			// For three steps with the selected one at index 0, removal leaves two and inserting
			// at 1 makes it the second step.
			steps.Insert(index + 1, step);
			ReselectStepAndPersistData(workflow, step);
		}

		public IList<WorkflowRunTriggerItem> RunTriggersItems
		{
			get { return _runTriggerItems ?? GenerateRunTriggers(); }
		}

		private IList<WorkflowRunTriggerItem> GenerateRunTriggers()
		{
			// One item per default trigger, created through the container with the trigger as
			// constructor argument.
			_runTriggerItems = new List<WorkflowRunTriggerItem>();

			IList<WorkflowRunTrigger> defaultRunTriggers = _workflowRunTriggerUtility.DefaultRunTriggers;
			foreach (WorkflowRunTrigger eachRunTrigger in defaultRunTriggers)
			{
				WorkflowRunTriggerItem eachItem = _injectionContainer.GetInstance<WorkflowRunTriggerItem, WorkflowRunTrigger>(eachRunTrigger);
				// An item starts selected only if the selected workflow already has that trigger;
				// with no workflow all items start unselected.
				eachItem.IsSelected = ((HasSelectedWorkflow) && SelectedWorkflow.RunTriggers.Contains(eachRunTrigger));
				eachItem.SelectionChanged += OnRunTriggerItemSelectionChanged;
				_runTriggerItems.Add(eachItem);
			}

			return _runTriggerItems;
		}

		private void OnRunTriggerItemSelectionChanged(ISelectable workflowRunTriggerItem)
		{
			if (!HasSelectedWorkflow)
			{
				return;
			}
			// The workflow's trigger list is rebuilt from every selected item in item order rather
			// than updated for the one item that changed.
			SelectedWorkflow.RunTriggers.Clear();
			IEnumerable<WorkflowRunTrigger> selectedRunTriggers = RunTriggersItems.Where(eachItem => eachItem.IsSelected).Select(eachItem => eachItem.DataItem);
			SelectedWorkflow.RunTriggers.AddRange(selectedRunTriggers);
			PersistWorkflows();
		}

		public ICommand CloseCommand
		{
			get { return _closeCommand ?? (_closeCommand = _commandHandler.CreateCommand(Close)); }
		}

		private void Close(Object arg)
		{
			// Closing the view raises Closed, whose handler writes the workflows.
			View.Close();
		}
	}
}
