/*
 * Holds the filter panel's state and runs filtering of all root items into the filter results root
 * item through the filtered container generator. The constructor configures the generator, listens
 * to its property filter group, adds the default filters and expands the panel. Applying records
 * the container-structure setting and the current selection, runs the group's apply, then adjusts
 * selection and raises ApplyExecuted through the delegate helper. ResetAndClose follows the same
 * order, with hiding the panel doing the reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.Filter;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.Utility;
using WelroLio.UI.Command;
using WelroLio.UI.Models;
using WelroLio.UI.Core;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class FilterViewModel : ViewModelBase, IFilterViewModel
    {
        public event Action ApplyExecuted;
        public event Action ResetAndCloseExecuted;

        /// <summary>
        /// Resolved from the injection container on every access rather than held in a field.
        /// </summary>
        private static IDelegateHelper DelegateHelper => InjectionContainerHolder.GetInstance<IDelegateHelper>();
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IItemCommandHandlerLogic _itemCommandHandlerLogic;
        private readonly IFilteredContainerItemGenerator _filteredContainerItemGenerator;
        private readonly IPropertyFilterGroup _propertyFilterGroup;
        /// <summary>
        /// Value of IsContainerStructureRetained at the last apply or reset, letting CanApply see a
        /// change the filter group does not track.
        /// </summary>
        private bool _lastAppliedIsContainerStructureRetained;
        private bool _isFilterPanelVisible;
        private bool _isFilterPanelExpanded;
        private ICommand _applyCommand;
        /// <summary>
        /// Last selection outside the filter results, restored once no filter is applied.
        /// </summary>
        private IItem _lastSelectedItem;
        private ICommand _resetAndCloseCommand;

        public FilterViewModel(IItemStateTracker itemStateTracker, IFilteredContainerItemGenerator filteredContainerItemGenerator,
            IAppLevelModel appLevelModel, IItemCommandHandlerLogic itemCommandHandlerLogic)
        {
            _itemStateTracker = itemStateTracker;
            _filteredContainerItemGenerator = filteredContainerItemGenerator;
            _itemCommandHandlerLogic = itemCommandHandlerLogic;

            // The generator filters AllRootItems into FilterResultsRootItem.
            _filteredContainerItemGenerator.Configure(_itemStateTracker.FilterResultsRootItem, _itemStateTracker.AllRootItems);
            
            _propertyFilterGroup = _filteredContainerItemGenerator.PropertyFilterGroup;
            _propertyFilterGroup.PropertyChanged += OnPropertyFilterGroupPropertyChanged;

            // Adds palette text and date filters, the customer text filter only when
            // IsNewPaletteDialogShownDefault is true, then the color text filter.
            CreateDefaultPropertyFilters(appLevelModel);

            IsFilterPanelExpanded = true; // initially expanded by default
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            _propertyFilterGroup.PropertyChanged -= OnPropertyFilterGroupPropertyChanged;
        }

        private void CreateDefaultPropertyFilters(IAppLevelModel appLevelModel)
        {
            // display the Palette text and date filters for all applications
            _propertyFilterGroup.Filters.Add(PropertyFilter.PaletteTextFilter);
            _propertyFilterGroup.Filters.Add(PropertyFilter.PaletteDateFilter);

            if (appLevelModel.IsNewPaletteDialogShownDefault)
            {
                _propertyFilterGroup.Filters.Add(PropertyFilter.CustomerTextFilter);
            }

            _propertyFilterGroup.Filters.Add(PropertyFilter.ColorTextFilter);
        }

        private void OnPropertyFilterGroupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards only HasFilterApplied, so bindings to this view model's HasFilterApplied
            // refresh.
            if (e.PropertyName == "HasFilterApplied")
            {
                NotifyPropertyChanged(e.PropertyName);
            }
        }

        public bool IsContainerStructureRetained
        {
            get { return _filteredContainerItemGenerator.IsContainerStructureRetained; }
            set
            {
                _filteredContainerItemGenerator.IsContainerStructureRetained = value;
                NotifyPropertyChanged("IsContainerStructureRetained");
            }
        }

        public bool IsFilterPanelVisible
        {
            get { return _isFilterPanelVisible; }
            set
            {
                _isFilterPanelVisible = value;
                NotifyPropertyChanged("IsFilterPanelVisible");
                NotifyPropertyChanged("IsFilterPanelNotVisible");

                // Hiding the panel resets the filter group; showing it leaves the filters
                // unchanged.
                if (!_isFilterPanelVisible)
                {
                    _propertyFilterGroup.ResetCommand.Execute(null);
                }
            }
        }

        public bool IsFilterPanelNotVisible
        {
            get { return !IsFilterPanelVisible; }
        }

        public bool IsFilterPanelExpanded
        {
            get { return _isFilterPanelExpanded; }
            set
            {
                _isFilterPanelExpanded = value;
                NotifyPropertyChanged("IsFilterPanelExpanded");
            }
        }

        public List<IPropertyFilter> Filters
        {
            get { return _propertyFilterGroup.Filters; }
        }

        public IPropertyFilter ColorTextFilter
        {
            get { return PropertyFilter.ColorTextFilter; }
        }

        public ICommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ApplyAfterCheck, CanApply)); }
        }

        private bool CanApply()
        {
            // property filter group keeps track of changes to filter conditions
            var canApply = _propertyFilterGroup.ApplyCommand.CanExecute(null);

            // filter group does not keep track of other changes
            if (!canApply)
            {
                // Example: with no filter condition changed but the structure setting toggled
                // since the last apply, Apply is enabled.
                canApply = (_lastAppliedIsContainerStructureRetained != IsContainerStructureRetained);
            }
            return canApply;
        }

        /// <summary>
        /// Public entry that performs the same check the ApplyCommand uses as its CanExecute.
        /// </summary>
        public void Apply()
        {
            if (CanApply())
            {
                ApplyAfterCheck();
            }
        }

        private void ApplyAfterCheck()
        {
            // Must run before the group's apply, so the generator knows the preferred item to
            // select when results are rebuilt.
            StorePreApplyConditions();

            _propertyFilterGroup.ApplyCommand.Execute(null);

            UpdateItemSelectionAfterFilter();

            // call listener(s)
            DelegateHelper.BeginInvoke(ApplyExecuted);
        }

        private void StorePreApplyConditions()
        {
            // handle condition where container structure retention changes (filter results are rebuilt)
            _lastAppliedIsContainerStructureRetained = IsContainerStructureRetained;

            // The selection is remembered only when something outside the filter results is
            // selected; otherwise the earlier _lastSelectedItem is kept.
            if (_itemStateTracker.HasSelectedItem && !_itemStateTracker.AreFilterResultsSelected)
            {
                _lastSelectedItem = _itemStateTracker.CurrentItem;
                _filteredContainerItemGenerator.PreferredItemToSelect = _lastSelectedItem;
            }
        }

        private void UpdateItemSelectionAfterFilter()
        {
            var hasFilterApplied = _propertyFilterGroup.HasFilterApplied;

            // Active filters with no results clear the selection; active filters with results
            // leave selection to the generator; no active filter restores the remembered item and
            // marks it selected.
            if (hasFilterApplied && (FilteredRootItems.Count == 0))
            {
                _itemCommandHandlerLogic.SelectNoItem();
                return;
            }

            if (!hasFilterApplied)
            {
                _itemCommandHandlerLogic.SelectItem(_lastSelectedItem);

                if (_itemStateTracker.HasSelectedItem)
                {
                    _itemStateTracker.CurrentItem.IsSelected = true;
                }
            }
        }

        public ICommand ResetAndCloseCommand
        {
            get { return _resetAndCloseCommand ?? (_resetAndCloseCommand = new RelayCommand(ResetAndClose)); }
        }

        public void ResetAndClose()
        {
            // Setting IsFilterPanelVisible to false runs the group's reset before the selection is
            // updated.
            StorePreApplyConditions();

            IsFilterPanelVisible = false;

            UpdateItemSelectionAfterFilter();

            // call listener(s)
            DelegateHelper.BeginInvoke(ResetAndCloseExecuted);
        }

        public ObservableCollection<ContainerItem> FilteredRootItems
        {
            get { return _filteredContainerItemGenerator.FilteredRootItems; }
        }

        public bool HasFilterApplied
        {
            get { return _propertyFilterGroup.HasFilterApplied; }
        }
    }
}
