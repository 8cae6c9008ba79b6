/*
 * Runs one workflow at a time over one or more palettes, going through every palette for a step
 * before moving to the next step. Each step is started through its export plugin with
 * OnWorkflowStepCompleted as the callback. That callback advances the step and palette indexes and
 * starts the next pair, so a run proceeds as a chain of completions. While a run is active, app
 * quit requests are suspended. When it ends, queued batch file operations in the shared run state
 * are processed and waiting activity items are completed with the result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.Core;
using WelroLio.UI.ImportExport;

namespace WelroLio.Core.ImportExport.AppExport
{
	[InjectedSingleton]
    public class WorkflowRunner : IWorkflowRunner
    {
		#region constants

		//Identifies this class when suspending and resuming app quit requests
		private const string AppQuitDebugSource = "running workflow";

		#endregion


		#region member variables

		private readonly IAppExportPluginProvider _appExportPluginProvider;
		private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IAppQuitRequestTracker _appQuitRequestTracker;
        private readonly IDialogShower _dialogShower;
        private readonly ILogger _logger;
    	private readonly IBatchFileProcessor _batchFileProcessor;

        /// <summary>
        /// These fields hold the run's position. BeginWorkflow sets all of them, and
        /// CompleteWorkflow resets the workflow, step and run state.
        /// </summary>
        private Workflow _currentWorkflow;
        private Int32 _currentWorkflowStepIndex;
    
        private IPalette[] _currentPalettes;
        private Int32 _currentPaletteIndex;

        private WorkflowStep _currentWorkflowStep;

    	/// <summary>
    	/// Shared by every step of a run; CompleteWorkflow reads its batch queue and waiting
    	/// activity items.
    	/// </summary>
    	private WorkflowRunState _workflowRunState;
		#endregion


		#region properties & construction

		public WorkflowRunner(IAppExportPluginProvider appExportPluginProvider, IEventAggregatorWrapper eventAggregator, IAppQuitRequestTracker appQuitRequestTracker, 
            IDialogShower dialogShower, ILogger logger, IBatchFileProcessor batchFileProcessor)
		{
			_appExportPluginProvider = appExportPluginProvider;
            _eventAggregator = eventAggregator;
            _appQuitRequestTracker = appQuitRequestTracker;
            _dialogShower = dialogShower;
            _logger = logger;
        	_batchFileProcessor = batchFileProcessor;
        }

        public Boolean IsRunning { get; private set; }

	    /// <summary>
	    /// Suspend and resume use the same source name, so each run suspends quitting once and
	    /// resumes it once when it ends.
	    /// </summary>
	    private void SetIsRunning(Boolean value)
        {
            IsRunning = value;
            if (IsRunning)
            {
                _appQuitRequestTracker.SuspendQuit(AppQuitDebugSource);
            }
            else
            {
                _appQuitRequestTracker.ResumeQuit(AppQuitDebugSource);
            }
			_eventAggregator.Publish(new WorkflowRunStatusChangedEventPayload(_currentWorkflow, IsRunning));
        }
		#endregion


		#region BeginWorkflow

        public void BeginWorkflow(Workflow workflow, params IPalette[] palettes)
        {
            // Only one run at a time: a second call while running throws instead of queuing.
            if (IsRunning)
            {
                throw new ApplicationException("Last workflow is still executing.");
            }
            if (palettes == null || palettes.Length == 0)
            {
                throw new ArgumentException("Must specify at least 1 palette to process using the workflow.");
            }

	        // Running is set before the step check, so a workflow with no steps still goes through
	        // CompleteWorkflow, which resumes quitting and publishes the stopped status.
	        SetIsRunning(true);
            _currentWorkflow = workflow;
            _currentWorkflowStepIndex = 0;
            _currentPalettes = palettes;
            _currentPaletteIndex = 0;
            if (!_currentWorkflow.HasSteps)
            {
                _logger.InfoFormat("Not starting worklow [{0}] because it has no steps", _currentWorkflow);
                    // No run state exists yet here, so CompleteWorkflow's null check skips batch
                    // processing.
                    CompleteWorkflow();
                return;
            }
			_workflowRunState = new WorkflowRunState();
			_logger.InfoFormat("Running worklow [{0}] with {1} steps", _currentWorkflow, _currentWorkflow.Steps.Count);
            ProcessNextWorkflowStepOrPalette();
        }
		#endregion


		#region continue workflow

        private void ProcessNextWorkflowStepOrPalette()
        {
            // Order example with 2 steps and 3 palettes: (step 1, palette 1), (1, 2), (1, 3), (2,
            // 1), (2, 2), (2, 3).
            _currentWorkflowStep = _currentWorkflow.Steps[_currentWorkflowStepIndex];
            var currentPalette = _currentPalettes[_currentPaletteIndex];

			var appExportPlugin = _appExportPluginProvider.GetPluginById(_currentWorkflowStep.PluginUniqueId);
            var currentWorkflowName = _currentWorkflow.Name;
            var currentExportPluginDisplayName = appExportPlugin.DisplayName;

            // An unavailable plugin is reported and then treated as a failed export, so the step's
            // ShouldIgnoreFailures decides whether the run goes on.
            if (!appExportPlugin.IsAvailableForPalette(currentPalette, true))
            {
                var errorMessage = string.Format(Resources.WorkflowRunner_ErrorAppPluginIsUnavailable, 
                    _currentWorkflowStepIndex + 1, currentWorkflowName, currentExportPluginDisplayName, currentPalette.NameWithBridgeToItem);

                CompleteStepWithError(appExportPlugin, errorMessage);
                return;
            }
	        var workflowStepSuccessfullyStarted = appExportPlugin.BeginExportForWorkflowStep(_currentWorkflowStep, currentPalette, _workflowRunState, OnWorkflowStepCompleted);
	        if (!workflowStepSuccessfullyStarted)
	        {
				var errorMessage = string.Format(
					Resources.WorkflowRunner_ErrorStartingWorkflowStep_Text,
					_currentWorkflowStepIndex + 1,
					currentExportPluginDisplayName,
					currentWorkflowName);
				CompleteStepWithError(appExportPlugin, errorMessage);
	        }
        }

        private void CompleteStepWithError(IAppExportPlugin appExportPlugin, string errorMessage)
        {
            _dialogShower.ShowErrorDialog(errorMessage);

            OnWorkflowStepCompleted(new AppExportCompleteEventPayload(appExportPlugin, false));
        }

        private void OnWorkflowStepCompleted(AppExportCompleteEventPayload e)
        {
            // Completions that arrive after the run ended are logged and ignored, so they can't
            // restart the chain.
            if (!IsRunning)
            {
                _logger.ErrorFormat("Workflow step [{0}] is notifying of completion, but workflow is not running", e.PluginDisplayName);
                return;
            }

            //A step without a result stops the workflow; a failed step stops it unless the step ignores failures
            var ignoreFailures = true;

            // ExportResult is a nullable bool: true continues, false continues only if the step
            // ignores failures, and null always stops the run.
            if (e.ExportResult == false)
            {
                ignoreFailures = _currentWorkflowStep.ShouldIgnoreFailures;
            }
            else if (!e.ExportResult.HasValue)
            {
                ignoreFailures = false;
            }

            if (!ignoreFailures)
            {
                CompleteWorkflow();
                return;
            }
            
            //Go to the next palette.  If we're at the last palette, go back to the first and then check the steps
            if (++_currentPaletteIndex == _currentPalettes.Length)
            {
                _currentPaletteIndex = 0;
                // Example with 3 palettes and 2 steps: after palette index 2 of step 0, the
                // palette index wraps to 0 and the step index becomes 1. After palette index 2 of
                // step 1, the step index reaches 2, equal to the step count, and the run
                // completes.
                if (++_currentWorkflowStepIndex == _currentWorkflow.Steps.Count)
                {
                     CompleteWorkflow();
                     return;
                }
            }
            ProcessNextWorkflowStepOrPalette();
        }
		#endregion


		#region CompleteWorkflow

        private void CompleteWorkflow()
        {
			if (_workflowRunState != null && _workflowRunState.HasBatchFileOperations)
			{
				// Batch operations run once, at the end of the whole run, and their single success
				// flag is applied to every waiting activity item.
				var success = _batchFileProcessor.DoBatchOperations(_workflowRunState.BatchQueue);
				_logger.DebugFormat("{0} workflow batch operations were processed {1}", _workflowRunState.BatchQueue.BatchFileOperationCount, success ? "successfully" : "unsuccessfully");
				if (_workflowRunState.HasWaitingActivityItems)
				{
					foreach(var eachItem in _workflowRunState.WaitingActivityItems)
					{
						eachItem.CompleteBasedOnResult(success);
					}
				}
			}
            
            //reset the vars
            var completedWorkflow = _currentWorkflow;
            // Palettes and the palette index aren't reset here; BeginWorkflow sets them again
            // before the next run.
            _currentWorkflow = null;
            _currentWorkflowStepIndex = 0;
            _currentWorkflowStep = null;
        	_workflowRunState = null;

            _logger.DebugFormat("Workflow [{0}] is complete", completedWorkflow);
            // Done last, so IsRunning is still true during batch processing and a new
            // BeginWorkflow call is refused until cleanup is finished.
            SetIsRunning(false);
        }
		#endregion
	}
}
