using System.Collections.Generic;

using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;

namespace WelroLio.UI.Models
{
    /// <summary>
    /// shouldBeShown tells listeners whether the view should appear, which separates
    /// AddActivityItem from AddAndShowActivityItem.
    /// </summary>
    public delegate void ActivityItemAddedDelegate(IActivityItem activityItem, bool shouldBeShown);
    public delegate void ActivityItemRemovedDelegate(IActivityItem activityItem);

    /// <summary>
    /// Holds the list of activity items; views subscribe to the added and removed events to mirror
    /// that list.
    /// </summary>
    public interface IActivityModel
    {
        /// <summary>
        /// Generated when an item should be added to this activity list.
        /// </summary>
        event ActivityItemAddedDelegate ActivityItemAdded;

        /// <summary>
        /// Generated when an item should be removed from this activity list.
        /// </summary>
        event ActivityItemRemovedDelegate ActivityItemRemoved;

        /// <summary>
        /// All the items in this activity list.
        /// </summary>
        IList<IActivityItem> Items { get; }

        /// <summary>
        /// Determines if this activity model as activity items.
        /// </summary>
        bool HasItems { get; }

        /// <summary>
        /// Adds an activity item, but does not show the view utilizing this model.
        /// </summary>
        /// <param name="activityItem"></param>
        void AddActivityItem(IActivityItem activityItem);

        /// <summary>
        /// Adds an activty item and shows the view utilizing this model.
        /// </summary>
        /// <param name="activityItem"></param>
        void AddAndShowActivityItem(IActivityItem activityItem);

        /// <summary>
        /// Removes an activity item.
        /// </summary>
        /// <param name="activityItem"></param>
        void RemoveActivityItem(IActivityItem activityItem);

        /// <summary>
        /// Whether or not a window utilizing this model should show itself upon new activities.
        /// </summary>
        bool ShouldShowWindowForNewActivities { get; set; }

        /// <summary>
        /// Empties Items, after which HasItems is false.
        /// </summary>
        void ClearActivityItems();
    }
}
