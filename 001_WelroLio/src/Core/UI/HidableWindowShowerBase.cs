/*
 * Base for classes that keep reusable windows. It resolves window instances from the injection
 * container and runs every create, show, hide and data-context read through the dispatcher
 * wrapper. Subclasses hold the window references and lock on _lockObject around these calls.
 */
using System;
using System.Reflection;
using log4net;
using WelroLio.Core.Config;

using WelroLio.UI.Core;
namespace WelroLio.Core.UI
{
    public abstract class HidableWindowShowerBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        private readonly IInjectionContainerFactory _injectionContainerFactory;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        /// <summary>
        /// Shared with subclasses so they can serialise the lazy creation, showing and hiding of
        /// their cached windows.
        /// </summary>
        protected readonly object _lockObject = new object();

        protected HidableWindowShowerBase(IInjectionContainerFactory injectionContainerFactory, IDispatcherWrapper dispatcherWrapper)
        {
            _injectionContainerFactory = injectionContainerFactory;
            _dispatcherWrapper = dispatcherWrapper;
        }

        protected T SafeCreate<T>() where T: IWindow
        {
            return _dispatcherWrapper.SafeDispatch(Create<T>);
        }

        private T Create<T>() where T : IWindow
        {
            var view = _injectionContainerFactory.GetInstance<T>();
            return view;
        }

        protected void SafeShowOrActivateView(IWindow view, Func<IWindow> createAction)
        {
            _dispatcherWrapper.SafeDispatch(() => ShowOrActivateView(view, createAction));
        }

        /// <summary>
        /// Brings an already visible window to the front; otherwise it shows the window. If Show
        /// throws InvalidOperationException, the error is logged, a new window is built through
        /// createAction and that one is shown. An exception from the second Show propagates. The
        /// replacement window only reaches the caller's cache if createAction stores it.
        /// </summary>
        private static void ShowOrActivateView(IWindow view, Func<IWindow> createAction)
        {
            if (view.IsVisible)
            {
                view.Activate();
            }
            else
            {
                try
                {
                    view.Show();
                }
                catch (InvalidOperationException ioex)
                {
                    if (IsLogErrorEnabled)
                    {
                        Log.ErrorFormat("Got an error while trying to show window [{0}] (will recreate and try again):{1}{2}", view.Title, Environment.NewLine, ioex);
                    }
                    view = createAction();
                    view.Show();
                }
            }
        }

        protected void SafeHide(IWindow view)
        {
            _dispatcherWrapper.SafeDispatch(() =>
            {
                // Hiding a window that is not visible is skipped.
                if (view.IsVisible)
                {
                    view.Hide();
                }
            });
        }

        protected T SafeGetDataContext<T>(IFrameworkElement view)
        {
            return _dispatcherWrapper.SafeDispatch(GetDataContext<T>, view);
        }

        private static T GetDataContext<T>(IFrameworkElement view)
        {
            return ViewInjector.GetTypedDataContext<T>(view);
        }
    }
}
