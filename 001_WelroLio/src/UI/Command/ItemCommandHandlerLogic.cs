/*
 * Runs item-tree commands: creating palette items in containers, removing items along with their
 * palettes, and selecting items. It keeps the item state tracker's current item in step with the
 * palette handler's selected palette and color. Tree edits run through the inherited dispatcher
 * wrapper's SafeDispatch. After the current item is removed, selecting its replacement is queued
 * again at Background priority. Selection branches on item type (palette, then container, then
 * simple item), and any other type throws. Palette storage and bridging are handed to the palette
 * command handler logic.
 */
using System;
using System.Windows.Threading;
using WelroLio.Core;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.UI.Dialogs;

namespace WelroLio.UI.Command
{
    [InjectedSingleton]
    public class ItemCommandHandlerLogic : ItemCommandHandlerLogicBase, IItemCommandHandlerLogic
    {
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IPaletteCommandHandlerLogic _paletteCommandHandlerLogic;
        private readonly IImageColorExtractor _imageColorExtractor;
        private readonly IAutoBridgeToProcessor _autoBridgeToProcessor;
        private readonly IItemObjectFactory _itemObjectFactory;

        public ItemCommandHandlerLogic(IDispatcherWrapper dispatcherWrapper, IOptionsModel optionsModel,
                                       IBrowsePaletteLauncher browsePaletteLauncher,
                                       IItemStateTracker itemStateTracker,
                                       IPaletteCommandHandlerLogic paletteCommandHandlerLogic,
                                       IImageColorExtractor imageColorExtractor,
                                       IAutoBridgeToProcessor autoBridgeToProcessor,
                                       IItemObjectFactory itemObjectFactory)
            : base(dispatcherWrapper, optionsModel, browsePaletteLauncher)
        {
            _itemStateTracker = itemStateTracker;
            _paletteCommandHandlerLogic = paletteCommandHandlerLogic;
            _imageColorExtractor = imageColorExtractor;
            _autoBridgeToProcessor = autoBridgeToProcessor;
            _itemObjectFactory = itemObjectFactory;
        }

        /// <summary>
        /// Creates a new user palette by name and copies the optional settings onto it before the
        /// auto-bridge settings are applied. It then wraps the palette in an item, which is added
        /// to the container and browsed in one dispatched action.
        /// </summary>
        public PaletteItem CreatePaletteItemInContainer(ContainerItem whereToCreateItem, string paletteName,
                                                        INewPaletteSettings newPaletteSettings)
        {
            var paletteToAdd = _paletteCommandHandlerLogic.CreateUserPalette(paletteName);
            ApplyNewPaletteSettings(paletteToAdd, newPaletteSettings);
            _autoBridgeToProcessor.ApplyAutoBridgeToSettings(paletteToAdd);

            var paletteItem = _itemObjectFactory.CreatePaletteItem(paletteToAdd);
            AddAndBrowseCreatedPaletteItem(whereToCreateItem, paletteItem);

            return paletteItem;
        }

        /// <summary>
        /// Takes an already built palette: it is registered with the palette handler rather than
        /// created, and neither new-palette settings nor auto-bridge settings are applied.
        /// </summary>
        public PaletteItem CreatePaletteItemInContainer(ContainerItem whereToCreateItem, Palette palette)
        {
            AddPalette(palette);
            var paletteItem = _itemObjectFactory.CreatePaletteItem(palette);
            AddAndBrowseCreatedPaletteItem(whereToCreateItem, paletteItem);

            return paletteItem;
        }

        public void AddPalette(Palette palette)
        {
            _paletteCommandHandlerLogic.AddPalette(palette);
        }

        private void AddAndBrowseCreatedPaletteItem(ContainerItem whereToAddItem, PaletteItem paletteItem)
        {
            // Adding and browsing share one dispatched action, so the item is already in the
            // container when the palette is browsed.
            _dispatcherWrapper.SafeDispatch(() =>
            {
                AddCreatedPaletteItem(whereToAddItem, paletteItem);
                BrowsePaletteItem(paletteItem);
            });
        }

        private void BrowsePaletteItem(PaletteItem paletteItem)
        {
            BrowsePalette((Palette)paletteItem.Palette);
        }

        public void RemovePalette(Palette palette)
        {
            _paletteCommandHandlerLogic.RemovePalette(palette);
        }

        public void RemoveItemFromContainer(ContainerItem containerItem, IItem itemToBeRemoved)
        {
            RemoveItemFromContainer(containerItem, itemToBeRemoved, true);
        }

        /// <summary>
        /// The next item to select is looked up while the removed item is still in the container's
        /// Items. Re-selection is queued after removal at Background priority. With removePalettes
        /// false, only the tree node goes; its palettes stay registered.
        /// </summary>
        public void RemoveItemFromContainer(ContainerItem containerItem, IItem itemToBeRemoved, bool removePalettes)
        {
            _dispatcherWrapper.SafeDispatch(() =>
            {
                _itemStateTracker.RemoveImageItemWrapper(containerItem);

                if (removePalettes)
                    RemoveAllPalettes(itemToBeRemoved);
                IItem nextItemToSelect = null;

                // Compares by reference, so an equal but distinct item does not count as the
                // current item.
                var isCurrentItem = ReferenceEquals(_itemStateTracker.CurrentItem, itemToBeRemoved);
                if (isCurrentItem)
                    nextItemToSelect = containerItem.FindNextItemToSelect(itemToBeRemoved);

                containerItem.Items.Remove(itemToBeRemoved);
                if (isCurrentItem)
                    _dispatcherWrapper.SafeDispatch(new Action(() =>
                                                    {
                                                        nextItemToSelect.IsSelected = true;
                                                        SelectItem(nextItemToSelect);
                                                    }), DispatcherPriority.Background, true);
            });
        }

        /// <summary>
        /// Walks the item tree depth first. A palette item removes its palette and stops, a
        /// container recurses into its children, and other item types are ignored. For example, a
        /// folder holding palette A and a subfolder with palette B removes both A and B.
        /// </summary>
        private void RemoveAllPalettes(IItem item)
        {
            var paletteItem = item as PaletteItem;
            if (paletteItem != null)
            {
                RemovePalette((Palette)paletteItem.Palette);
                return;
            }

            var containerItem = item as ContainerItem;
            if (containerItem != null)
            {
                foreach (IItem childItem in containerItem.Items)
                    RemoveAllPalettes(childItem);
            }
        }

        public void SelectItem(IItem selectedItem)
        {
            if (selectedItem == null)
            {
                SelectNoItem();
                return;
            }

            // The current item is set before the type checks, so it stays set even when the
            // unhandled-type exception is thrown.
            _itemStateTracker.CurrentItem = selectedItem;

            // Palette items are tested first. An ImagePaletteItem is also a PaletteItem, so it is
            // handled here and never reaches the container check.
            if (CheckForPaletteItem(selectedItem))
                return;

            if (CheckContainerItem(selectedItem))
                return;

            if (CheckSimpleItem(selectedItem))
                return;

            throw new ApplicationException("Unhandled item type.");
        }

        public void SelectNoItem()
        {
            _itemStateTracker.CurrentItem = null;
            _paletteCommandHandlerLogic.SelectPalette(null);
            _paletteCommandHandlerLogic.SelectColor(null);
        }

        /// <summary>
        /// Searches the root items in order and selects the first palette item that holds the
        /// palette. If no root contains it, an exception is thrown.
        /// </summary>
        public void SelectPalette(Palette palette)
        {
            foreach (var containerItem in _itemStateTracker.AllRootItems)
            {
                var paletteItem = containerItem.FindPaletteItemByPalette(palette);
                if (paletteItem != null)
                {
                    // IsSelected is set on the tree item as well as the tracker state, so the
                    // view's selection matches the current item.
                    paletteItem.IsSelected = true;
                    SelectItem(paletteItem);
                    return;
                }
            }

            throw new ApplicationException("Unable to find and select the specified palette.");
        }

        private bool CheckForPaletteItem(IItem selectedItem)
        {
            var paletteItem = selectedItem as PaletteItem;
            if (paletteItem != null)
            {
                EnsureParentContainerIsExpanded(selectedItem);

                _paletteCommandHandlerLogic.SelectPalette((Palette)paletteItem.Palette);

                // Image palettes get their colors only on first selection: extraction runs only
                // while the palette has no colors, so later selections reuse them.
                var imagePaletteItem = paletteItem as ImagePaletteItem;
                if (imagePaletteItem != null && imagePaletteItem.Palette.GetColors(false).Count == 0)
                    _imageColorExtractor.ExtractColorsFromImage(imagePaletteItem);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Stops at the first root whose tree contains the item's parent and expands only that
        /// direct parent, not higher ancestors. An already expanded parent ends the search
        /// unchanged.
        /// </summary>
        private void EnsureParentContainerIsExpanded(IItem selectedItem)
        {
            foreach (var containerItem in _itemStateTracker.AllRootItems)
            {
                var parentContainerItem = containerItem.FindParentContainer(selectedItem);
                if (parentContainerItem != null)
                {
                    if (parentContainerItem.IsExpanded)
                        break;
                    parentContainerItem.IsExpanded = true;
                    return;
                }
            }
        }

        private bool CheckContainerItem(IItem selectedItem)
        {
            var containerItem = selectedItem as ContainerItem;
            if (containerItem != null)
            {
                _paletteCommandHandlerLogic.SelectPalette(null);

                if (containerItem.IsExpandable)
                {
                    //otherwise the whole color list gets refreshed
                    if (_itemStateTracker.TopLevelPaletteItems.Count == 0)
                        _paletteCommandHandlerLogic.SelectColor(null);
                }
                else //Image file
                {
                    // A non-expandable container is an image file, and its palettes come from the
                    // tracker's current image item wrapper.
                    var imageItemWrapper = _itemStateTracker.CurrentImageItemWrapper;

                    if (imageItemWrapper.ImagePaletteItems.Count > 0)
                    {
                        // An index of -1 means no image has been chosen yet, so it defaults to the
                        // first image palette. For example, a file with three image palettes at
                        // index -1 shows palette 0.
                        if (imageItemWrapper.CurrentImageIndex == -1)
                            imageItemWrapper.CurrentImageIndex = 0;
                        _paletteCommandHandlerLogic
                            .SelectPalette((Palette)imageItemWrapper.ImagePaletteItems[imageItemWrapper.CurrentImageIndex].Palette);
                    }
                }

                return true;
            }

            return false;
        }

        private bool CheckSimpleItem(IItem selectedItem)
        {
            var simpleItem = selectedItem as SimpleItem;
            if (simpleItem != null)
            {
                _paletteCommandHandlerLogic.SelectPalette(null);
                _paletteCommandHandlerLogic.SelectColor(null);
                return true;
            }

            return false;
        }

        public Palette CreateBridgePalette(Palette palette)
        {
            return _paletteCommandHandlerLogic.CreateBridgePalette(palette);
        }

        /// <summary>
        /// A null settings object leaves the palette's description and customer fields untouched.
        /// </summary>
        public void ApplyNewPaletteSettings(Palette palette, INewPaletteSettings newPaletteSettings)
        {
            if (newPaletteSettings == null)
                return;

            palette.Description = newPaletteSettings.PaletteDescription;
            palette.CustomerName = newPaletteSettings.CustomerName;
            palette.CustomerNotes = newPaletteSettings.CustomerNotes;
        }

        public void RenameCurrentItem()
        {
            // Renaming starts only when an item is selected and it is not read-only; setting
            // IsEditingName switches the item into name editing.
            if (_itemStateTracker.HasSelectedItem && !_itemStateTracker.CurrentItem.IsReadOnly)
            {
                _itemStateTracker.CurrentItem.IsEditingName = true;
            }
        }

        public void AddSystemPaletteItem(Palette palette)
        {
            _dispatcherWrapper.SafeDispatch(
                () =>
                {
                    var paletteItem = _itemObjectFactory.CreatePaletteItem(palette);
                    var systemPalettesRootItem = _itemStateTracker.SystemPalettesRootItem;
                    AddCreatedPaletteItem(systemPalettesRootItem, paletteItem);
                    // Sorting after each insert keeps the system palettes root in name order
                    // wherever the new item was added.
                    systemPalettesRootItem.SortItemsByName();
                });
        }
    }
}
