/*
 * Holds the palette browser's navigation state: the root containers built once in the constructor,
 * the selected item, and display properties derived from it that views bind to through
 * PropertyChanged. Setting CurrentItem is the hub. It moves event subscriptions from the old item
 * to the new one, rebuilds the palette children shown for an expandable container, and raises a
 * change notification for each property derived from the selection. Handlers on the selected
 * item's name, its palette colors or its container children then re-raise only the affected
 * properties. ImageItemWrapper objects are cached per item until RemoveImageItemWrapper drops
 * them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ColorObjects;
using System.Windows.Input;
using WelroLio.Core.Utility;
using Resources = WelroLio.Properties.Resources;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class ItemStateTracker : IItemStateTracker
    {
        private readonly IAppLevelModel _appLevelModel;
        private readonly IStringUtility _stringUtility;
        /// <summary>
        /// Root containers in display order. The bridge root is included only when the app model
        /// enables it, and the filter-results root is never in this array.
        /// </summary>
        private readonly ContainerItem[] _allRootItems;
        private readonly ContainerItem _systemPalettesRootItem;
        private readonly ContainerItem _bridgePalettesRootItem;
        private readonly ContainerItem _devicePalettesRootItem;
        private readonly ContainerItem _resourcePalettesRootItem;
        private readonly ContainerItem _userPalettesRootItem;
        private readonly ContainerItem _filterResultsRootItem;
        /// <summary>
        /// Selected item, or null when nothing is selected. The event handlers below are attached
        /// to this object, so it is replaced only through the CurrentItem setter.
        /// </summary>
        private IItem _currentItem;
        /// <summary>
        /// Palette children of the current expandable container, or null when the selection is not
        /// an expandable container.
        /// </summary>
        private List<PaletteItem> _topLevelPaletteItems;
        private Palette _topLevelPalette;
        /// <summary>
        /// Holds one ImageItemWrapper per item, so repeated reads of CurrentImageItemWrapper return
        /// the same instance. Entries stay until RemoveImageItemWrapper is called.
        /// </summary>
        private readonly Dictionary<IItem, ImageItemWrapper> _itemToWrapperMap;
        private ObservableCollection<PaletteNamer> _searchResults;
        private bool _isLoadingSearchResults;
        private bool _disposed;

        public ItemStateTracker(IAppLevelModel appLevelModel, IStringUtility stringUtility, IItemObjectFactory itemObjectFactory)
        {
            _appLevelModel = appLevelModel;
            _stringUtility = stringUtility;

            // All five roots are created even when one is not shown, so BridgePalettesRootItem is
            // never null although it may be missing from AllRootItems.
            _systemPalettesRootItem = itemObjectFactory.CreateContainerItem(_appLevelModel.SystemPalettesRootNodeName, ContainerTypes.Root, Resources.Container_SystemPalettesRootItemToolTip);
            _bridgePalettesRootItem = itemObjectFactory.CreateContainerItem(Resources.Container_BridgePalettesRootItemName, ContainerTypes.Root, Resources.Container_BridgePalettesRootItemToolTip);
            _devicePalettesRootItem = itemObjectFactory.CreateContainerItem(Resources.Container_DevicePalettesRootItemName, ContainerTypes.Root, Resources.Container_DevicePalettesRootItemToolTip);
            _resourcePalettesRootItem = itemObjectFactory.CreateContainerItem(Resources.Container_ResourcePalettesRootItemName, ContainerTypes.Root, Resources.Container_ResourcePalettesRootItemToolTip);
            _userPalettesRootItem = itemObjectFactory.CreateContainerItem(_appLevelModel.UserPalettesRootNodeName, ContainerTypes.Root, Resources.Container_UserPalettesRootItemToolTip);

            // The order built here is the order of AllRootItems: system, bridge (optional),
            // device, resource, user.
            var allRootItems = new List<ContainerItem>
            {
                _systemPalettesRootItem
            };

            if (_appLevelModel.ShouldShowBridgePalettes)
            {
                allRootItems.Add(_bridgePalettesRootItem);
            }

            allRootItems.Add(_devicePalettesRootItem);
            allRootItems.Add(_resourcePalettesRootItem);
            allRootItems.Add(_userPalettesRootItem);

            _allRootItems = allRootItems.ToArray();

            // Search and filter results
            _filterResultsRootItem = itemObjectFactory.CreateContainerItem(Resources.Container_FilterResultsRootItemName, ContainerTypes.FilterResults, Resources.Container_FilterResultsRootItemToolTip);
            // The filter-results root is created expanded, with UseFilteredItems set, and is kept
            // outside AllRootItems.
            _filterResultsRootItem.IsExpanded = true;
            _filterResultsRootItem.UseFilteredItems = true;

            _itemToWrapperMap = new Dictionary<IItem, ImageItemWrapper>();
        }

        /// <summary>
        /// The finalizer runs the same Dispose, which detaches the handlers from the current item.
        /// </summary>
        ~ItemStateTracker()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls, including the one from the finalizer,
            // unsubscribe only once.
            if (!_disposed)
            {
                UnsubscribeFromCurrentItemEvents();
                _disposed = true;
            }
        }

        public ContainerItem[] AllRootItems
        {
            get { return _allRootItems; }
        }

        public ContainerItem SystemPalettesRootItem
        {
            get { return _systemPalettesRootItem; }
        }

        public ContainerItem BridgePalettesRootItem
        {
            get { return _bridgePalettesRootItem; }
        }

        public ContainerItem DevicePalettesRootItem
        {
            get { return _devicePalettesRootItem; }
        }

        public ContainerItem ResourcePalettesRootItem
        {
            get { return _resourcePalettesRootItem; }
        }

        public ContainerItem UserPalettesRootItem
        {
            get { return _userPalettesRootItem; }
        }

        public ContainerItem FilterResultsRootItem
        {
            get { return _filterResultsRootItem; }
        }

        public IItem CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                // The handlers are detached from the old item before the field is replaced;
                // otherwise its events would keep re-raising properties for an item that is no
                // longer selected. The top-level list is rebuilt from the new value before
                // handlers are attached to it.
                UnsubscribeFromCurrentItemEvents();
                _currentItem = value;
                UpdateTopLevelPaletteItems();
                SubscribeToCurrentItemEvents();

                // Asks WPF to re-query CanExecute on commands, since command availability can
                // depend on the selection.
                CommandManager.InvalidateRequerySuggested();

                // Each property whose getter reads the selection is re-raised here. A new derived
                // property must be added to this list, or bound views will keep stale values.
                NotifyChanged("AreSearchResultsSelected");
                NotifyChanged("AreFilterResultsSelected");
                NotifyChanged("CurrentImageItemWrapper");
                NotifyChanged("CurrentItem");
                NotifyChanged("CurrentItemBasedTitle");
                NotifyChanged("CurrentSubItemCount");
                NotifyChanged("LimitCurrentContainerToOneRow");
                NotifyChanged("HasSelectedPaletteItem");
                NotifyChanged("IsPortalPanelVisible");
                NotifyChanged("IsShowingImages");
                NotifyChanged("IsColorInfoVisible");
                NotifyChanged("IsSimpleItemLaunchPanelHidden");
            }
        }

        private void UnsubscribeFromCurrentItemEvents()
        {
            // With no selection nothing was subscribed, so there is nothing to detach; this also
            // lets Dispose run with a null item.
            if (HasSelectedItem)
            {
                _currentItem.PropertyChanged -= OnCurrentItemPropertyChanged;

                // A palette item reports color changes through its palette's Colors, and a
                // container reports child changes through Items. Any other item only has
                // PropertyChanged detached.
                var paletteItem = _currentItem as PaletteItem;
                if (paletteItem != null)
                {
                    paletteItem.Palette.Colors.CollectionChanged -= OnCurrentPaletteItemColorsChanged;
                }
                var containerItem = _currentItem as ContainerItem;
                if (containerItem != null)
                {
                    containerItem.Items.CollectionChanged -= OnCurrentContainerItemsChanged;
                }
            }
        }

        private void SubscribeToCurrentItemEvents()
        {
            // Mirrors the unsubscribe step, so each handler attached here is removed again when
            // the selection changes.
            if (HasSelectedItem)
            {
                _currentItem.PropertyChanged += OnCurrentItemPropertyChanged;

                var paletteItem = _currentItem as PaletteItem;
                if (paletteItem != null)
                {
                    paletteItem.Palette.Colors.CollectionChanged += OnCurrentPaletteItemColorsChanged;
                }
                var containerItem = _currentItem as ContainerItem;
                if (containerItem != null)
                {
                    containerItem.Items.CollectionChanged += OnCurrentContainerItemsChanged;
                }
            }
        }

        /// <summary>
        /// Adding or removing colors changes only the displayed count.
        /// </summary>
        private void OnCurrentPaletteItemColorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyChanged("CurrentSubItemCount");
        }

        private void OnCurrentItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a rename affects the title; other property changes on the item are ignored
            // here.
            if (e.PropertyName == "Name")
            {
                NotifyChanged("CurrentItemBasedTitle");
            }
        }

        public string CurrentItemBasedTitle
        {
            get
            {
                // With no selection the bare app title is returned. Otherwise the item name and
                // the app title are formatted through the CurrentItemBasedTitleFormat resource.
                string appTitle = _appLevelModel.Title;
                if (CurrentItem == null)
                {
                    return appTitle;
                }
                return string.Format(Resources.CurrentItemBasedTitleFormat, CurrentItem.Name, appTitle);
            }
        }

        public string CurrentSubItemCount
        {
            get
            {
                // Passes the palette's color count to ChooseStringBasedOnCount, together with the
                // singular resource and the plural format resource; containers do the same with
                // their child count. Any other item type, or no selection, yields null.
                var paletteItem = CurrentItem as PaletteItem;
                if (paletteItem != null)
                {
                    return _stringUtility.ChooseStringBasedOnCount(paletteItem.Palette.Colors.Count, Resources.CurrentSubItemCount_Color, Resources.CurrentSubItemCount_Colors_Format);
                }
                var containerItem = CurrentItem as ContainerItem;
                if (containerItem != null)
                {
                    return _stringUtility.ChooseStringBasedOnCount(containerItem.Items.Count, Resources.CurrentSubItemCount_Item, Resources.CurrentSubItemCount_Items_Format);
                }
                // Search and filter results don't support this
                return null;
            }
        }

        public bool LimitCurrentContainerToOneRow
        {
            get
            {
                // Also true for palette items and for no selection, because the preview mode falls
                // back to SingleRowPreview for anything that is not a container.
                return CurrentContainerItemPreviewMode == ContainerItemPreviewModes.SingleRowPreview;
            }
        }

        private ContainerItemPreviewModes CurrentContainerItemPreviewMode
        {
            get
            {
                var currentContainerItem = CurrentItem as ContainerItem;
                if (currentContainerItem != null)
                {
                    return currentContainerItem.ItemPreviewMode;
                }
                return ContainerItemPreviewModes.SingleRowPreview;
            }
        }

        private void OnCurrentContainerItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The selected container's children changed, so the palette-child list and its
            // notifications are rebuilt along with the count.
            UpdateTopLevelPaletteItems();
            NotifyChanged("CurrentSubItemCount");
        }

        public bool HasTopLevelPaletteItems
        {
            get
            {
                // This tests for non-null, not non-empty. An expandable container with no palette
                // children gives an empty list and still counts as having top-level items.
                return TopLevelPaletteItems != null;
            }
        }

        public bool HasSelectedItem
        {
            get
            {
                return _currentItem != null;
            }
        }

        public bool HasSelectedPaletteItem
        {
            get
            {
                // A non-expandable container counts as a palette selection, matching
                // SetTopLevelPaletteItems, which builds no child list for it.
                return (_currentItem is PaletteItem) ||
                    (_currentItem is ContainerItem && !((ContainerItem)_currentItem).IsExpandable);
            }
        }

        public List<PaletteItem> TopLevelPaletteItems
        {
            get { return _topLevelPaletteItems; }
        }

        private void UpdateTopLevelPaletteItems()
        {
            // The list is rebuilt first, so handlers of the three notifications read the new
            // values.
            SetTopLevelPaletteItems();
            NotifyChanged("HasTopLevelPaletteItems");
            NotifyChanged("TopLevelPaletteItems");
            NotifyChanged("ShowTopLevelPaletteItems");
        }

        private void SetTopLevelPaletteItems()
        {
            // Example: an expandable container holding [sub-container, P1, P2], where P1 and P2
            // are palette items, gives the list [P1, P2] and sets TopLevelPalette to P1's palette.
            // Non-palette children are skipped and order is kept. An empty list leaves
            // TopLevelPalette null.
            var containerItem = CurrentItem as ContainerItem;
            if (containerItem != null && containerItem.IsExpandable)
            {
                _topLevelPaletteItems = new List<PaletteItem>();
                foreach (IItem item in containerItem.Items)
                {
                    var paletteItem = item as PaletteItem;
                    if (paletteItem != null)
                    {
                        _topLevelPaletteItems.Add(paletteItem);
                    }
                }
                TopLevelPalette = _topLevelPaletteItems.Count > 0 ? (Palette)_topLevelPaletteItems[0].Palette : null;
            }
            else
            {
                // Palette items, non-expandable containers and no selection all clear both values.
                _topLevelPaletteItems = null;
                TopLevelPalette = null;
            }
        }

        public Palette TopLevelPalette
        {
            get
            {
                return _topLevelPalette;
            }
            set
            {
                // Raises its own notification because it changes inside SetTopLevelPaletteItems,
                // and the CurrentItem setter's list does not include it.
                _topLevelPalette = value;
                NotifyChanged("TopLevelPalette");
            }
        }

        public bool ShowTopLevelPaletteItems
        {
            get
            {
                // Needs a child list and a preview mode other than NoPreview, so only an
                // expandable container can pass.
                return HasTopLevelPaletteItems && CurrentContainerItemPreviewMode != ContainerItemPreviewModes.NoPreview;
            }
        }

        public ImageItemWrapper CurrentImageItemWrapper
        {
            get
            {
                // A wrapper is created on the first read for each item and reused from the cache
                // afterwards.
                if (_currentItem == null)
                {
                    return null;
                }

                if (!_itemToWrapperMap.ContainsKey(_currentItem))
                {
                    _itemToWrapperMap.Add(_currentItem, new ImageItemWrapper(_currentItem));
                }

                return _itemToWrapperMap[_currentItem];
            }
        }

        public void RemoveImageItemWrapper(IItem item)
        {
            // Removing an item that has no wrapper does nothing.
            if (_itemToWrapperMap.ContainsKey(item))
            {
                _itemToWrapperMap.Remove(item);
            }
        }

        public bool IsShowingImages
        {
            get
            {
                // Reading this creates and caches a wrapper for the current item if none exists
                // yet.
                var imageItemWrapper = CurrentImageItemWrapper;
                return imageItemWrapper != null && imageItemWrapper.ImagePaletteItems.Count > 0;
            }
        }

        public ObservableCollection<PaletteNamer> SearchResults
        {
            get { return _searchResults; }
            set
            {
                _searchResults = value;
                NotifyChanged("SearchResults");
            }
        }

        public bool AreSearchResultsSelected
        {
            get
            {
                // Search results and filter results are both ContainerItems, told apart only by
                // ContainerType.
                var containerItem = CurrentItem as ContainerItem;
                return containerItem != null && containerItem.ContainerType == ContainerTypes.SearchResults;
            }
        }

        public bool AreFilterResultsSelected
        {
            get { 
                var containerItem = CurrentItem as ContainerItem;
                return containerItem != null && containerItem.ContainerType == ContainerTypes.FilterResults;
            }
        }

        public bool IsLoadingSearchResults
        {
            get { return _isLoadingSearchResults; }
            set { _isLoadingSearchResults = value; NotifyChanged("IsLoadingSearchResults"); }
        }

        public bool IsColorInfoVisible
        {
            get { 
                // For non-containers the preview mode is SingleRowPreview, so this reduces to "not
                // a SimpleItem"; a container with NoPreview hides it.
                return IsSimpleItemLaunchPanelHidden && CurrentContainerItemPreviewMode != ContainerItemPreviewModes.NoPreview;
            }
        }

        public bool IsSimpleItemLaunchPanelHidden
        {
            // Also true when nothing is selected, since null is not a SimpleItem.
            get { return !(CurrentItem is SimpleItem); }
        }

        public void NotifyColorChanged()
        {
            // Forwarded only when a result set exists; with SearchResults null the call does
            // nothing.
            if (SearchResults != null)
            {
                SearchResults.NotifyColorChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyChanged(string propertyName)
        {
            // With no subscribers, no event args are created.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
