/*
 * View model for the palette action panel. It exposes whether a property filter is currently
 * applied. It reads this from the filter group owned by the filtered-container generator and
 * relays that group's HasFilterApplied change notifications as its own, so bindings update.
 */
using System.ComponentModel;
using WelroLio.Core.Config;
using WelroLio.Core.Filter;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Models;

namespace WelroLio.UI.Controls
{
    [InjectedSingleton]
    public class PaletteActionPanelViewModel : ViewModelBase, IPaletteActionPanelViewModel
    {
        private readonly IFilteredContainerItemGenerator _filteredContainerItemGenerator;
        private readonly IPropertyFilterGroup _propertyFilterGroup;

        public PaletteActionPanelViewModel(IFilteredContainerItemGenerator filteredContainerItemGenerator)
        {
            _filteredContainerItemGenerator = filteredContainerItemGenerator;
            // The filter group is read once and kept, so the same instance is subscribed here and
            // unsubscribed in OnDispose.
            _propertyFilterGroup = _filteredContainerItemGenerator.PropertyFilterGroup;
            
            _propertyFilterGroup.PropertyChanged += OnPropertyFilterGroupPropertyChanged;
        }

        #region Overrides of ViewModelBase

        protected override void OnDispose()
        {
            base.OnDispose();
            _propertyFilterGroup.PropertyChanged -= OnPropertyFilterGroupPropertyChanged;
        }

        #endregion

        private void OnPropertyFilterGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasFilterApplied is relayed, since that is the only property this view model
            // exposes.
            if (e.PropertyName == "HasFilterApplied")
            {
                NotifyPropertyChanged(e.PropertyName);
            }
        }

        public bool HasFilterApplied
        {
            get
            {
                return _propertyFilterGroup.HasFilterApplied;
            }
        }
    }
}
