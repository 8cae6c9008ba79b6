/*
 * Declares the injectable set of SafeDispatch overloads for running Actions, Funcs and raw
 * delegates on a UI dispatcher, optionally queued or at a given priority.
 */
using System;
using System.Windows.Threading;

namespace WelroLio.Core.UI
{
    public interface IDispatcherWrapper
    {
        void SafeDispatch(Action method);

        /// <summary>
        /// Takes the dispatcher explicitly; the other members leave the choice of dispatcher to the
        /// implementation.
        /// </summary>
        void SafeDispatch(Dispatcher dispatcher, Action method);

        void SafeDispatch<T>(Action<T> method, T arg);

        void SafeDispatch<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2);

        TResult SafeDispatch<TResult>(Func<TResult> method);

        TResult SafeDispatch<T, TResult>(Func<T, TResult> method, T arg);

        TResult SafeDispatch<T1, T2, TResult>(Func<T1, T2, TResult> method, T1 arg1, T2 arg2);

        object SafeDispatch(Delegate method, params object[] args);

        object SafeDispatch(Delegate method, bool useBeginInvoke, params object[] args);

        object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, params object[] args);

        object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, bool useBeginInvoke,
                            params object[] args);
    }
}
