/*
 * Holds a workflow's steps and run triggers for XML serialization. Each list is created on its
 * first read, so callers can add to it without a null check. The Has properties test for content
 * without creating the list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ImportExport.AppExport
{
    public class Workflow : NotifyingNamedIdentifiedObjectBase
    {
        private List<WorkflowStep> _steps;
        private List<WorkflowRunTrigger> _runTriggers;

        /// <summary>
        /// ObjectId is left out of both XML output and input.
        /// </summary>
        [XmlIgnore]
        public override string ObjectId { get; set; }

        public List<WorkflowStep> Steps
        {
            get { return _steps ?? (_steps = new List<WorkflowStep>()); }
        }

        public bool HasSteps
        {
            get { return _steps != null && _steps.Count > 0; }
        }

        public List<WorkflowRunTrigger> RunTriggers
        {
            get { return _runTriggers ?? (_runTriggers = new List<WorkflowRunTrigger>()); }
        }

        public bool HasRunTriggers
        {
            get { return _runTriggers != null && _runTriggers.Count > 0; }
        }
    }
}
