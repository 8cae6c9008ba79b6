/*
 * Supplies the options offered for workflow steps, and starts one step's palette export through a
 * given plugin, with completion reported through doneAction.
 */
using WelroLio.Core.ColorObjects;
using System;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IAppExportWorkflowOptionModel
    {
        IList<WorkflowStepOption> WorkflowStepOptions { get; }
        bool BeginExportForWorkflowStep(IAppExportPlugin appExportPlugin, WorkflowStep workflowStep, IPalette palette, WorkflowRunState workflowRunState, Action<AppExportCompleteEventPayload> doneAction);
    }
}
