/*
 * Implements IDispatcherWrapper by resolving a Dispatcher on every call and handing the delegate
 * to the DispatcherExtensions overload of the same shape. The dispatcher is the application's when
 * an Application exists, otherwise the one for the calling thread. Only the Action overloads check
 * for a missing dispatcher before dispatching.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using log4net;
using WelroLio.Core.Config;

namespace WelroLio.Core.UI
{
    [InjectedSingleton]
    public class DispatcherWrapper : IDispatcherWrapper
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        /// <summary>
        /// Looked up fresh on each access, so it follows Application.Current as that appears or
        /// goes away instead of caching one instance.
        /// </summary>
        private static Dispatcher Dispatcher
        {
            get
            {
                Application app = Application.Current;
                if (null != app)
                    return app.Dispatcher;
                try
                {
                    // With no Application, the calling thread's dispatcher is used, and one is
                    // created for the thread if it has none. If that lookup throws
                    // InvalidOperationException, null is returned.
                    return Dispatcher.CurrentDispatcher;
                }
                catch (InvalidOperationException)
                {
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
            // A null dispatcher is logged as an error and the action is skipped without running.
            if (null == dispatcher)
            {
                if (IsLogErrorEnabled)
                    Log.Error("Cannot dispatch action because dispatcher is null (this may be normal when app is quitting).");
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

        /// <summary>
        /// With useBeginInvoke true, the returned object is the queued DispatcherOperation, not the
        /// delegate's result.
        /// </summary>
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
    }
}
