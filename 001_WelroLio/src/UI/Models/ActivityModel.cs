using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;
using WelroLio.UI.Views;

namespace WelroLio.UI.Models
{
  /// <summary>
  /// Model for WelroLioActivityWindow
  /// </summary>
  [InjectedSingleton]
  public class ActivityModel : IActivityModel
  {
    private readonly IDelegateHelper _delegateHelper;
    private IList<IActivityItem>     _items;
    public event ActivityItemAddedDelegate   ActivityItemAdded;
    public event ActivityItemRemovedDelegate ActivityItemRemoved;

    /// <summary>
    /// New activities show the window by default until ShouldShowWindowForNewActivities is changed.
    /// </summary>
    public ActivityModel(IDelegateHelper delegateHelper)
    {
      _delegateHelper = delegateHelper;
      ShouldShowWindowForNewActivities = true;
    }

    /// <summary>
    /// The collection of activity items corresponding to the current operations.
    /// </summary>
    public IList<IActivityItem> Items
    {
      // Created lazily, so Items is never null.
      get { return _items ?? (_items = new List<IActivityItem>()); }
    }

    /// <summary>
    /// Whether the current model has items or not.
    /// </summary>
    public bool HasItems
    {
      get { return Items.Count > 0; }
    }

    /// <summary>
    /// Adds an activity item to this model.
    /// </summary>
    /// <param name="activityItem">Reference to the activity item being added to this model.</param>
    public void AddActivityItem(IActivityItem activityItem)
    {
      AddActivityItem(activityItem, false);
    }

    public void AddAndShowActivityItem(IActivityItem activityItem)
    {
      // Whether the window is shown is taken from the flag at the moment the item is added.
      AddActivityItem(activityItem, ShouldShowWindowForNewActivities);
    }

    private void AddActivityItem(IActivityItem activityItem, bool shouldBeShown)
    {
      Items.Add(activityItem);
      // The item is added to Items before listeners are notified, so handlers already see it in
      // the collection.
      _delegateHelper.Invoke(ActivityItemAdded, activityItem, shouldBeShown);
    }

    /// <summary>
    /// Removes the given activity item from this model.
    /// </summary>
    /// <param name="activityItem">Reference to the activity item being removed from this model.</param>
    public void RemoveActivityItem(IActivityItem activityItem)
    {
      Items.Remove(activityItem);
      _delegateHelper.Invoke(ActivityItemRemoved, activityItem);
    }

    /// <summary>
    /// Clears the activity items from this model. Only completed items are cleared.
    /// </summary>
    public void ClearActivityItems()
    {
      var items = Items;
      // Iterating backwards keeps the indices still to be visited valid after each RemoveAt.
      for (int i = items.Count - 1; i >= 0; i--)
      {
        var item = items[i];
        if (item.IsCompleted)
        {
          // The launch action is dropped so a cleared item no longer holds a reference to it. No
          // removal event is raised here, unlike RemoveActivityItem.
          item.CompletedActivityLaunchAction = null;
          items.RemoveAt(i);
        }
      }
    }

    public bool ShouldShowWindowForNewActivities { get; set; }
  }
}
