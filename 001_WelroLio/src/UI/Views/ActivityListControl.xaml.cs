/*
 * Code-behind for the activity list. It resolves its view model through the injection container
 * and raises ActivityListDoubleClicked when the list is double-clicked. It can also scroll a given
 * item into view. The view model is not stored in a field; it is read back from the list's
 * DataContext.
 */
using System;
using System.Windows.Input;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public partial class ActivityListControl : ModelReferencingControlBase, IActivityListView
    {
        public event Action ActivityListDoubleClicked;

        private readonly IDelegateHelper _delegateHelper;

        public ActivityListControl()
        {
            InitializeComponent();
            // The view model is resolved with this control as its view, so its constructor can
            // subscribe to ActivityListDoubleClicked on it.
            InjectionContainerHolder.GetInstance<IActivityListViewModel, IActivityListView>(this);
            _delegateHelper = InjectionContainerHolder.GetInstance<IDelegateHelper>();
        }

        private void ActivityList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _delegateHelper.Invoke(ActivityListDoubleClicked);
        }


        public IActivityListViewModel ActivityListViewModel
        {
            get
            {
                // The cast throws if DataContext holds some other type, and returns null if no
                // DataContext is set.
                return (IActivityListViewModel)_activityList.DataContext;
            }
        }


        public void ScrollActivityIntoView(IActivityItem activityItem)
        {
            _activityList.ScrollIntoView(activityItem);
        }
    }
}
