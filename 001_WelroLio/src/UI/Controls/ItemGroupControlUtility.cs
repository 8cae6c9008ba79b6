/*
 * Decides what a drag-and-drop between two items in the item tree may do: copy colors, move a
 * folder, move a palette, or nothing. GetItemDragAction makes the checks common to every pair,
 * such as identical items and read-only targets. It then picks a helper by the runtime types of
 * the two items: container onto container, palette onto palette, or palette onto container. Any
 * other pairing is refused. The only state it reads is the user and bridge root items from the
 * shared item state tracker. Root targets are found by reference identity.
 */
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.UI.Controls
{
    [InjectedSingleton]
    public class ItemGroupControlUtility : IItemGroupControlUtility
    {
        private readonly IItemStateTracker _itemStateTracker;

        public ItemGroupControlUtility(IItemStateTracker itemStateTracker)
        {
            _itemStateTracker = itemStateTracker;
        }

        public ItemDragActions GetItemDragAction(IItem originalItem, IItem targetItem)
        {
            // The roots are matched by reference, so only the exact objects held by the tracker
            // count as roots.
            var isUserPalettesRootItem = targetItem == _itemStateTracker.UserPalettesRootItem;
            var isBridgePalettesRootItem = targetItem == _itemStateTracker.BridgePalettesRootItem;
            var isRootItemDrag = isUserPalettesRootItem || isBridgePalettesRootItem;

            var targetContainerItem = targetItem as ContainerItem;
            // A filtered container loses its root status for the read-only check below, so a
            // read-only filtered view refuses drops even if it is one of the roots. The two root
            // flags passed on to the helpers are not changed by this.
            if (targetContainerItem != null && targetContainerItem.UseFilteredItems)
            {
                isRootItemDrag = false;
            }

            // Roots are exempt from the read-only check so that they can still accept drops even
            // if they report IsReadOnly. Any other read-only target refuses drops.
            var isTargetVirtualReadOnly = !isRootItemDrag && targetItem.IsReadOnly;
            if (originalItem == targetItem || isTargetVirtualReadOnly)
            {
                return ItemDragActions.NotAllowed;
            }

            var originalContainerItem = originalItem as ContainerItem;
            if (originalContainerItem != null && targetContainerItem != null)
            {
                return GetItemDragActionOfContainerToContainer(originalContainerItem, targetContainerItem, isUserPalettesRootItem, isBridgePalettesRootItem);
            }

            var originalPaletteItem = originalItem as PaletteItem;
            var targetPaletteItem = targetItem as PaletteItem;
            if (originalPaletteItem != null && targetPaletteItem != null)
            {
                return GetItemDragActionOfPaletteToPalette(originalPaletteItem, targetPaletteItem);
            }

            if (originalPaletteItem != null && targetContainerItem != null)
            {
                return GetItemDragActionOfPaletteToContainer(isUserPalettesRootItem, isBridgePalettesRootItem, targetContainerItem, originalPaletteItem);
            }

            // Reached for a container dropped onto a palette, or for items that are neither
            // palettes nor containers.
            return ItemDragActions.NotAllowed;
        }

        /// <summary>
        /// Checks run in order: the source is read-only, the target lies inside the source, the
        /// source kind does not fit the root, the container type does not match. The first check
        /// that fails returns NotAllowed.
        /// </summary>
        private static ItemDragActions GetItemDragActionOfContainerToContainer(ContainerItem originalContainerItem, ContainerItem targetContainerItem,
                                                                         bool isUserPalettesRootItem, bool isBridgePalettesRootItem)
        {
            if (originalContainerItem.IsReadOnly)
            {
                return ItemDragActions.NotAllowed;
            }

            // Stops a container from being dropped into something it contains.
            var containsItem = originalContainerItem.ContainsItem(targetContainerItem);
            if (containsItem)
            {
                return ItemDragActions.NotAllowed;
            }

            // A plain Folder cannot go under the bridge root, and a BridgeFolder cannot go under
            // the user root. Without this, the Root-type pass below would let either one through.
            if ((isBridgePalettesRootItem && originalContainerItem.ContainerType == ContainerTypes.Folder) ||
                (isUserPalettesRootItem && originalContainerItem.ContainerType == ContainerTypes.BridgeFolder))
            {
                return ItemDragActions.NotAllowed;
            }

            // A root target (type Root) accepts either kind; otherwise the types must match.
            if (targetContainerItem.ContainerType != ContainerTypes.Root && originalContainerItem.ContainerType != targetContainerItem.ContainerType)
            {
                return ItemDragActions.NotAllowed;
            }

            return ItemDragActions.MoveFolderToFolder;
        }

        /// <summary>
        /// Colors may be copied from any palette except a GeneratedBridge one, and only into a
        /// palette whose CanUserAddColors is true.
        /// </summary>
        private static ItemDragActions GetItemDragActionOfPaletteToPalette(PaletteItem originalPaletteItem, PaletteItem targetPaletteItem)
        {
            const ItemDragActions dragAction = ItemDragActions.CopyColors;
            if (originalPaletteItem.Palette.PaletteType == WelroLio.Core.ColorObjects.PaletteTypes.GeneratedBridge || !targetPaletteItem.Palette.CanUserAddColors)
            {
                return ItemDragActions.NotAllowed;
            }

            return dragAction;
        }

        /// <summary>
        /// Keeps bridge and user palettes apart. A GeneratedBridge palette may go only into
        /// BridgeFolder containers or the bridge root. Any other palette may go only into Folder
        /// containers or the user root.
        /// </summary>
        private static ItemDragActions GetItemDragActionOfPaletteToContainer(bool isUserPalettesRootItem, bool isBridgePalettesRootItem,
                                                                             ContainerItem targetContainerItem, PaletteItem originalPaletteItem)
        {
            if (originalPaletteItem.IsReadOnly)
            {
                return ItemDragActions.NotAllowed;
            }

            var originalPaletteIsBridgeType = originalPaletteItem.Palette.PaletteType == WelroLio.Core.ColorObjects.PaletteTypes.GeneratedBridge;
            // Container types other than Folder and BridgeFolder, such as Root, pass this check
            // and are left to the root test below.
            if ((originalPaletteIsBridgeType && targetContainerItem.ContainerType == ContainerTypes.Folder) ||
                (!originalPaletteIsBridgeType && targetContainerItem.ContainerType == ContainerTypes.BridgeFolder))
            {
                return ItemDragActions.NotAllowed;
            }

            if ((isBridgePalettesRootItem && !originalPaletteIsBridgeType) || 
                (isUserPalettesRootItem && originalPaletteIsBridgeType))
            {
                return ItemDragActions.NotAllowed;
            }

            return ItemDragActions.MovePaletteToFolder;
        }
    }
}
