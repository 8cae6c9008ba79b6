using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Command
{
    /// <summary>
    /// Event data for ViewCommandParameterNames.MoveItem event
    /// </summary>
    public class MoveItemEventData
    {
        /// <summary>
        /// Dragged item to be moved
        /// </summary>
        public IItem SourceItem { get; set; }

        /// <summary>
        /// Target container for the item
        /// </summary>
        public ContainerItem TargetContainer { get; set; }
    }
}
