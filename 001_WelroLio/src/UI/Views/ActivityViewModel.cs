/*
 * Controls the activity window. When the activity model reports an item that should be shown, it
 * shows the window or brings it forward. It keeps the clear command's enabled state matched to
 * whether the model has items, and it hides the window when asked to close. The list itself is
 * owned by the nested list view model, which this class tells to repopulate when the view loads
 * and after a clear.
 */
using System.Windows;
using System.Windows.Input;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;
using WelroLio.UI.Models;
using WelroLio.Properties;

namespace WelroLio.UI.Views
{
    public class ActivityViewModel : HidableViewReferencingModel<IActivityView>, IActivityViewModel
    {
        private readonly IActivityModel _activityModel;
        private readonly ICommandHandler _commandHandler;
        private readonly IFocusManager _focusManager;

        private ICommand _clearItemsCommand;
        private ICommand _closeCommand;

        public ActivityViewModel(IActivityView view, IDelegateHelper delegateHelper, IAppDialogShower appDialogShower, IDispatcherWrapper dispatcherWrapper, IActivityModel activityModel, IEventAggregatorWrapper eventAggregator, ICommandHandler commandHandler, IFocusManager focusManager) : base(view, delegateHelper, appDialogShower, dispatcherWrapper, eventAggregator)
        {
            _activityModel = activityModel;
            _commandHandler = commandHandler;
            _focusManager = focusManager;

            RegisterListeners();
        }

        private void RegisterListeners()
        {
            View.Loaded += OnViewLoaded;
            _activityModel.ActivityItemAdded += OnActivityItemAdded;
            _activityModel.ActivityItemRemoved += OnActivityItemRemoved;
        }

        protected override void OnDispose()
        {
            _activityModel.ActivityItemAdded -= OnActivityItemAdded;
            _activityModel.ActivityItemRemoved -= OnActivityItemRemoved;
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // Repopulating on load brings in items that were added before the view existed.
            RepopulateItems();
        }


        private void RepopulateItems()
        {
            View.ActivityListViewModel.RepopulateItemsFromModel();
        }

        private void OnActivityItemAdded(IActivityItem activityItem, bool shouldBeShown)
        {
            _dispatcherWrapper.SafeDispatch(() =>
                    {
                        // This runs before the shouldBeShown check, so the clear command
                        // re-evaluates HasItems even for items that are added hidden.
                        _commandHandler.RaiseCanExecuteChanged(ClearItemsCommand);
                        if (!shouldBeShown) return;
                        // If the window is already visible, it is activated only when the focus
                        // manager reports focus; if it is hidden, it is simply made visible. For
                        // example, an added item with shouldBeShown true while the window is
                        // hidden sets IsViewVisible to true.
                        if(IsViewVisible)
                        {
                            if(_focusManager.IsFocused)View.Activate();
                        }
                        else
                        {
                            IsViewVisible = true;
                        }
        });
        }

        private void OnActivityItemRemoved(IActivityItem activityItem)
        {
            _dispatcherWrapper.SafeDispatch(() => _commandHandler.RaiseCanExecuteChanged(ClearItemsCommand));
        }

        public ICommand ClearItemsCommand
        {
            // Created once, so the same instance is bound by the view and passed to every
            // RaiseCanExecuteChanged call.
            get { return _clearItemsCommand ?? (_clearItemsCommand = _commandHandler.CreateCommand(ClearItems, CanClearItems)); }
        }

        private bool CanClearItems(object arg)
        {
            return _activityModel.HasItems;
        }

        private void ClearItems(object arg)
        {
            // Clearing the model, rebuilding the list and then re-raising CanExecute keeps the
            // view and the button state in step, whatever events the clear does or doesn't raise.
            _activityModel.ClearActivityItems();
            RepopulateItems();
            _commandHandler.RaiseCanExecuteChanged(ClearItemsCommand);
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = _commandHandler.CreateCommand(Close)); }
        }

        private void Close(object arg)
        {
            // The window is hidden rather than closed, so this view model and its subscriptions
            // stay alive until the window is shown again.
            View.Hide();
        }

    }
}
