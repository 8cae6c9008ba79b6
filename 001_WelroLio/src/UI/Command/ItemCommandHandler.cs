/*
 * Binds item and palette routed commands on the given window to handlers that create, select,
 * rename, move and remove palettes and folders, import palettes, and generate bridge palettes.
 * Most handlers mark the event handled and reset filtering before adding items. They pass the
 * model change to the command handler logic or change container item lists directly, then ask the
 * background save model to persist the folder structure or the palette. Imports from the file
 * dialog, the folder dialog, drag and drop, and the folder watcher all run inside
 * DoImportOperation, which disables the three import commands until the action returns. File, drop
 * and watcher imports pass through ImportPaths, and every import then goes through
 * ProcessImportedContainer, which may show the new palette dialog to pick a name and a date-based
 * target folder. The constructor subscribes to the watcher and registers the bindings, so the
 * handler is live as soon as it is built.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WelroLio.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;
using WelroLio.UI.Dialogs;

namespace WelroLio.UI.Command
{
    /// <summary>
    /// Besides the import flag, this class keeps no state of its own. The current item, the root
    /// containers and the image wrappers all live in the item state tracker, so every handler reads
    /// them at the moment it runs.
    /// </summary>
    public class ItemCommandHandler
    {
        private readonly Window _targetWindow;
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IImportLauncher _importLauncher;
        private readonly IDialogShower _dialogShower;
        private readonly IAppDialogShower _appDialogShower;
        private readonly IFileImportExportOptionProvider _fileImportExportOptionProvider;
        private readonly IItemNamer _itemNamer;
        private readonly IBrowsePaletteLauncher _browsePaletteLauncher;
        private readonly IAppLevelModel _appLevelModel;
        private readonly IContainerItemCreator _containerItemCreator;
        private readonly IImportStructureProcessor _importStructureProcessor;
        private readonly IItemCommandHandlerLogic _itemCommandHandlerLogic;
        private readonly IOptionsModel _optionsModel;
        private readonly IFilterViewModel _filterViewModel;
        private readonly IItemObjectFactory _itemObjectFactory;
        private readonly IBackgroundSaveModel _backgroundSaveModel;
        /// <summary>
        /// True only while DoImportOperation is running its action, and read by CanAnImportExecute.
        /// It is a plain flag rather than a count.
        /// </summary>
        private bool _isImporting;

        /// <summary>
        /// importFileFolderWatcher is used only to subscribe below and is not kept in a field.
        /// </summary>
        public ItemCommandHandler(Window targetWindow, IItemStateTracker itemStateTracker, IImportLauncher importLauncher,
            IDialogShower dialogShower, IAppDialogShower appDialogShower, IFileImportExportOptionProvider fileImportExportOptionProvider,
            IItemNamer itemNamer, IBrowsePaletteLauncher browsePaletteLauncher, IImportFileFolderWatcher importFileFolderWatcher, IAppLevelModel appLevelModel,
            IContainerItemCreator containerItemCreator, IImportStructureProcessor importStructureProcessor, IItemCommandHandlerLogic itemCommandHandlerLogic,
            IOptionsModel optionsModel, IFilterViewModel filterViewModel, IItemObjectFactory itemObjectFactory, IBackgroundSaveModel backgroundSaveModel)
        {
            _targetWindow = targetWindow;
            _itemStateTracker = itemStateTracker;
            _importLauncher = importLauncher;
            _dialogShower = dialogShower;
            _appDialogShower = appDialogShower;
            _fileImportExportOptionProvider = fileImportExportOptionProvider;
            _itemNamer = itemNamer;
            _browsePaletteLauncher = browsePaletteLauncher;
            _appLevelModel = appLevelModel;
            _containerItemCreator = containerItemCreator;
            _importStructureProcessor = importStructureProcessor;
            _itemCommandHandlerLogic = itemCommandHandlerLogic;
            _optionsModel = optionsModel;
            _filterViewModel = filterViewModel;
            _itemObjectFactory = itemObjectFactory;
            _backgroundSaveModel = backgroundSaveModel;

            // After this call, each new path the watcher reports starts an import into the user
            // container of the current item, without any file dialog.
            importFileFolderWatcher.AddNewImportDetected(OnNewImportDetected);

            // The bindings go into the window's CommandBindings, so routed commands raised in this
            // window or its children reach these handlers.
            RegisterCommandListeners();
        }

        /// <summary>
        /// Wraps the single path in an array and passes true for returnDefaultRoot. Unless the
        /// dialog picks the auto folder, the target therefore stays the user container of the
        /// current item.
        /// </summary>
        private void OnNewImportDetected(string path)
        {
            DoImportOperation(() =>
            {
                ContainerItem whereToCreateItem = FindUserContainerWhereToCreateItem();
                ImportPaths(new[] { path }, whereToCreateItem, true);
            });
        }

        private void RegisterCommandListeners()
        {
            CommandBindingCollection commandBindings = _targetWindow.CommandBindings;
            commandBindings.Add(new CommandBinding(ItemCommands.BrowseSearchResultsCommand, BrowseSearchResultsCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.BrowseImageViewCommand, BrowseImageViewCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.CreateFolderCommand, CreateFolderCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.MoveItemToFolderCommand, MoveItemToFolderCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.RemoveItemCommand, RemoveItemCommand_Executed, RemoveItem_CanExecute));
            commandBindings.Add(new CommandBinding(ItemCommands.SelectFirstItemCommand, SelectFirstItemCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.SelectItemCommand, SelectItemCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.SelectNoItemCommand, SelectNoItemCommand_Executed));
            commandBindings.Add(new CommandBinding(ItemCommands.RenameItemCommand, RenameItemCommand_Executed));

            commandBindings.Add(new CommandBinding(PaletteCommands.SelectPaletteCommand, SelectPaletteCommand_Executed));
            commandBindings.Add(new CommandBinding(PaletteCommands.BrowsePaletteCommand, BrowsePaletteCommand_Executed));
            commandBindings.Add(new CommandBinding(PaletteCommands.CreatePaletteCommand, CreatePaletteCommand_Executed));
            // The three import commands share CanAnImportExecute, so they are enabled and disabled
            // together.
            commandBindings.Add(new CommandBinding(PaletteCommands.DropPathsCommand, DropPathsCommand_Executed, CanAnImportExecute));
            commandBindings.Add(new CommandBinding(PaletteCommands.ImportFileCommand, ImportFileCommand_Executed, CanAnImportExecute));
            commandBindings.Add(new CommandBinding(PaletteCommands.ImportFolderCommand, ImportFolderCommand_Executed, CanAnImportExecute));
            commandBindings.Add(new CommandBinding(PaletteCommands.GenerateBridgePaletteCommand, GenerateBridgePaletteCommand_Executed, GenerateBridgePaletteCommand_CanExecute));
        }

        private void BrowseSearchResultsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Because of the as-cast, a parameter that is not a ContainerItem is passed on as
            // null.
            var containerItem = e.Parameter as ContainerItem;
            _browsePaletteLauncher.BrowseSearchResults(containerItem);
        }

        private void BrowseImageViewCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // This command takes no parameter. The item to browse comes from the image item
            // wrapper held by the state tracker.
            _browsePaletteLauncher.BrowseImageItem(_itemStateTracker.CurrentImageItemWrapper.CurrentImagePaletteItem);
        }

        private void SelectPaletteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // This is a hard cast, unlike the as-casts in the browse handlers. A non-null
            // parameter of another type throws instead of being ignored.
            var palette = (Palette)e.Parameter;
            _itemCommandHandlerLogic.SelectPalette(palette);
        }

        /// <summary>
        /// Accepts either a Palette or a PaletteItem that wraps one. Any other parameter, including
        /// null, does nothing.
        /// </summary>
        private void BrowsePaletteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            var palette = e.Parameter as Palette;
            if (palette != null)
            {
                _browsePaletteLauncher.BrowsePalette(palette);
                return;
            }
            var paletteItem = e.Parameter as PaletteItem;
            if (paletteItem != null)
            {
                _browsePaletteLauncher.BrowsePalette((Palette)paletteItem.Palette);
            }
        }

        /// <summary>
        /// Takes one of two paths depending on the option. With the new palette dialog on, a null
        /// result from the dialog ends the command, and the name is built from the entered name in
        /// the container the settings choose. With the dialog off, the palette goes into the user
        /// container of the current item under a generated name, and null settings are passed on.
        /// </summary>
        private void CreatePaletteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            EnsureFilteringIsOff();

            ContainerItem containerItem;
            string paletteName;
            INewPaletteSettings newPaletteSettings = null;
            if (_optionsModel.IsNewPaletteDialogShown)
            {
                newPaletteSettings = GetNewPaletteSettings(_itemStateTracker.CurrentItem, true, null);
                if (newPaletteSettings == null) return;
                // Passing true means that when the settings do not ask for an auto folder, the
                // target is the user container of the current item.
                containerItem = GetWhereToCreateItem(newPaletteSettings, true);
                paletteName = _itemNamer.GetPaletteName(containerItem, newPaletteSettings.PaletteName);
            }
            else
            {
                containerItem = FindUserContainerWhereToCreateItem();
                paletteName = _itemNamer.GetName(containerItem, true);
            }
            PaletteItem paletteItem = _itemCommandHandlerLogic.CreatePaletteItemInContainer(containerItem, paletteName, newPaletteSettings);
            // The new palette is saved at once with true as the second argument. Imported palettes
            // in RegisterAllPalettes pass false instead.
            _backgroundSaveModel.SavePalette((Palette)paletteItem.Palette, true);
        }

        private void EnsureFilteringIsOff()
        {
            _filterViewModel.ResetAndClose();
        }

        /// <summary>
        /// Returns the year/month/day folder chain under the user root when the settings ask for an
        /// auto folder. Otherwise it returns the current item's user container when
        /// returnDefaultRoot is true, and null when it is false. Null settings always skip the
        /// first case.
        /// </summary>
        private ContainerItem GetWhereToCreateItem(INewPaletteSettings newPaletteSettings, bool returnDefaultRoot)
        {
            ContainerItem containerItem = null;

            if (newPaletteSettings != null && newPaletteSettings.CreatePaletteInAutoFolder)
            {
                ContainerItem containerItem1 = _itemStateTracker.UserPalettesRootItem;
                // Uses the format strings "yyyy", "MM" and "dd", so month and day are two digits:
                // March gives "03", not "3". The names are listed outermost first.
                IList<string> containerNameList = new List<string> { DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd") };
                containerItem = _containerItemCreator.CreateContainerItemsIfMissingInListOfNames(containerNameList, containerItem1);
            }
            else if (returnDefaultRoot)
            {
                containerItem = FindUserContainerWhereToCreateItem();
            }
            return containerItem;
        }

        /// <summary>
        /// Builds two display paths, the current item's user folder path and the date folder path,
        /// and shows the dialog with them. Callers treat a null result as a signal to stop.
        /// </summary>
        private INewPaletteSettings GetNewPaletteSettings(IItem currentItem, bool allowEditingPaletteName, string defaultPaletteName)
        {
            string containerItemFullPath = GetContainerItemFullPath(currentItem);
            string byDateFolderFromUserRootItem = GetByDateFolderFromUserRootItem();
            INewPaletteSettings newPaletteSettings = _appDialogShower.ShowNewPaletteDialog(containerItemFullPath,
                byDateFolderFromUserRootItem, allowEditingPaletteName, defaultPaletteName);
            return newPaletteSettings;
        }

        /// <summary>
        /// Collects names from the item's first container upward until FindParentContainer returns
        /// null, then reverses them so the outermost comes first. For example, if the lookups give
        /// B, then A, then R, the list becomes R, A, B and the result is \R\A\B.
        /// </summary>
        private string GetContainerItemFullPath(IItem currentItem)
        {
            var containerItemList = new List<string>();
            ContainerItem userPalettesRootItem = _itemStateTracker.UserPalettesRootItem;
            ContainerItem containerItem = userPalettesRootItem.FindFirstContainerFromItem(currentItem);
            // containerItem is used before the loop, so FindFirstContainerFromItem must return a
            // non-null container for the current item.
            containerItemList.Add(containerItem.Name);
            while (containerItem != null)
            {
                containerItem = userPalettesRootItem.FindParentContainer(containerItem);
                if (containerItem != null)
                    containerItemList.Add(containerItem.Name);
            }
            containerItemList.Reverse();

            var path = new System.Text.StringBuilder();
            foreach (string s in containerItemList)
            {
                // Each name gets a leading backslash, so a single name N gives \N and the result
                // never ends with a separator.
                path.AppendFormat(@"\{0}", s);
            }
            return path.ToString();
        }

        /// <summary>
        /// Produces the path the auto folder would have, \Root\yyyy\MM\dd. The date parts use the
        /// same formats as the names GetWhereToCreateItem creates under the user root.
        /// </summary>
        private string GetByDateFolderFromUserRootItem()
        {
            return string.Format(@"\{0}\{1}\{2}\{3}", _itemStateTracker.UserPalettesRootItem.Name, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"));
        }


        /// <summary>
        /// If the current item lies inside the bridge palettes tree, the new folder is a
        /// BridgeFolder placed there. Otherwise it is a plain Folder in the user container of the
        /// current item.
        /// </summary>
        private void CreateFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            EnsureFilteringIsOff();

            ContainerItem bridgeFolderContainerItem = _itemStateTracker.BridgePalettesRootItem.FindFirstContainerFromItem(_itemStateTracker.CurrentItem, false);//bridgefolder is add on

            ContainerTypes containerTypes = ContainerTypes.BridgeFolder;
            if (bridgeFolderContainerItem == null)
            {
                containerTypes = ContainerTypes.Folder;
                bridgeFolderContainerItem = FindUserContainerWhereToCreateItem();//base version of containerItem is userfolder
            }

            // The name comes from the item namer for the chosen parent, and the folder is appended
            // to the end of that parent's items.
            ContainerItem containerItem = _itemObjectFactory.CreateContainerItem(_itemNamer.GetName(bridgeFolderContainerItem, false), containerTypes);
            bridgeFolderContainerItem.Items.Add(containerItem);
            // The steps run in a fixed order: add, save, select, then start the rename.
            // RenameCurrentItem acts on the current item, so it must come after SelectItem has
            // moved the selection to the new folder.
            SaveFolderStructure();
            SelectItem(containerItem);
            _itemCommandHandlerLogic.RenameCurrentItem();
        }

        private void SaveFolderStructure()
        {
            _backgroundSaveModel.SaveFolderStructureOnly();
        }

        /// <summary>
        /// This is the default target for new palettes, folders and imports: the container of the
        /// current item within the user palettes tree, as found by FindFirstContainerFromItem.
        /// </summary>
        private ContainerItem FindUserContainerWhereToCreateItem()
        {
            return _itemStateTracker.UserPalettesRootItem.FindFirstContainerFromItem(_itemStateTracker.CurrentItem);
        }

        private void RemoveItem_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            // Disabled when nothing is selected or when the selected item is read-only.
            e.CanExecute = _itemStateTracker.CurrentItem != null && !_itemStateTracker.CurrentItem.IsReadOnly;
        }

        private void RemoveItemCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // The confirmation dialog and the removal both run inside the callback, with the
            // browse windows hidden.
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() =>
            {
                IItem itemToDelete = _itemStateTracker.CurrentItem;
                string boldWarningTextString = string.Format(Resources.ItemCommandHandler_Delete___0___, itemToDelete.Name);
                // The message is built as the bold line, a blank line, and then the
                // permanent-removal warning.
                string warningTextString = boldWarningTextString + Environment.NewLine + Environment.NewLine + Resources.ItemCommandHandler_Deleting_this_item_will_permanently_remove_it_and_its_contents___This_action_cannot_be_undone_;
                bool? yesNoDialogResult = _dialogShower.ShowYesNoDialog(_targetWindow, boldWarningTextString, warningTextString, MessageBoxImage.Warning);
                // Only an explicit true deletes the item. Both false and null leave it in place.
                if (yesNoDialogResult == true)
                {
                    // Only the user and bridge trees are searched for the parent, the user tree
                    // first.
                    var parentContainer = _itemStateTracker.UserPalettesRootItem.FindParentContainer(itemToDelete) ??
                                          _itemStateTracker.BridgePalettesRootItem.FindParentContainer(itemToDelete);
                    _itemCommandHandlerLogic.RemoveItemFromContainer(parentContainer, itemToDelete);
                    // The folder structure is saved only after the logic has removed the item.
                    SaveFolderStructure();
                }
            });
        }

        private void SelectFirstItemCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Order of preference: first the resource root, but only when the app started with
            // default images and the resource root's first child is a container. After that, the
            // first non-empty root among system, user and resource. If all are empty, nothing is
            // selected.
            if (_appLevelModel.IsAppStartedWithDefaultImages
                && _itemStateTracker.ResourcePalettesRootItem.Items.Count > 0
                && _itemStateTracker.ResourcePalettesRootItem.Items[0].IsContainer)
            {
                SelectFirstItem(_itemStateTracker.ResourcePalettesRootItem);
            }
            else if (_itemStateTracker.SystemPalettesRootItem.Items.Count > 0)
            {
                SelectFirstItem(_itemStateTracker.SystemPalettesRootItem);
            }
            else if (_itemStateTracker.UserPalettesRootItem.Items.Count > 0)
            {
                SelectFirstItem(_itemStateTracker.UserPalettesRootItem);
            }
            else if (_itemStateTracker.ResourcePalettesRootItem.Items.Count > 0)
            {
                SelectFirstItem(_itemStateTracker.ResourcePalettesRootItem);
            }
        }

        private void SelectFirstItem(ContainerItem containerItem)
        {
            // Every caller checks Items.Count first; on an empty container this index would throw.
            IItem item = containerItem.Items[0];
            SelectItem(item);
        }

        private void SelectItem(IItem item)
        {
            // Sets IsSelected on the item itself before calling the logic.
            // SelectItemCommand_Executed skips this step and only calls the logic.
            item.IsSelected = true;
            _itemCommandHandlerLogic.SelectItem(item);
        }

        private void SelectItemCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // Because of the as-cast, a parameter that is not an IItem reaches the logic as null.
            var item = e.Parameter as IItem;
            _itemCommandHandlerLogic.SelectItem(item);
        }

        private void SelectNoItemCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _itemCommandHandlerLogic.SelectNoItem();
        }

        private void RenameItemCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            _itemCommandHandlerLogic.RenameCurrentItem();
        }

        private void MoveItemToFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // This is a hard cast of the parameter. Unlike removal, the source parent is searched
            // across every root in AllRootItems.
            var moveItemEventData = (MoveItemEventData)e.Parameter;
            ContainerItem sourceContainer = FindParentContainerFromRoot(moveItemEventData.SourceItem);
            ContainerItem targetContainer = moveItemEventData.TargetContainer;

            // The image wrappers for both containers are removed before either item list changes.
            _itemStateTracker.RemoveImageItemWrapper(sourceContainer);
            _itemStateTracker.RemoveImageItemWrapper(targetContainer);

            // The item is taken out of its source and appended at the end of the target, and then
            // the folder structure is saved.
            sourceContainer.Items.Remove(moveItemEventData.SourceItem);
            targetContainer.Items.Add(moveItemEventData.SourceItem);
            SaveFolderStructure();
        }

        /// <summary>
        /// Returns the parent from the first root, in AllRootItems order, whose tree contains the
        /// item. Returns null when no root does.
        /// </summary>
        private ContainerItem FindParentContainerFromRoot(IItem itemToFind)
        {
            foreach (ContainerItem rootPaletteItem in _itemStateTracker.AllRootItems)
            {
                ContainerItem parentContainer = rootPaletteItem.FindParentContainer(itemToFind);
                if (parentContainer != null)
                    return parentContainer;
            }
            return null;
        }

        private void ImportFileCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            EnsureFilteringIsOff();

            DoImportOperation(() =>
                {
                    string filter = _fileImportExportOptionProvider.ImportFileFilter;
                    int defaultFilterIndex = _fileImportExportOptionProvider.DefaultImportFileFilterIndex;
                    string[] selectedFilenames = null;
                    // selectedFilenames is assigned inside the callback. The null check below
                    // therefore depends on HideBrowseWindowsAndExecute running the callback before
                    // it returns.
                    _browsePaletteLauncher.HideBrowseWindowsAndExecute(() => selectedFilenames = _dialogShower.ShowFileOpenDialog(Resources.ItemCommandHandler_Import_Palette_File, filter, defaultFilterIndex, true));
                    if (selectedFilenames != null)
                    {
                        // The target is taken only after the dialog closes, from whatever item is
                        // current at that point.
                        ContainerItem whereToCreateItem = FindUserContainerWhereToCreateItem();
                        ImportPaths(selectedFilenames, whereToCreateItem, true);
                    }
                });
        }

        /// <summary>
        /// If the importer returns a container with exactly one item, the dialog may edit the name
        /// and offers that item's name as the default. For example, a result with two items gives
        /// false and no default name. A null result from the importer ends the import here.
        /// </summary>
        private void ImportPaths(string[] paths, ContainerItem targetContainer, bool returnDefaultRoot = false)
        {
            _browsePaletteLauncher.HideBrowseWindowsAndExecute(() =>
            {
                ContainerItem importedContainer = _importLauncher.ImportPaths(paths);
                if (importedContainer == null) return;
                bool allowEditingPaletteName = importedContainer.Items.Count == 1;
                string defaultPaletteName = allowEditingPaletteName ? importedContainer.Items[0].Name : null;
                ProcessImportedContainer(importedContainer, targetContainer, allowEditingPaletteName, defaultPaletteName, returnDefaultRoot);
            });
        }

        /// <summary>
        /// A null importedContainer does nothing, which covers a folder import that returns null.
        /// If the dialog is shown and returns null, the import stops before anything is placed or
        /// saved.
        /// </summary>
        private void ProcessImportedContainer(ContainerItem importedContainer, ContainerItem targetContainer, bool allowEditingPaletteName, string defaultPaletteName, bool returnDefaultRoot = false)
        {
            if (importedContainer != null)
            {
                INewPaletteSettings newPaletteSettings = null;
                if (_optionsModel.IsNewPaletteDialogShown)
                {
                    newPaletteSettings = GetNewPaletteSettings(targetContainer, allowEditingPaletteName, defaultPaletteName);
                    if (newPaletteSettings == null) return;
                }
                // A non-null result from GetWhereToCreateItem replaces the passed target. An auto
                // folder always wins. With returnDefaultRoot true, the target becomes the user
                // container of the current item. With false and no auto folder, the result is
                // null, so the passed target, such as a drop target, is kept.
                targetContainer = GetWhereToCreateItem(newPaletteSettings, returnDefaultRoot) ?? targetContainer;
                // The name is overwritten only for a single-item import whose settings came from
                // the dialog.
                if (allowEditingPaletteName && newPaletteSettings != null)
                    importedContainer.Items[0].Name = newPaletteSettings.PaletteName;
                
                // The processor receives both roots, the current item and the chosen target. The
                // image wrappers for those same three items are removed right after.
                _importStructureProcessor.ProcessImportedContainer(importedContainer, _itemStateTracker.BridgePalettesRootItem, _itemStateTracker.UserPalettesRootItem, _itemStateTracker.CurrentItem, targetContainer);
                _itemStateTracker.RemoveImageItemWrapper(_itemStateTracker.BridgePalettesRootItem);
                _itemStateTracker.RemoveImageItemWrapper(_itemStateTracker.UserPalettesRootItem);
                _itemStateTracker.RemoveImageItemWrapper(_itemStateTracker.CurrentItem);


                // Palettes are registered and saved only after the structure has been placed, and
                // the folder structure is saved last.
                RegisterAllPalettes(importedContainer, newPaletteSettings);

                SaveFolderStructure();
            }
        }

        private void ImportFolderCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            EnsureFilteringIsOff();

            DoImportOperation(() =>
                                  {
                                      ContainerItem importedContainer = null;
                                      // The folder chooser and the import run inside the callback
                                      // with the browse windows hidden. importedContainer stays
                                      // null if nothing is imported.
                                      _browsePaletteLauncher
                                          .HideBrowseWindowsAndExecute(() =>
                                                                       importedContainer = _importLauncher.ImportFolder());

                                      ContainerItem whereToCreateItem = FindUserContainerWhereToCreateItem();
                                      // Unlike file import, there is no null check here;
                                      // ProcessImportedContainer handles null itself. Name editing
                                      // is off and no default name is given, whatever the folder
                                      // contains.
                                      ProcessImportedContainer(importedContainer, whereToCreateItem, false, null, true);
                                  });
        }

        private void DropPathsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            EnsureFilteringIsOff();

            DoImportOperation(() =>
                                    {
                                        // The cast happens inside DoImportOperation, so if it
                                        // throws, the finally block there still clears the import
                                        // flag.
                                        var dropPathsEventData = (DropPathsEventData) e.Parameter;                                        
                                        // Passing false keeps the drop target unless the dialog
                                        // picks an auto folder.
                                        ImportPaths(dropPathsEventData.Paths, dropPathsEventData.TargetContainer, false);
                                    }
                               );
        }

        private void DoImportOperation(Action action)
        {
            // Blocks the import commands through CanAnImportExecute while an import runs,
            // including imports started by the folder watcher. The flag is reset even when the
            // action throws, so a failed import does not leave the import commands disabled.
            _isImporting = true;
            try
            {
                action();
            }
            finally
            {
                _isImporting = false;
            }
        }

        private void CanAnImportExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the query handled stops it from routing further, so this flag alone decides
            // whether the three import commands are available.
            e.Handled = true;
            e.CanExecute = !_isImporting;
        }

        /// <summary>
        /// Walks the imported tree depth-first. Each palette gets the settings applied, is added
        /// through the logic, and is saved with false. Nested containers recurse, and any other
        /// item kind is skipped. The same settings object, which may be null, applies to every
        /// palette in the import.
        /// </summary>
        private void RegisterAllPalettes(ContainerItem container, INewPaletteSettings newPaletteSettings)
        {
            foreach (IItem item in container.Items)
            {
                var paletteItem = item as PaletteItem;
                if (paletteItem != null)
                {
                    _itemCommandHandlerLogic.ApplyNewPaletteSettings((Palette)paletteItem.Palette, newPaletteSettings);
                    _itemCommandHandlerLogic.AddPalette((Palette)paletteItem.Palette);
                    _backgroundSaveModel.SavePalette((Palette)paletteItem.Palette, false);
                }
                else
                {
                    var containerItem = item as ContainerItem;
                    if (containerItem != null)
                        RegisterAllPalettes(containerItem, newPaletteSettings);
                }
            }
        }

        private void GenerateBridgePaletteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;

            // The as-cast gives null when nothing is selected or when the current item is a
            // folder, so the command is disabled in both cases.
            var paletteItem = _itemStateTracker.CurrentItem as PaletteItem;
            // A bridge can only be generated for a palette that has colors, that has complete
            // bridge information, and that is not itself a generated bridge.
            if (paletteItem == null || !paletteItem.Palette.HasColors)
            {
                e.CanExecute = false;
                return;
            }
            Palette palette = (Palette)paletteItem.Palette;
            // All three conditions must hold at once. A palette that was itself generated by this
            // command is refused, so a bridge is never built from a bridge.
            e.CanExecute = palette.HasBridgeToItem && palette.IsBridgeInfoComplete && palette.PaletteType != PaletteTypes.GeneratedBridge;
        }

        private void GenerateBridgePaletteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            // The hard cast assumes the current item is a palette item, which the CanExecute check
            // requires.
            var paletteItem = (PaletteItem)_itemStateTracker.CurrentItem;
            Palette palette = (Palette)paletteItem.Palette;
            Palette newBridgePalette = _itemCommandHandlerLogic.CreateBridgePalette(palette);
            PaletteItem newPaletteItem = _itemObjectFactory.CreatePaletteItem(newBridgePalette);
            // The new bridge palette is wrapped in a new item and appended to the bridge palettes
            // root, not placed next to the source palette. It is then saved with true, like a
            // palette created through CreatePaletteCommand.
            _itemStateTracker.BridgePalettesRootItem.Items.Add(newPaletteItem);
            _backgroundSaveModel.SavePalette(newBridgePalette, true);
        }
    }
}
