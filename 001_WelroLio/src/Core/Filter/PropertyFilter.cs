using System;
using System.ComponentModel;
using System.Windows.Input;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Controls;
using WelroLio.UI.Command;
using WelroLio.UI.Core;

namespace WelroLio.Core.Filter
{
    /// <summary>
    /// Represents the implementation of the IPropertyFilter interface
    /// </summary>
    public class PropertyFilter : IPropertyFilter, ISearchControlDataSource, INotifyPropertyChanged
    {
        /// <summary>
        /// A filter for the palette names
        /// </summary>
        public static readonly IPropertyFilter PaletteTextFilter = new PropertyFilter(Resources.FilterPaletteTextLabel,
                                                                               Resources.FilterPaletteTextDescription,
                                                                               typeof(Palette), typeof(string),
                                                                               "Name", "Description");

        /// <summary>
        /// A filter for the palette date
        /// </summary>
        public static readonly IPropertyFilter PaletteDateFilter = new PropertyFilter(Resources.FilterPaletteDateLabel,
                                                                               Resources.FilterPaletteDateDescription,
                                                                               typeof(Palette), typeof(DateTime),
                                                                               "CreatedDate", "ModifiedDate");

        /// <summary>
        /// A filter for the customer text
        /// </summary>
        public static readonly IPropertyFilter CustomerTextFilter = new PropertyFilter(Resources.FilterCustomerTextLabel,
                                                                               Resources.FilterCustomerTextDescription,
                                                                               typeof(Palette), typeof(string),
                                                                               "CustomerName", "CustomerNotes");

        /// <summary>
        /// A filter for the color text
        /// </summary>
        public static readonly IPropertyFilter ColorTextFilter = new PropertyFilter(Resources.FilterColorTextLabel,
                                                                               Resources.FilterColorTextDescription,
                                                                               typeof(Color), typeof(string),
                                                                               "DisplayName", "DisplayCategory", "Tags", "CurrentLanguageColorNote");

        private FilterCriterion _activeCriterion;
        private FilterCriterion _lastMatchedCriterion;
        private FilterCriterion[] _availableCriteria;
        private object _value;
        private object _lastMatchedValue;
        private ICommand _clearCommand;

        /// <summary>
        /// Initializes the property filter state
        /// </summary>
        /// <param name="displayName">The display name</param>
        /// <param name="displayDescription">The display description</param>
        /// <param name="dataObjectType">The type of object that will be applied to the state</param>
        /// <param name="propertyType">The type of property to search</param>
        /// <param name="propertyNames">One or more names of the the property to search</param>
        private PropertyFilter(string displayName, string displayDescription, Type dataObjectType, Type propertyType, params string[] propertyNames)
        {
            // Matching loops over these names, so with none a filter could never match.
            if (propertyNames.Length == 0)
            {
                throw new ArgumentException("Must specify at least 1 property name.");
            }

            DisplayName = displayName;
            DisplayDescription = displayDescription;
            DataItemType = dataObjectType;
            PropertyNames = propertyNames;
            PropertyType = propertyType;
        }

        /// <summary>
        /// Gets the display name of the filter.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the display description for the filter
        /// </summary>
        public string DisplayDescription { get; private set; }

        /// <summary>
        /// Gets the type of item that is expected to be filtered
        /// </summary>
        public Type DataItemType { get; private set; }

        /// <summary>
        /// Gets the properties that the filter object should check
        /// </summary>
        public string[] PropertyNames { get; private set; }

        /// <summary>
        /// Gets the type of the property associated with the correspoding string chosen from PropertyNames 
        /// </summary>
        public Type PropertyType { get; private set; }

        /// <summary>
        /// Gets whether the property is a string value
        /// </summary>
        public bool IsPropertyString
        {
            get { return PropertyType == typeof(string); }
        }
        
        /// <summary>
        /// Gets whether the property is a date time value
        /// </summary>
        public bool IsPropertyDateTime
        {
            get { return PropertyType == typeof(DateTime); }
        }

        /// <summary>
        /// Gets or sets the active criterion to compare the property value against
        /// </summary>
        public FilterCriterion ActiveCriterion
        {
            // The default criterion is created lazily from PropertyType. An unsupported type
            // throws on first access.
            get { return _activeCriterion ?? (_activeCriterion = GetDefaultCriterion()); }
            set
            {
                _activeCriterion = value;
                // Requery is invalidated so that Apply and Clear command states reflect the new
                // criterion.
                CommandManager.InvalidateRequerySuggested();
                OnPropertyChanged("ActiveCriterion");
            }
        }

        /// <summary>
        /// Gets a list of available criteria to filter the property with
        /// </summary>
        public FilterCriterion[] AvailableCriteria
        {
            get
            {
                return _availableCriteria ?? (_availableCriteria = GetAvailableCriteria());
            }
        }

        /// <summary>
        /// Gets or sets the property value to filter against
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Gets whether the value specified was the last value to match the filter
        /// </summary>
        public bool HasMatchedCurrentValue
        {
            get
            {
                // When either value is null, this is a reference comparison. Two nulls count as
                // matched, and a single null counts as not matched.
                if (_lastMatchedValue == null || _value == null)
                {
                    return _lastMatchedValue == _value;
                }

                bool compareResults = _lastMatchedValue.Equals(_value);
                if (compareResults)
                {
                    // An equal value still counts as unmatched if the criterion has changed since
                    // the last evaluation.
                    compareResults = _activeCriterion == _lastMatchedCriterion;
                }
                return compareResults;
            }
        }

        /// <summary>
        /// Gets the command that clears the filter defintion
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return _clearCommand ?? (_clearCommand = new RelayCommand(Clear, () => CanClear));
            }
        }

        /// <summary>
        /// Clears the filter value
        /// </summary>
        private void Clear()
        {
            Value = null;
        }

        /// <summary>
        /// Determines whether the label can be cleared
        /// </summary>
        private bool CanClear
        {
            // Any non-null value is clearable. The string check adds nothing, because a null value
            // already fails it.
            get { return Value != null || (IsPropertyString && !string.IsNullOrEmpty((string) Value)); }
        }

        /// <summary>
        /// Resets the filter
        /// </summary>
        public void Reset()
        {
            Clear();
            // Forgetting the last matched value makes HasMatchedCurrentValue false whenever a
            // value is set again.
            _lastMatchedValue = null;
        }

        /// <summary>
        /// Gets the list of available criteria
        /// </summary>
        /// <returns>Returns the list of available criteria</returns>
        private FilterCriterion[] GetAvailableCriteria()
        {
            FilterCriterion[] availableCriteria;
            if (IsPropertyString)
            {
                availableCriteria = new[]
                                    { 
                                        FilterCriterion.String_StartsWith, 
                                        FilterCriterion.String_Contains,
                                        FilterCriterion.String_IsEqualTo,
                                        FilterCriterion.String_EndsWith,
                                    };
            }
            else if (IsPropertyDateTime)
            {
                availableCriteria = new[]
                                    { 
                                        FilterCriterion.Date_Before, 
                                        FilterCriterion.Date_On,
                                        FilterCriterion.Date_After,
                                    };
            }
            else
            {
                throw new ArgumentException("Unsupported field type: " + PropertyType);
            }
            return availableCriteria;
        }

        /// <summary>
        /// Gets the initial criterion
        /// </summary>
        /// <returns>Returns the default criterion</returns>
        private FilterCriterion GetDefaultCriterion()
        {
            if (IsPropertyString)
            {
                return FilterCriterion.String_Contains;
            }

            if (IsPropertyDateTime)
            {
                return FilterCriterion.Date_Before;
            }
            throw new ArgumentException("Unsupported field type: " + PropertyType);
        }

        /// <summary>
        /// Determines whether the object matches the filter
        /// </summary>
        /// <param name="dataItem">The filter object to match against</param>
        /// <returns>
        /// Returns null if the state could not be determined
        /// Returns true if the object achieves a match in the property filter otherwise false
        /// </returns>
        public bool? MatchesFilter(object dataItem)
        {
            // The criterion and value are recorded before any early return, so even inactive or
            // inapplicable evaluations update the matched state that Apply uses.
            _lastMatchedCriterion = ActiveCriterion;
            _lastMatchedValue = Value;

            if (Value == null)
            {
                return null; // filter is inactive.
            }

            if (dataItem == null || dataItem == DBNull.Value)
            {
                return null; // no value to filter against.
            }

            // This is an exact type match, so subclasses of DataItemType are treated as not
            // applicable.
            if (dataItem.GetType() != DataItemType)
            {
                return null; // filter does not apply.
            }

            try
            {
                foreach (string propertyName in PropertyNames)
                {
                    // The descriptor is created per call with the declared property type. A
                    // missing property or a wrong cast surfaces as the wrapped
                    // InvalidOperationException below.
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.CreateProperty(dataItem.GetType(), propertyName, PropertyType);

                    Object rawValue = propertyDescriptor.GetValue(dataItem);

                    bool isMatchedValue;
                    if (IsPropertyDateTime)
                    {
                        isMatchedValue = ActiveCriterion.MatchesDateTimeFilter((DateTime)rawValue, (DateTime)Value);
                    }
                    else if (IsPropertyString)
                    {
                        isMatchedValue = ActiveCriterion.MatchesStringFilter((String)rawValue, (String)Value);
                    }
                    else
                    {
                        throw new ArgumentException("Invalid property filter type specified.");
                    }

                    // Properties are combined with OR: the first property that matches ends the
                    // loop.
                    if (isMatchedValue) // return TRUE if one of the property names matches the filter.
                    {
                        return true;
                    }
                }
                // The loop ends only if no property matched.
                return false; // no match found.
            }
            catch (Exception e)
            {
                // Unexpected error, while evaluating the property filter.
                throw new InvalidOperationException("An error occurred while evaluating a property filter.", e);
            }
        }

        /// <summary>
        /// Returns the display name for the filter.
        /// </summary>
        /// <returns>A string.</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Occurs when a property of the filter has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a property change event
        /// </summary>
        /// <param name="propertyName">The name of the property that changed</param>
        private void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
