using System;
using System.Windows;
using log4net;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    /// <summary>
    /// This is a view model class that provides support for MVVM when a view adapter is not needed.
    /// This class also injects a view into the view model.
    /// It should provide a safe, single-threaded way of updating the view from single thread.
    /// This does not take care of multi-threaded synchronization; that is a separate topic.
    /// </summary>
    /// <typeparam name="TView">Specifies the type of the view.</typeparam>
    public abstract class ViewModelDispatcherBase<TView> :  ViewModelBase, IViewInjectedViewModel<TView>
        where TView : class, IFrameworkElement
    {
        // The program's one delegate helper (it is an injected singleton, no longer a static class).
        private static IDelegateHelper DelegateHelper => WelroLio.Core.Config.InjectionContainerHolder.GetInstance<IDelegateHelper>();

        #region Constructors

        /// <summary>
        /// Initializes a new ViewModelDispatcherBase.
        /// </summary>
        /// <param name="dispatcherWrapper">The dispatcher wrapper.</param>
        protected ViewModelDispatcherBase(IDispatcherWrapper dispatcherWrapper)
        {
            _dispatcherWrapper = dispatcherWrapper;
        }

        #endregion

        #region Base overrides

        /// <summary>
        /// The base disposal runs first, and the Loaded handler is removed afterwards through the
        /// dispatcher, so the view is never touched from a thread that does not own it.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            UnregisterViewListeners();
        }

        #endregion

        #region View animation support

        /// <summary>
        /// With no view there is nothing to act on, so the action is dropped and only an error is
        /// logged. Otherwise the action is queued and not run inline, so the caller returns before
        /// it runs.
        /// </summary>
        protected void CheckAndBeginViewAction(IFrameworkElement view, Action action)
        {
            if (view == null)
            {
                if (IsLogErrorEnabled)
                    Log.Error("Unable to start UI action (like animation) because the view reference is not set.");
            }
            else
            {
                DelegateHelper.BeginInvoke(action);
            }
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Logger.
        /// </summary>
        protected static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These flags are cached once per type at type initialization, so later changes to the log
        /// level do not affect them.
        /// </summary>
        protected static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        protected static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        #endregion

        #region View

        private readonly IDispatcherWrapper _dispatcherWrapper;
        private TView _view;

        /// <summary>
        /// Gets or sets the view for this instance which provides
        /// the Dispatcher.
        /// </summary>
        public TView View
        {
            get
            {
                return _view;
            }
            set
            {
                // The handler is detached from the old view before the field is replaced;
                // otherwise the old view would keep calling OnViewLoaded.
                if (_view != null)
                {
                    UnregisterViewListeners();
                }
                _view = value;
                if (_view != null)
                {
                    _view.Loaded += OnViewLoaded;
                }
            }
        }

        private void UnregisterViewListeners()
        {
            if (_view != null)
            {
                // The view is captured by the lambda when it runs, not when it is queued, so this
                // relies on _view not having changed by the time the dispatcher runs it.
                SafeDispatch(() => _view.Loaded -= OnViewLoaded);
            }
        }

        #endregion

        #region Dispatcher Wrapper

        /// <summary>
        /// When a view is set, its own dispatcher is used; without a view, the wrapper falls back
        /// to its default dispatcher.
        /// </summary>
        protected void SafeDispatch(Action action)
        {
            if (_view != null)
            {
                _dispatcherWrapper.SafeDispatch(_view.Dispatcher, action);
            }
            else
            {
                _dispatcherWrapper.SafeDispatch(action);
            }

        }

        #endregion

        #region ViewModelDispatcher Base

        protected virtual void OnViewLoaded(object sender, RoutedEventArgs e)
        {

        }

        protected virtual void ForceCommandCanExecuteCheck()
        {
            // Asking WPF to requery command CanExecute has to happen on the UI dispatcher to take
            // effect, which is why it goes through SafeDispatch.
            SafeDispatch(System.Windows.Input.CommandManager.InvalidateRequerySuggested);
        }

        #endregion
    }
}
