/*
 * Gives injectable access to the DispatcherExtensions helpers so callers need not hold a
 * Dispatcher. Each call resolves the dispatcher afresh: the application's dispatcher when an
 * Application exists, otherwise the current thread's. Most overloads forward straight to the
 * extension methods, and only the Action overload that takes a dispatcher checks for null, logging
 * instead of dispatching. BeginRunOnMainThread and BeginRunOnNonMainThread also route work through
 * the delegate helper.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
namespace WelroLio.UI.Core
{
    [InjectedSingleton]
    public class DispatcherWrapper : IDispatcherWrapper
    {
        private readonly ILogger _logger;
        private readonly IDelegateHelper _delegateHelper;
        public DispatcherWrapper(ILogger logger, IDelegateHelper delegateHelper)
        {
            _logger = logger;
            _delegateHelper = delegateHelper;
        }
        /// <summary>
        /// Resolved on every access, so it follows Application.Current as the application starts
        /// and shuts down.
        /// </summary>
        private static Dispatcher Dispatcher {
            get {
                var app = Application.Current;
                if (app != null) return app.Dispatcher;
                try {
                    // CurrentDispatcher creates a dispatcher for the calling thread if that thread
                    // has none, and an InvalidOperationException from it yields null.
                    return Dispatcher.CurrentDispatcher;
                }
                catch (InvalidOperationException) {
                    return null;
                }
            }
        }
        public void SafeDispatch(Action method)
        {
            SafeDispatch(Dispatcher, method);
        }
        public void SafeDispatch(Dispatcher dispatcher, Action method)
        {
            // When no dispatcher is available the action is dropped after logging, not queued.
            if (dispatcher == null) {
                _logger.Error("Cannot dispatch action because dispatcher is null (this may be normal when app is quitting).");
                return;
            }
            dispatcher.SafeDispatch(method);
        }
        public void SafeDispatch<T>(Action<T> method, T arg)
        {
            Dispatcher.SafeDispatch(method, arg);
        }

        public void SafeDispatch<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            Dispatcher.SafeDispatch(method, arg1, arg2);
        }
        /// <summary>
        /// Without an Application the action is skipped entirely instead of falling back to the
        /// current thread's dispatcher.
        /// </summary>
        public void SafeDispatchAtRuntime(Action method)
        {
            if (Application.Current != null)
            {
                SafeDispatch(method);
            }
        }
        public TResult SafeDispatch<TResult>(Func<TResult> method)
        {
            return Dispatcher.SafeDispatch(method);
        }
        public TResult SafeDispatch<T, TResult>(Func<T, TResult> method, T arg)
        {
            return Dispatcher.SafeDispatch(method, arg);
        }
        public TResult SafeDispatch<T1, T2, TResult>(Func<T1, T2, TResult> method, T1 arg1, T2 arg2)
        {
            return Dispatcher.SafeDispatch(method, arg1, arg2);
        }
        public object SafeDispatch(Delegate method, params object[] args)
        {
            return Dispatcher.SafeDispatch(method, args);
        }
        public object SafeDispatch(Delegate method, bool useBeginInvoke, params object[] args)
        {
            return Dispatcher.SafeDispatch(method, useBeginInvoke, args);
        }
        public object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, params object[] args)
        {
            return Dispatcher.SafeDispatch(method, dispatcherPriority, args);
        }
        public object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, bool useBeginInvoke, params object[] args)
        {
            return Dispatcher.SafeDispatch(method, dispatcherPriority, useBeginInvoke, args);
        }

        public void BeginRunOnMainThread(Action method) {
            // The delegate helper receives SafeDispatch(Action) together with the action, so the
            // action itself still ends up running through the dispatcher.
            _delegateHelper.BeginInvoke<Action>(SafeDispatch, method);
        }
        public void BeginRunOnNonMainThread(Action method) {
            // On the dispatcher thread the work is handed to the delegate helper's BeginInvoke. On
            // any other thread it runs right away and synchronously via DynamicInvoke.
            if (Dispatcher.CheckAccess()) {
                _delegateHelper.BeginInvoke(method);
            }
            else {
                method.DynamicInvoke();
            }
        }
    }
}
