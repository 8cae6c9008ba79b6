namespace WelroLio.Core.ImportExport.AppExport
{
    /// <summary>
    /// Base class for publish/subscribe payloads for a Workflow event.
    /// </summary>
    [IsImmutable]
    public abstract class WorkflowEventPayloadBase
    {
        protected WorkflowEventPayloadBase(Workflow workflow)
        {
            // Payloads of every derived type share this single workflow reference.
            Workflow = workflow;
        }

        /// <summary>
        /// Gets the workflow associated with the event.
        /// </summary>
        public Workflow Workflow { get; private set; }

        /// <summary>
        /// To string.
        /// </summary>
        public override string ToString()
        {
            // Throws if the payload was built with a null workflow.
            return Workflow.ToString();
        }
    }

    /// <summary>
    /// Event Payload to send when a workflow has been renamed.
    /// </summary>
    [IsImmutable]
    public class WorkflowRenamedEventPayload : WorkflowEventPayloadBase
    {
        public WorkflowRenamedEventPayload(Workflow workflow) : base(workflow)
        {
        }
    }

    /// <summary>
    /// Event payload to send when a workflow's running status changes.
    /// </summary>
    [IsImmutable]
    public class WorkflowRunStatusChangedEventPayload : WorkflowEventPayloadBase
    {
        public WorkflowRunStatusChangedEventPayload(Workflow workflow, bool isRunning) : base(workflow)
        {
            // True when a run has started, false when it ended.
            IsRunning = isRunning;
        }

        /// <summary>
        /// Gets whether the workflow is running or not.
        /// </summary>
        public bool IsRunning { get; private set; }
    }
}
