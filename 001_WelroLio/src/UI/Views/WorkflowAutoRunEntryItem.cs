/*
 * Selectable list item wrapping a WorkflowAutoRunEntry, whose Name comes from the entry's
 * workflow.
 */
using System;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Views
{
	public class WorkflowAutoRunEntryItem : SelectableItemBase<WorkflowAutoRunEntry>, IWorkflowAutoRunEntryItem
	{
		public WorkflowAutoRunEntryItem(WorkflowAutoRunEntry workflowAutoRunEntry, IDelegateHelper delegateHelper) : base(workflowAutoRunEntry, delegateHelper)
		{
		}

		public WorkflowAutoRunEntry WorkflowAutoRunEntry { get { return DataItem; } }

		public override string Name
		{
			get { return WorkflowAutoRunEntry.WorkflowName; }
			// Name is read-only here; any assignment throws NotSupportedException.
			set { throw new NotSupportedException(); }
		}
	}
}
