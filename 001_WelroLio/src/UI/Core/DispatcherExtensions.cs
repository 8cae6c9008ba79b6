/*
 * Runs a delegate on a Dispatcher's thread, either synchronously or queued. Every typed overload
 * funnels into the last SafeDispatch, using Normal priority and the synchronous path unless told
 * otherwise. On the synchronous path the delegate runs inline when the caller already owns the
 * dispatcher, and Invoke marshals it from any other thread. The Func overloads cast the object
 * result back to TResult.
 */
using System;
using System.Windows;
using System.Windows.Threading;
namespace WelroLio.UI.Core {
    public static class DispatcherExtensions {
        /// <summary>
        /// False selects the synchronous path in the core overload.
        /// </summary>
        private const bool DontUseBeginInvoke = false;
        private const DispatcherPriority NormalPriority = DispatcherPriority.Normal;
        public static void SafeDispatch(this Dispatcher dispatcher, Action method) {
            SafeDispatch(dispatcher, method, DontUseBeginInvoke);
        }
        public static void SafeDispatch<T>(this Dispatcher dispatcher, Action<T> method, T arg) {
            SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg);
        }
        public static void SafeDispatch<T1, T2>(this Dispatcher dispatcher, Action<T1, T2> method, T1 arg1, T2 arg2) {
            SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg1, arg2);
        }
        public static TResult SafeDispatch<TResult>(this Dispatcher dispatcher, Func<TResult> method) {
            return (TResult)SafeDispatch(dispatcher, method, DontUseBeginInvoke);
        }
        public static TResult SafeDispatch<T, TResult>(this Dispatcher dispatcher, Func<T, TResult> method, T arg) {
            return (TResult)SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg);
        }
        public static TResult SafeDispatch<T1, T2, TResult>(this Dispatcher dispatcher, Func<T1, T2, TResult> method, T1 arg1, T2 arg2) {
            return (TResult)SafeDispatch(dispatcher, method, DontUseBeginInvoke, arg1, arg2);
        }
        public static object SafeDispatch(this Dispatcher dispatcher, Delegate del, params object[] args) {
            return SafeDispatch(dispatcher, del, NormalPriority, DontUseBeginInvoke, args);
        }
        public static object SafeDispatch(this Dispatcher dispatcher, Delegate del, bool useBeginInvoke, params object[] args) {
            return SafeDispatch(dispatcher, del, NormalPriority, useBeginInvoke, args);
        }
        public static object SafeDispatch(this Dispatcher dispatcher, Delegate del, DispatcherPriority dispatcherPriority, params object[] args) {
            return SafeDispatch(dispatcher, del, dispatcherPriority, DontUseBeginInvoke, args);
        }
        public static object SafeDispatch(this Dispatcher dispatcher, Delegate del, DispatcherPriority dispatcherPriority, bool useBeginInvoke, params object[] args) {
            // A null delegate is a no-op that returns null, so an event field with no subscribers
            // can be passed straight in.
            if (del == null)
            {
                return null;
            }
            if (useBeginInvoke) {
                // A queued call returns the DispatcherOperation, not the delegate's result, even
                // on the owning thread.
                return dispatcher.BeginInvoke(del, dispatcherPriority, args);
            }
            // Invoke blocks the calling thread until the delegate has run on the dispatcher thread
            // and then returns its result.
            if (!dispatcher.CheckAccess()) {
                return dispatcher.Invoke(del, dispatcherPriority, args);
            }
            // On the owning thread the delegate runs immediately via DynamicInvoke, which wraps
            // any exception it throws in TargetInvocationException.
            return del.DynamicInvoke(args);
        }
    }
}
