/*
 * Runs a delegate on a WPF Dispatcher's thread. It queues the delegate with BeginInvoke when
 * asked, uses Invoke from another thread, and calls it directly when the caller already has
 * access. The typed Action and Func overloads pass through the Delegate-based overloads, and all
 * of these end in the four-argument form at Normal priority unless a priority is given. Func
 * overloads cast the returned object back to TResult.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace WelroLio.Core.UI
{
    public static class DispatcherExtensions
    {
        // ReSharper disable RedundantDefaultFieldInitializer
        private const bool DontUseBeginInvoke = false;
        // ReSharper restore RedundantDefaultFieldInitializer
        private const DispatcherPriority NormalPriority = DispatcherPriority.Normal;

        public static void SafeDispatch(this Dispatcher dispatcher, Action method)
        {
            SafeDispatch(dispatcher, method, DontUseBeginInvoke);
        }

        public static void SafeDispatch<T>(this Dispatcher dispatcher, Action<T> method, T arg)
        {
            SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg);
        }

        public static void SafeDispatch<T1, T2>(this Dispatcher dispatcher, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg1, arg2);
        }

        public static TResult SafeDispatch<TResult>(this Dispatcher dispatcher, Func<TResult> method)
        {
            // The cast holds because DontUseBeginInvoke keeps the call synchronous, so the object
            // is the delegate's own return value, not a DispatcherOperation.
            return (TResult)SafeDispatch(dispatcher, method, DontUseBeginInvoke);
        }

        public static TResult SafeDispatch<T, TResult>(this Dispatcher dispatcher, Func<T, TResult> method, T arg)
        {
            return (TResult)SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg);
        }

        public static TResult SafeDispatch<T1, T2, TResult>(this Dispatcher dispatcher, Func<T1, T2, TResult> method,
            T1 arg1, T2 arg2)
        {
            return (TResult)SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg1, arg2);
        }

        public static object SafeDispatch(this Dispatcher dispatcher, Delegate method, params object[] args)
        {
            return SafeDispatch(dispatcher, method, NormalPriority, DontUseBeginInvoke, args);
        }

        public static object SafeDispatch(this Dispatcher dispatcher, Delegate method, bool useBeginInvoke,
                                          params object[] args)
        {
            return SafeDispatch(dispatcher, method, NormalPriority, useBeginInvoke, args);
        }

        public static object SafeDispatch(this Dispatcher dispatcher, Delegate method,
                                          DispatcherPriority dispatcherPriority,
                                          params object[] args)
        {
            // ReSharper disable RedundantDefaultFieldInitializer
            return SafeDispatch(dispatcher, method, dispatcherPriority, DontUseBeginInvoke, args);
            // ReSharper restore RedundantDefaultFieldInitializer
        }

        public static object SafeDispatch(this Dispatcher dispatcher, Delegate method,
                                          DispatcherPriority dispatcherPriority,
                                          bool useBeginInvoke,
                                          params object[] args)
        {
            // A queued call returns at once with the DispatcherOperation instead of the delegate's
            // result.
            if (useBeginInvoke)
                return dispatcher.BeginInvoke(method, dispatcherPriority, args);
            // From another thread, Invoke blocks until the delegate has run at the given priority.
            // On the dispatcher's own thread the delegate runs immediately through DynamicInvoke,
            // which wraps any exception it throws in TargetInvocationException.
            if (!dispatcher.CheckAccess())
                return dispatcher.Invoke(method, dispatcherPriority, args);
            else
                return method.DynamicInvoke(args);
        }
    }
}
