/*
 * An activity list view that exposes its view model and a double-click event, and scrolls a given
 * item into view.
 */
using System;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IActivityListView : IModelReferencingView
    {
        event Action ActivityListDoubleClicked;

        IActivityListViewModel ActivityListViewModel { get; }
        void ScrollActivityIntoView(IActivityItem activityItem);
    }
}
