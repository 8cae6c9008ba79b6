using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Views
{
    /// <remarks>
    /// Made this expose WorkflowAutoRunEntry even though technically it mentions an instance of
    /// that in a ISelectableItem<T> container. It's only done so in order to be able to bind to the
    /// currently selected workflow auto run, and wouldn't really work in situations where you have
    /// more than one item selected at a time. But that's not what we need in the current cases anyway,
    /// as they are prompt menus for one "current" item.
    /// </remarks>
    public interface IWorkflowAutoRunEntryItem : ISelectableItem<WorkflowAutoRunEntry>, ISeparatableItem
    {
        /// <summary>
        /// The same entry held by the selectable container, exposed directly so the current single
        /// selection can be bound.
        /// </summary>
        WorkflowAutoRunEntry WorkflowAutoRunEntry { get; }
    }
}
