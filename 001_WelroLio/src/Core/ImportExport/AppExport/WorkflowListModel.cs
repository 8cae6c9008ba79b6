/*
 * Holds the in-memory list of workflows, which is read from the workflow reader/writer the first
 * time Workflows is used and saved back through the same reader/writer on request. Adding,
 * removing or rereading raises WorkflowListChanged through the delegate helper, and a save raises
 * WorkflowDataWritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport.AppExport {
    [InjectedSingleton]
    public class WorkflowListModel : IWorkflowListModel {
        public event Action WorkflowListChanged;
        public event Action WorkflowDataWritten;

        private readonly IDelegateHelper _delegateHelper;
        private readonly IWorkflowReaderWriter _workflowReaderWriter;

        private List<Workflow> _workflows;

        public WorkflowListModel(IDelegateHelper delegateHelper, IWorkflowReaderWriter workflowReaderWriter) {
            _delegateHelper = delegateHelper;
            _workflowReaderWriter = workflowReaderWriter;
        }

        public IList<Workflow> Workflows {
            // The first use triggers a full read. Later uses return the same list instance, so
            // callers holding it see later adds and removes.
            get { return _workflows ?? GenerateWorkflows(); }
        }

        /// <summary>
        /// The field is set before ReadWorkflows runs, so the Workflows getter inside ReadWorkflows
        /// returns this list instead of generating another one.
        /// </summary>
        private IList<Workflow> GenerateWorkflows() {
            _workflows = new List<Workflow>();
            ReadWorkflows();
            return _workflows;
        }

        public bool HasWorkflows {
            // Reads the field rather than Workflows, so this stays false until something has
            // loaded the list, and it never triggers a read itself.
            get { return _workflows != null && _workflows.Count > 0; }
        }

        public void AddWorkflow(Workflow workflow) {
            Workflows.Add(workflow);
            _delegateHelper.Invoke(WorkflowListChanged);
        }

        public void RemoveWorkflow(Workflow workflow) {
            Workflows.Remove(workflow);
            _delegateHelper.Invoke(WorkflowListChanged);
        }

        public void ReadWorkflows() {
            Workflows.Clear();
            // A null result leaves the list empty, but the change event below still fires.
            List<Workflow> workflowsRead = _workflowReaderWriter.ReadWorkflows(null);
            if (workflowsRead != null) {
                Workflows.AddRange(workflowsRead);
            }
            _delegateHelper.Invoke(WorkflowListChanged);
        }

        public void WriteWorkflows() {
            // Loads the list first if nothing has been read yet, so the saved file is never
            // overwritten with null.
            if (_workflows == null) {
                GenerateWorkflows();
            }
            _workflowReaderWriter.WriteWorkflows(_workflows, null);
            _delegateHelper.Invoke(WorkflowDataWritten);
        }

        public Workflow FindWorkflowByName(string name) {
            if (Workflows.Count == 0) {
                return null;
            }

            // Returns the first workflow whose Name equals name by case-sensitive ordinal
            // comparison, or null when none match. A workflow with a null Name would throw here.
            Workflow workflow = Workflows.Where(eachWorkflow => eachWorkflow.Name.Equals(name)).FirstOrDefault();
            return workflow;
        }
    }
}
