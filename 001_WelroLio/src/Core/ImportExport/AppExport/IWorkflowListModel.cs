using System;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport.AppExport
{
    public interface IWorkflowListModel
    {
        /// <summary>
        /// WorkflowListChanged fires when workflows are added or removed; WorkflowDataWritten fires
        /// after WriteWorkflows saves them.
        /// </summary>
        event Action WorkflowListChanged;
        event Action WorkflowDataWritten;

        IList<Workflow> Workflows { get; }

        bool HasWorkflows { get; }
        void AddWorkflow(Workflow workflow);
        void RemoveWorkflow(Workflow workflow);
        void ReadWorkflows();
        void WriteWorkflows();

        /// <summary>
        /// Find a workflow by name; if not found, return null
        /// </summary>
        /// <param name="name">Name to look for</param>
        /// <returns>Workflow found</returns>
        Workflow FindWorkflowByName(string name);
    }
}
