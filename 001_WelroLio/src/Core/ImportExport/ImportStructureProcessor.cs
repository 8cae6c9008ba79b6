/*
 * Splits an imported item tree into two copies, one keeping only generated-bridge palettes and one
 * keeping only user palettes. Containers left with no matching palettes are pruned. Bridge
 * palettes then have their names resolved. Each non-empty copy is attached under the matching root
 * tree. SeparateImportedContainer must run before the two Separated… properties or the stored
 * fields are used, and ProcessImportedContainer keeps that order.
 */
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class ImportStructureProcessor : IImportStructureProcessor
    {
        readonly IBridgeToItemNameResolver _bridgeToItemNameResolver;

        ContainerItem _separatedBridgePalettesRootItem;
        ContainerItem _separatedUserPalettesRootItem;

        public ImportStructureProcessor(IBridgeToItemNameResolver bridgeToItemNameResolver)
        {
            _bridgeToItemNameResolver = bridgeToItemNameResolver;
        }

        public void ProcessImportedContainer(ContainerItem importedContainer,
                                             ContainerItem bridgePalettesRootItem, ContainerItem userPalettesRootItem,
                                             IItem currentItem, ContainerItem targetContainer)
        {
            SeparateImportedContainer(importedContainer);
            AddSeparatedContainersToRootItems(bridgePalettesRootItem, userPalettesRootItem, currentItem, targetContainer, _separatedBridgePalettesRootItem, _separatedUserPalettesRootItem);
        }

        public ContainerItem SeparatedBridgePalettesRootItem { get { return _separatedBridgePalettesRootItem; } }
        public ContainerItem SeparatedUserPalettesRootItem { get { return _separatedUserPalettesRootItem; } }

        public void SeparateImportedContainer(ContainerItem importedContainer)
        {
            // Each side works on its own clone of the imported container, so pruning one type does
            // not touch the other or the input.
            _separatedBridgePalettesRootItem = importedContainer.Clone();
            RemoveItemsNotMatchingType(_separatedBridgePalettesRootItem, PaletteTypes.GeneratedBridge);

            _separatedUserPalettesRootItem = importedContainer.Clone();
            RemoveItemsNotMatchingType(_separatedUserPalettesRootItem, PaletteTypes.User);

            ResolveAnyImportedBridgeItems(_separatedBridgePalettesRootItem);
        }

        // Returns true if container is empty after all items being removed.
        // Side effect: any palette's type within containerItem not matching specified type will be removed, otherwise it remains as is.
        static bool RemoveItemsNotMatchingType(ContainerItem containerItem, PaletteTypes paletteType)
        {
            var result = true;
            for (var i = containerItem.Items.Count - 1; i >= 0; i--)
            {
                var item = containerItem.Items[i];
                var palette = item as PaletteItem;
                if (palette != null)
                {
                    if (palette.Palette.PaletteType != paletteType)
                    {
                        containerItem.Items.RemoveAt(i);
                    }
                    else if (result)
                    {
                        result = false;
                    }
                }
                else
                {
                    var innerContainer = item as ContainerItem;
                    if (innerContainer != null)
                    {
                        var resultInner = RemoveItemsNotMatchingType(innerContainer, paletteType);
                        if (resultInner)
                        {
                            containerItem.Items.RemoveAt(i);
                        }
                        else if (result)
                        {
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only the bridge copy is resolved. It recurses into nested containers and passes each
        /// palette to the name resolver.
        /// </summary>
        void ResolveAnyImportedBridgeItems(ContainerItem containerItem)
        {
            foreach (var item in containerItem.Items)
            {
                var palette = item as PaletteItem;
                if (palette != null)
                {
                    _bridgeToItemNameResolver.ResolveAndSet((Palette)palette.Palette);
                }
                else
                {
                    var innerContainer = item as ContainerItem;
                    if (innerContainer != null)
                    {
                        ResolveAnyImportedBridgeItems(innerContainer);
                    }
                }
            }
        }

        public void AddSeparatedContainersToRootItems(ContainerItem bridgePalettesRootItem, ContainerItem userPalettesRootItem, IItem currentItem, ContainerItem targetContainer, ContainerItem separatedBridgePalettesRootItem, ContainerItem separatedUserPalettesRootItem)
        {
            AddSeparatedContainerToRootItems(bridgePalettesRootItem, currentItem, targetContainer, separatedBridgePalettesRootItem);
            AddSeparatedContainerToRootItems(userPalettesRootItem, currentItem, targetContainer, separatedUserPalettesRootItem);
        }

        /// <summary>
        /// An empty copy adds nothing. A copy with exactly one child adds that child on its own
        /// rather than the wrapping clone. Example: importing one palette file adds that palette,
        /// not a folder around it.
        /// </summary>
        static void AddSeparatedContainerToRootItems(ContainerItem rootItem, IItem currentItem, IItem targetContainer, ContainerItem separatedPalettesRootItem)
        {
            if (separatedPalettesRootItem.Items.Count == 0)
                return;
            var itemToAdd = separatedPalettesRootItem.Items.Count == 1 ? separatedPalettesRootItem.Items[0] : separatedPalettesRootItem;

            // The parent is the container found from targetContainer, then from currentItem, and
            // the root itself when neither is found.
            ContainerItem parentContainer = null;
            if (targetContainer != null)
                parentContainer = rootItem.FindFirstContainerFromItem(targetContainer);
            if (parentContainer == null)
                parentContainer = rootItem.FindFirstContainerFromItem(currentItem);

            if (parentContainer == null)
                rootItem.Items.Add(itemToAdd);
            else
                parentContainer.Items.Add(itemToAdd);
        }
    }
}
