/*
 * Chooses an ItemDragActions value for dragging one IItem onto another.
 */
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Controls
{
    public interface IItemGroupControlUtility
    {
        ItemDragActions GetItemDragAction(IItem originalItem, IItem targetItem);
    }
}
