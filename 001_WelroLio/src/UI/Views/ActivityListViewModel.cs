/*
 * Keeps an observable copy of the activity model's items for the list view. Model add and remove
 * events are replayed through the dispatcher wrapper, and the list scrolls to each newly added
 * item. A double-click on the list runs the selected item's completed action, but only if that
 * item is completed and has an action. RepopulateItemsFromModel rebuilds the whole copy;
 * ActivityViewModel calls it when its view loads and after items are cleared.
 */
using System.Collections.ObjectModel;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public class ActivityListViewModel : ViewReferencingModel< IActivityListView>, IActivityListViewModel
    {

        private readonly IDelegateHelper _delegateHelper;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly IActivityModel _activityModel;

        ObservableCollection<IActivityItem> _items;

        public ActivityListViewModel(IActivityListView view, IDelegateHelper delegateHelper, IDispatcherWrapper dispatcherWrapper, IActivityModel activityModel) : base(view)
        {
            _delegateHelper = delegateHelper;
            _dispatcherWrapper = dispatcherWrapper;
            _activityModel = activityModel;
                RegisterListeners();
        }

        private void RegisterListeners()
        {
            View.ActivityListDoubleClicked += OnActivityListDoubleClicked;
            _activityModel.ActivityItemAdded += OnActivityItemAdded;
            _activityModel.ActivityItemRemoved += OnActivityItemRemoved;
        }

        protected override void OnDispose()
        {
            _activityModel.ActivityItemAdded -= OnActivityItemAdded;
            _activityModel.ActivityItemRemoved -= OnActivityItemRemoved;
        }

        public void OnActivityListDoubleClicked()
        {
            // The null check must come first because the next two checks read properties of
            // SelectedItem.
            if (SelectedItem == null)return;
            if(!SelectedItem.IsCompleted) return;
            if (SelectedItem.CompletedActivityLaunchAction == null) return;
            // The action is handed to the delegate helper's BeginInvoke instead of being called
            // inside the double-click handler.
            _delegateHelper.BeginInvoke(SelectedItem.CompletedActivityLaunchAction);

        }

        /// <summary>
        /// The shouldbeshown flag is not used here; ActivityViewModel reads it to decide whether to
        /// show the window.
        /// </summary>
        private void OnActivityItemAdded(IActivityItem activityItem, bool shouldbeshown)
        {
            // The add and the scroll happen in the same dispatched call, so the item is already in
            // the list when the view scrolls to it.
            _dispatcherWrapper.SafeDispatch(() =>
                                                {
                                                Items.Add(activityItem);
                                                View.ScrollActivityIntoView(activityItem);
                                                });
        }

        private void OnActivityItemRemoved(IActivityItem activityItem)
        {
            _dispatcherWrapper.SafeDispatch(() => Items.Remove(activityItem));
        }

        public ObservableCollection<IActivityItem> Items
        {
            // Created on first access, so Items never returns null, even before the first add or
            // repopulate.
            get { return _items ?? (_items = new ObservableCollection<IActivityItem>());}
        }

        public IActivityItem SelectedItem { get; set; }

        public void RepopulateItemsFromModel()
        {

            _dispatcherWrapper.SafeDispatch(() =>
                {
                    // Clearing and then re-adding every model item replaces the copy completely,
                    // including entries whose add or remove events were missed.
                    Items.Clear();
                    Items.AddRange(_activityModel.Items);
                    // If the model is empty, LastOrDefault returns null, and that null is passed
                    // on to ScrollActivityIntoView.
                    View.ScrollActivityIntoView(_activityModel.Items.LastOrDefault());
                });
        }
    }
}
