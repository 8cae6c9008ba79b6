/*
 * Stands in for the item state tracker at design time. The root containers are read from a real
 * tracker passed to the constructor, while each selection-related member returns a fixed value
 * describing one selected palette with one color. Setters and methods that would change state do
 * nothing, and no property change is ever raised.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.StateTrackers
{
    class ItemStateTrackerDesignMock : IItemStateTracker
    {
        private readonly IItemStateTracker _itemStateTracker;

        public ItemStateTrackerDesignMock(IItemStateTracker itemStateTracker)
        {
            _itemStateTracker = itemStateTracker;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Starts with an empty handler so the event is never null, though nothing in this class
        /// raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        public ContainerItem[] AllRootItems
        {
            get { return _itemStateTracker.AllRootItems; }
        }

        public ContainerItem SystemPalettesRootItem
        {
            get { return _itemStateTracker.SystemPalettesRootItem; }
        }

        public ContainerItem BridgePalettesRootItem
        {
            get { return _itemStateTracker.BridgePalettesRootItem; }
        }

        public ContainerItem DevicePalettesRootItem
        {
            get { return _itemStateTracker.DevicePalettesRootItem; }
        }

        public ContainerItem ResourcePalettesRootItem
        {
            get { return _itemStateTracker.ResourcePalettesRootItem; }
        }

        public ContainerItem UserPalettesRootItem
        {
            get { return _itemStateTracker.UserPalettesRootItem; }
        }

        public ContainerItem FilterResultsRootItem
        {
            get { return _itemStateTracker.FilterResultsRootItem; }
        }

        public IItem CurrentItem
        {
            // Builds a new PaletteItem around the shared design-time palette on each read, so two
            // reads return different instances; assignments are ignored.
            get { return new PaletteItem(PaletteStateTrackerDesignMock.DesignTimePalette); }
            set { }
        }

        public string CurrentItemBasedTitle
        {
            // The title is built from that fresh item's name plus a fixed design-time suffix.
            get { return CurrentItem.Name +  " - Design Time Preview"; }
        }

        public string CurrentSubItemCount
        {
            get { return "1 color"; }
        }

        public bool LimitCurrentContainerToOneRow
        {
            get { return false; }
        }

        public bool HasTopLevelPaletteItems
        {
            get { return false; }
        }

        public bool HasSelectedItem
        {
            get { return true; }
        }

        public bool HasSelectedPaletteItem
        {
            get { return true; }
        }

        public List<PaletteItem> TopLevelPaletteItems
        {
            get { return null; }
        }

        /// <summary>
        /// These auto-properties store values without raising PropertyChanged, unlike the real
        /// tracker.
        /// </summary>
        public Palette TopLevelPalette { get; set; }

        public bool ShowTopLevelPaletteItems
        {
            get { return false; }
        }

        /// <summary>
        /// Returns no wrapper, consistent with IsShowingImages returning false.
        /// </summary>
        public ImageItemWrapper CurrentImageItemWrapper
        {
            get { return null; }
        }

        public bool IsShowingImages
        {
            get { return false; }
        }

        public ObservableCollection<PaletteNamer> SearchResults { get; set; }

        public bool AreSearchResultsSelected
        {
            get { return false; }
        }

        public bool AreFilterResultsSelected
        {
            get { return false; }
        }

        public bool IsLoadingSearchResults { get; set; }

        public bool IsColorInfoVisible
        {
            get { return true; }
        }

        public bool IsSimpleItemLaunchPanelHidden
        {
            get { return true; }
        }

        public void RemoveImageItemWrapper(IItem item)
        {
        }

        public void NotifyColorChanged()
        {
        }
    }
}
