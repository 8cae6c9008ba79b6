using System.Windows;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.DnD
{
    /// <summary>
    /// The payload put into a drag's data object when an item (palette or group) is dragged from the item tree.
    /// </summary>
    public class ItemDragData
    {
        public FrameworkElement OriginatingControl { get; set; }
        public IItem Item { get; set; }
    }
}
