/*
 * Shows the workflows chosen for auto-run as selectable items, all selected at first, and runs the
 * selected ones one after another on a background thread. Configure supplies the entries, and
 * WorkflowAutoRunEntryItems turns them into items on first read. Each item's selection changes are
 * hooked to refresh RunCommand and the select-all state. Run closes the view and then starts each
 * selected workflow, blocking on an AutoResetEvent that the WorkflowRunStatusChanged subscription
 * sets once a run reports it is no longer running.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.ItemObjects;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
	public class WorkflowAutoRunViewModel : ViewReferencingModel<IWorkflowAutoRunView>, IWorkflowAutoRunViewModel
	{
		private readonly IWorkflowRunner _workflowRunner;
		private readonly ICommandHandler _commandHandler;
		private readonly ISelectAllTracker<IWorkflowAutoRunEntryItem> _selectAllTracker;
		private readonly IInjectionContainer _injectionContainer;
		private readonly IDispatcherWrapper _dispatcherWrapper;
		private IList<WorkflowAutoRunEntry> _workflowAutoRunEntries;
		private IList<IWorkflowAutoRunEntryItem> _workflowAutoRunEntryItems;
		private ICommand _runCommand;
		private ICommand _cancelCommand;
		/// <summary>
		/// Set by OnWorkflowRunStatusChanged and waited on by RunSelectedWorkflows. As an
		/// AutoResetEvent, it keeps a Set that arrives before WaitOne, and each WaitOne consumes
		/// one signal.
		/// </summary>
		private readonly AutoResetEvent _workflowRunWait = new AutoResetEvent(false);

		public WorkflowAutoRunViewModel(IWorkflowAutoRunView view, IWorkflowRunner workflowRunner, ICommandHandler commandHandler, ISelectAllTracker<IWorkflowAutoRunEntryItem> selectAllTracker, IEventAggregatorWrapper eventAggregator, IInjectionContainer injectionContainer, IDispatcherWrapper dispatcherWrapper) : base(view)
		{
			_workflowRunner = workflowRunner;
			_commandHandler = commandHandler;
			_selectAllTracker = selectAllTracker;
			_injectionContainer = injectionContainer;
			_dispatcherWrapper = dispatcherWrapper;

			RegisterListeners(eventAggregator);
		}

		private void RegisterListeners(IEventAggregatorWrapper eventAggregator)
		{
			eventAggregator.Subscribe<WorkflowRunStatusChangedEventPayload>(OnWorkflowRunStatusChanged);
		}

		protected override void OnDispose()
		{
			// Checks the field, not the property, so disposing never builds items just to unhook
			// them.
			if (HasWorkflowAutoRunEntryItems)
			{
				foreach (IWorkflowAutoRunEntryItem item in WorkflowAutoRunEntryItems)
				{
					item.SelectionChanged -= OnItemSelectionChanged;
				}
			}
		}

		private void OnWorkflowRunStatusChanged(WorkflowRunStatusChangedEventPayload e)
		{
			if (!e.IsRunning)
			{
				_workflowRunWait.Set();
			}
		}

		/// <summary>
		/// Must be called before WorkflowAutoRunEntryItems is first read, since generation
		/// enumerates this list.
		/// </summary>
		public void Configure(IList<WorkflowAutoRunEntry> workflowAutoRunEntries)
		{
			_workflowAutoRunEntries = workflowAutoRunEntries;
		}

		public IList<IWorkflowAutoRunEntryItem> WorkflowAutoRunEntryItems
		{
			get { return _workflowAutoRunEntryItems ?? GenerateWorkflowAutoRunEntryItems(); }
		}

		private IList<IWorkflowAutoRunEntryItem> GenerateWorkflowAutoRunEntryItems()
		{
			_workflowAutoRunEntryItems = new List<IWorkflowAutoRunEntryItem>();
			IWorkflowAutoRunEntryItem item;
			foreach (WorkflowAutoRunEntry workflowAutoRunEntry in _workflowAutoRunEntries)
			{
				item = _injectionContainer.GetInstance<IWorkflowAutoRunEntryItem, WorkflowAutoRunEntry>(workflowAutoRunEntry);
				_workflowAutoRunEntryItems.Add(item);
				// Items are selected before the handler is attached, so these initial selections
				// never reach OnItemSelectionChanged.
				item.IsSelected = true;
				item.SelectionChanged += OnItemSelectionChanged;
			}
			return _workflowAutoRunEntryItems;
		}

		private void OnItemSelectionChanged(ISelectable selectableItem)
		{
			_commandHandler.RaiseCanExecuteChanged(RunCommand);
			// The property change is raised only when the tracker reports that the select-all
			// state changed.
			if (_selectAllTracker.SetFromItemSelections(WorkflowAutoRunEntryItems))
			{
				NotifyPropertyChanged("ShouldAllItemsBeSelected");
			}
		}

		public bool HasWorkflowAutoRunEntryItems
		{
			get { return _workflowAutoRunEntryItems != null && _workflowAutoRunEntryItems.Count > 0; }
		}

		public bool? ShouldAllItemsBeSelected
		{
			get { return _selectAllTracker.ShouldAllItemsBeSelected; }
			set
			{
				if (_selectAllTracker.SetFromValue(value, WorkflowAutoRunEntryItems))
				{
					NotifyPropertyChanged("ShouldAllItemsBeSelected");
				}
			}
		}

		public ICommand RunCommand
		{
			get { return _runCommand ?? (_runCommand = _commandHandler.CreateCommand(Run, CanRun)); }
		}

		private bool CanRun(object arg)
		{
			bool result = WorkflowAutoRunEntryItems.Any(x => x.IsSelected);
			return result;
		}

		private void Run(object arg)
		{
			View.Close();
			_dispatcherWrapper.BeginRunOnNonMainThread(RunSelectedWorkflows);
		}

		/// <summary>
		/// Runs off the main thread. Each WaitOne blocks until a status event with IsRunning false
		/// arrives, so selected workflows run one at a time in list order.
		/// </summary>
		private void RunSelectedWorkflows()
		{
			foreach (IWorkflowAutoRunEntryItem item in WorkflowAutoRunEntryItems)
			{
				if (!item.IsSelected)
				{
					continue;
				}

				WorkflowAutoRunEntry workflowAutoRunEntry = item.WorkflowAutoRunEntry;

				_workflowRunner.BeginWorkflow(workflowAutoRunEntry.Workflow, workflowAutoRunEntry.Palettes.ToArray());
				_workflowRunWait.WaitOne();
			}
		}

		public ICommand CancelCommand
		{
			get { return _cancelCommand ?? (_cancelCommand = _commandHandler.CreateCommand(Cancel)); }
		}
		private void Cancel(object arg)
		{
			View.Close();
		}
	}
}
