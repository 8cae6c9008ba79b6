using System.Collections.Generic;
using System.Collections.ObjectModel;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Filter
{
    /// <summary>
    /// A object that will generate the filtered item if the filter is specified
    /// </summary>
    [InjectedSingleton]
    public class FilteredContainerItemGenerator : IFilteredContainerItemGenerator, IFilterable
    {
        private ContainerItem _filterResultsRootContainer;
        private ContainerItem[] _filterableRootItems;
        private ObservableCollection<ContainerItem> _filteredRootItems;
        private PaletteItem _filteredItemToSelect;
        private bool _hasAnyApplicableFilters;
        private bool _hasApplicableColorFilter;

        public FilteredContainerItemGenerator(IPropertyFilterGroup propertyFilterGroup)
        {
            PropertyFilterGroup = propertyFilterGroup;
        }

        /// <summary>
        /// Configures the specified filter based on settings
        /// </summary>
        /// <param name="filterResultsRootContainer">The container for the filter results</param>
        /// <param name="filterableRootItems">The root items of the tree to be filtered</param>
        public void Configure(ContainerItem filterResultsRootContainer, params ContainerItem[] filterableRootItems)
        {
            _filterResultsRootContainer = filterResultsRootContainer;
            _filterableRootItems = filterableRootItems;

            PropertyFilterGroup.ApplyRequested += ApplyFilter;
            _filteredRootItems = new ObservableCollection<ContainerItem>();
            this.IsContainerStructureRetained = true;
        }

        /// <summary>
        /// Gets the group of filters for the object
        /// </summary>
        public IPropertyFilterGroup PropertyFilterGroup { get; private set; }

        /// <summary>
        /// Gets or sets whether to keep the container structure
        /// </summary>
        public bool IsContainerStructureRetained { get; set; }

        /// <summary>
        /// Gets or sets an preferred item to setect if it exists
        /// </summary>
        public IItem PreferredItemToSelect
        { 
            private get;
            set;
        }

        /// <summary>
        /// Applies the filter to the tree
        /// </summary>
        public void ApplyFilter()
        {
            // The list is rebuilt from scratch on every apply, so a root that no longer matches
            // drops out rather than lingering from the previous pass.
            _filteredRootItems.Clear();
            _filteredItemToSelect = null;

            // Both flags are captured once per pass so that every container and palette visited in
            // this pass sees the same filter state.
            _hasAnyApplicableFilters = PropertyFilterGroup.HasFilterApplied; 
            _hasApplicableColorFilter = PropertyFilterGroup.HasApplicableFilterOfType<Color>();
            foreach (ContainerItem filterableRootItem in _filterableRootItems)
            {
                // A null result, where no filter applied, is treated the same as a non-match, so a
                // root appears only on a definite true.
                bool? matchesFilter = FilterItem(filterableRootItem);
                if (matchesFilter == true)
                {
                    _filteredRootItems.Add(filterableRootItem);
                }
            }

            // Selection runs after the whole tree has been walked, because the preferred palette
            // may be found after the first match.
            ProcessSelectionAfterFilter();
        }

        /// <summary>
        /// Filters the item and the structure accordingly
        /// </summary>
        /// <param name="item">The item to filter</param>
        /// <returns>Returns true if the item matches the filter otherwise false</returns>
        private bool? FilterItem(IItem item)
        {
            ContainerItem containerItem = item as ContainerItem;
            if (containerItem != null)
            {
                return FilterContainerItem(containerItem);
            }
            
            PaletteItem paletteItem = item as PaletteItem;
            if (paletteItem != null)
            {
                return FilterPaletteItem(paletteItem);
            }
            
            return false;
        }

        /// <summary>
        /// Filters the specified container item
        /// </summary>
        /// <param name="containerItem">The container to filter</param>
        /// <returns>Returns true if the container matches the filter</returns>
        private bool? FilterContainerItem(ContainerItem containerItem)
        {
            // Filtered items are used only when some filter is applied; with no filter the
            // container keeps showing its full item list.
            containerItem.UseFilteredItems = _hasAnyApplicableFilters;
            containerItem.FilteredItems.Clear();

            bool containerItemHasMatch = false;
            // The unfiltered list is read here, so nested results from the previous pass do not
            // narrow this pass.
            ObservableCollection<IItem> items = containerItem.GetItems(false);
            foreach (IItem item in items)
            {
                bool? itemHasMatch = FilterItem(item);
                if (itemHasMatch == true)
                {
                    // Only the first match in a container deselects and expands it; later matches
                    // just add their items.
                    if (!containerItemHasMatch)
                    {
                        containerItemHasMatch = true;
                        containerItem.IsSelected = false;
                        if (containerItem.IsExpandable)
                        {
                            containerItem.IsExpanded = true;
                        }
                    }
                    // Items that do not match are still deselected, so nothing hidden by the
                    // filter keeps a stale selection.
                    containerItem.FilteredItems.Add(item);
                }
                item.IsSelected = false;
                
            }
            return containerItemHasMatch;
        }

        /// <summary>
        /// Determines whether the palette matches any of the filters applied
        /// </summary>
        /// <param name="paletteItem">The palette item to filter</param>
        /// <returns>Returns true if the palette item matches the filter criteria</returns>
        private bool? FilterPaletteItem(PaletteItem paletteItem)
        {
            Palette palette = (Palette)paletteItem.Palette;
            // Palette colours are narrowed only when a colour filter is applicable; otherwise
            // every colour stays visible.
            palette.UseFilteredColors = _hasApplicableColorFilter;
            palette.ResetFilteredColors();

            bool? paletteHasMatch = PropertyFilterGroup.MatchesFilters(palette);
            // A null palette result means no palette filter applied, so the colours still get a
            // chance to match. An explicit false skips them.
            if ((paletteHasMatch == true || paletteHasMatch == null) && _hasApplicableColorFilter)
            {
                IList<IColor> colors = palette.GetColors(false);
                foreach (Color color in colors)
                {
                    bool? colorMatch = PropertyFilterGroup.MatchesFilters(color);
                    if (colorMatch == true)
                    {
                        // Any single matching colour makes the palette match, even when palette
                        // filters gave null.
                        paletteHasMatch = true;
                        palette.FilteredColors.Add(color);
                    }
                }
            }

            if (paletteHasMatch == true)
            {
                // The first matching palette is the fallback selection. It is replaced only if the
                // preferred item also matches, and whichever is later in the walk wins.
                if (_filteredItemToSelect == null)
                {
                    _filteredItemToSelect = paletteItem;
                }
                else if (paletteItem == PreferredItemToSelect)
                {
                    _filteredItemToSelect = paletteItem;
                }
            }
            return paletteHasMatch;
        }

        /// <summary>
        /// Flattens the root container structure to make it a single tree
        /// </summary>
        private void FlattenRootItemsContainerStructure()
        {
            // The root container is emptied first, because the same container is reused on every
            // flattened apply.
            _filterResultsRootContainer.Items.Clear();
            foreach (ContainerItem filteredItem in _filteredRootItems)
            {
                FlattenContainerStructure(_filterResultsRootContainer, filteredItem);
            }
            // After flattening, the results hold exactly one entry, the root container. Selection
            // relies on this when it reads index 0.
            _filteredRootItems.Clear();
            _filteredRootItems.Add(_filterResultsRootContainer);
        }

        /// <summary>
        /// Flattens a container and all of it's nested containers into filterResultsRootContainer
        /// </summary>
        /// <param name="filterResultsRootContainer">Container where contents should be flattened into</param>
        /// <param name="currentContainer">Container that we are adding to filterResultsRootContainer</param>
        private static void FlattenContainerStructure(ContainerItem filterResultsRootContainer, ContainerItem currentContainer)
        {
            // Only non-container leaves are copied. Nested containers are walked recursively, so
            // their palettes land directly under the root at any depth.
            foreach (IItem item in currentContainer.Items)
            {
                var containerItem = item as ContainerItem;

                if (containerItem == null)
                {
                    filterResultsRootContainer.Items.Add(item);
                }
                else
                {
                    FlattenContainerStructure(filterResultsRootContainer, containerItem);
                }
            }
        }

        /// <summary>
        /// Processes the selection afterwards 
        /// </summary>
        private void ProcessSelectionAfterFilter()
        {
            // With no filter applied, the tree is left as it is, with no flattening and no
            // selection change.
            if (_hasAnyApplicableFilters)
            {
                if (!IsContainerStructureRetained)
                {
                    FlattenRootItemsContainerStructure();
                }
                SelectFilteredItem(IsContainerStructureRetained);
            }
        }

        /// <summary>
        /// Selects the filtered item depending on whether or not the container hierarchy has been classified
        /// Filter results are placed in the root container if the container hierarchy is not being retained
        /// </summary>
        /// <param name="isContainerStructureRetained"></param>
        private void SelectFilteredItem(bool isContainerStructureRetained)
        {
            // When the results are flattened and there is more than one result, the root container
            // is selected instead of a single palette. With one result or none, it falls back to
            // the tracked palette.
            if (!isContainerStructureRetained && _filteredRootItems[0].Items.Count > 1)
            {
                _filteredRootItems[0].IsSelected = true;
            }
            else if (_filteredItemToSelect != null)
            {
                _filteredItemToSelect.IsSelected = true;
            }
        }

        /// <summary>
        /// Gets the filtered results
        /// </summary>
        public ObservableCollection<ContainerItem> FilteredRootItems
        {
            get
            {
                return _filteredRootItems;
            }
        }

    }
}
