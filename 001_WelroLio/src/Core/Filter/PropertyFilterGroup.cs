using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.Utility;
using WelroLio.UI.Command;
using WelroLio.UI.Core;

namespace WelroLio.Core.Filter
{
    /// <summary>
    /// Defines a group of property filters
    /// </summary>
    public class PropertyFilterGroup : IPropertyFilterGroup, INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when the filter is applied
        /// </summary>
        public event Action ApplyRequested;
        private bool _hasFilterApplied;
        private ICommand _applyCommand;
        private ICommand _resetCommand;

        /// <summary>
        /// Initializes a property filter group
        /// </summary>
        public PropertyFilterGroup()
        {
            Filters = new List<IPropertyFilter>();
        }

        /// <summary>
        /// Gets whether a filter has been applied
        /// </summary>
        public bool HasFilterApplied
        {
            get
            {
                return _hasFilterApplied; 
            }
            private set
            {
                _hasFilterApplied = value;
                OnPropertyChanged("HasFilterApplied");
            }
        }

        /// <summary>
        /// Determines whether there is any applicable filter on the data item type specified
        /// </summary>
        /// <typeparam name="T">The type of data item to filter</typeparam>
        /// <returns>Returns true if there is a filter that can be applied</returns>
        public bool HasApplicableFilterOfType<T>()
        {
            // A filter is applicable only when its type matches exactly and it has a value to
            // clear.
            foreach (IPropertyFilter filter in Filters)
            {
                if (filter.DataItemType == typeof(T) && filter.ClearCommand.CanExecute(null))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified object matches any of the applicable filters
        /// </summary>
        /// <param name="dataItem">The data object to match against the filter</param>
        /// <returns>Returns whether the data object macthes any of teh filters</returns>
        public bool? MatchesFilters(object dataItem)
        {
            // the object matches if either no filters are applied or if any one of the property filters match.
            
            bool? returnValue = null; // no active filters

            // Filters are combined with AND across the filters that give a result. Null results
            // are ignored, and null is returned only when every filter gave null.
            for (int i = 0; i < Filters.Count; i++)
            {
                IPropertyFilter filter = Filters[i];
                bool? filterResult = filter.MatchesFilter(dataItem);

                // no change to the return state of the filter if the match
                // is inconclusive or null as is always true entity means that 
                // the filter cannot be applied to the entity.
                if (filterResult == null)
                {
                    continue;
                }

                if (filterResult == false)
                { // return false if any filter was able to conclusively determine a non-match.
                    // ensure that any remaining filters have no effect on the last matched state
                    // of each property filter i.e. to allow the Highlight function to work correctly.
                    for (int j = i + 1; j < Filters.Count; j++)
                    {
                        filter = Filters[j];
                        filter.MatchesFilter(dataItem);
                    }
                    return false;
                }

                if (filterResult == true)
                { // Set the return state to true if any filter can match against the entity
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the collection of property filters being filtered
        /// </summary>
        public List<IPropertyFilter> Filters { get; private set; }

        /// <summary>
        /// Gets the Apply button command semantic
        /// </summary>
        public virtual ICommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(Apply, CanApply)); }
        }

        /// <summary>
        /// Applies the filter
        /// </summary>
        private void Apply()
        {
            // The applied state means at least one filter holds a value at the moment of applying.
            HasFilterApplied = CanCanAnyFilterBeCleared();
            ApplyRequested?.Invoke();
        }

        /// <summary>
        /// Determines whether the apply command can be executed
        /// </summary>
        /// <returns>Returns true if the command can be currently execute</returns>
        private bool CanApply()
        {
            // Once applied, Apply is enabled only if some filter's value or criterion differs from
            // its last evaluation.
            if (HasFilterApplied)
            {
                foreach (IPropertyFilter filter in Filters)
                {
                    if (!filter.HasMatchedCurrentValue)
                        return true;
                }
                return false;
            }
            // Before anything has been applied, Apply needs at least one filter with a value.
            return CanCanAnyFilterBeCleared();
        }

        /// <summary>
        /// Determines whether a filter can be cleared
        /// </summary>
        /// <returns>Whether a filter can be cleared</returns>
        private bool CanCanAnyFilterBeCleared()
        {
            foreach (IPropertyFilter filter in Filters)
            {
                if (filter.ClearCommand.CanExecute(null))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the Reset button command semantic
        /// </summary>
        public ICommand ResetCommand
        {
            get { return _resetCommand ?? (_resetCommand = new RelayCommand(Reset)); }
        }

        /// <summary>
        /// Resets the filter group
        /// </summary>
        private void Reset()
        {
            foreach (IPropertyFilter filter in Filters)
            {
                filter.ClearCommand.Execute(null);
            }
            // Apply runs after clearing, so HasFilterApplied becomes false and listeners rebuild
            // an unfiltered tree.
            Apply();
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs a property has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a change in the propertyName specified to the view 
        /// </summary>
        /// <param name="propertyName">The name of the property that changed</param>
        protected void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) 
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
