/*
 * Holds the three-state value of a select-all checkbox for a list of selectable items.
 * SetFromValue applies a checkbox click to the items and, when some item cannot be set, recomputes
 * the state from the items. SetFromItemSelections derives the state from current selections, and
 * does nothing while this class is setting items.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Core
{
    public class SelectAllTracker<T> : ISelectAllTracker<T> where T : class, ISelectable
    {
        private bool? _shouldAllItemsBeSelected; // null = the "indeterminate" state
        private bool _ignoreSelectionChangesForCheckbox;

        public SelectAllTracker()
        {
            _shouldAllItemsBeSelected = true;
        }

        public bool? ShouldAllItemsBeSelected
        {
            get { return _shouldAllItemsBeSelected; }
        }

        public bool SetFromValue(bool? value, IList<T> items)
        {
            bool wasValueForcibleToggled = false;
            if (value == null) // 3rd "indeterminate" state toggled?
            {
                // Null maps through false, so indeterminate and false both become true, and true
                // becomes false.
                _shouldAllItemsBeSelected = !_shouldAllItemsBeSelected.GetValueOrDefault();
                wasValueForcibleToggled = true; // if the input value is null, then it was first converted to not null
            }
            else
            {
                _shouldAllItemsBeSelected = value;
            }
            if (!ToggleAllItemSelectionState(items))
            {
                var originalValue = _shouldAllItemsBeSelected;
                SetFromItemSelections(items);
                // Becomes true when recomputing from the items left the state where the click put
                // it.
                wasValueForcibleToggled = originalValue == _shouldAllItemsBeSelected;
            }
            return wasValueForcibleToggled;
        }

        private bool ToggleAllItemSelectionState(IList<T> items)
        {
            // 1. Check to see if all items are unselected in the collection
            var areAllItemsUnselected = true;
            // Only the if belongs to this loop; the braced block below runs once afterwards. Items
            // that cannot be set through the property do not affect the result.
            foreach (T item in items)
                if (item.CanBeUnselectedViaProperty)
                    areAllItemsUnselected &= !item.IsSelected;
            {
                // 2. Toggle select/unselect the items as determined above
                bool toggledAny = true;
                _ignoreSelectionChangesForCheckbox = true;
                foreach (T item in items)
                {
                    if (!item.CanBeUnselectedViaProperty)
                    {
                        toggledAny = false;
                        continue;
                    }
                    // All settable items get the same value: if all were unselected they become
                    // selected, otherwise all become unselected, whatever the checkbox value was.
                    // For example, three items with one selected all end unselected.
                    item.IsSelected = areAllItemsUnselected;
                }
                _ignoreSelectionChangesForCheckbox = false;
                return toggledAny;
            }
        }

        public bool SetFromItemSelections(IList<T> items)
        {
            if (_ignoreSelectionChangesForCheckbox)
                return false;
            int selectedCount = items.Count(x => x.IsSelected);
            int unselectedCount = items.Count(x => !x.IsSelected);
            // An empty list counts as all selected; two of five selected gives null, the
            // indeterminate state.
            _shouldAllItemsBeSelected = selectedCount == items.Count ? true : (unselectedCount == items.Count ? false : (bool?)null);
            return true;
        }
    }
}
