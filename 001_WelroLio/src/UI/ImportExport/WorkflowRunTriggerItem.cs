using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Utility;
using System;

namespace WelroLio.UI.ImportExport {
    /// <summary>
    /// Wraps a workflow run trigger as a selectable item whose name is its DisplayName.
    /// </summary>
    public class WorkflowRunTriggerItem : SelectableItemBase<WorkflowRunTrigger> {

        public WorkflowRunTriggerItem(WorkflowRunTrigger workflowRunTrigger, IDelegateHelper delegateHelper) : base(workflowRunTrigger, delegateHelper) {

        }

        public override string Name {
            get {
                return DataItem.DisplayName;
            }
            // The name is read-only here: assigning it throws NotSupportedException.
            set {
                throw new NotSupportedException();
            }
        }
    }
}
