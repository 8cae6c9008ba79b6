using System.Collections.Generic;
using WelroLio.Core.ItemObjects;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// T must be a reference type implementing ISelectable; the tracked state is tri-state, and
    /// null means the items are selected in a mix.
    /// </summary>
    public interface ISelectAllTracker<T> where T : class, ISelectable
    {
        /// <summary>
        /// True or false is where the user selected the parent "select all" node.
        /// Or could be null if in a mixed selection state.
        /// </summary>
        bool? ShouldAllItemsBeSelected
        {
            get;
        }

        /// <summary>
        /// Allows for external modification of the "all items selected" state.
        /// </summary>
        bool SetFromValue(bool? value, IList<T> items);

        /// <summary>
        /// Allows for external modification of the "all items selected" state.
        /// </summary>
        bool SetFromItemSelections(IList<T> items);
    }
}
