/*
 * Declares overloads that run a delegate through a WPF Dispatcher. The typed forms take an Action
 * or Func with up to two arguments. The untyped Delegate forms take params arguments, return
 * object, and can take a DispatcherPriority, a useBeginInvoke flag or both.
 */
using System;
using System.Windows.Threading;

namespace WelroLio.Core.UI
{
    public interface IDispatcherWrapper
    {
        void SafeDispatch(Action method);
        void SafeDispatch(Dispatcher dispatcher, Action method);
        void SafeDispatch<T>(Action<T> method, T arg);
        void SafeDispatch<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2);

        TResult SafeDispatch<TResult>(Func<TResult> method);
        TResult SafeDispatch<T, TResult>(Func<T, TResult> method, T arg);
        TResult SafeDispatch<T1, T2, TResult>(Func<T1, T2, TResult> method, T1 arg1, T2 arg2);

        object SafeDispatch(Delegate method, params object[] args);
        object SafeDispatch(Delegate method, Boolean useBeginInvoke, params object[] args);
        object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, params object[] args);
        /// <summary>
        /// This overload carries both the priority and the useBeginInvoke flag, which the two
        /// overloads above take one at a time.
        /// </summary>
        object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, Boolean useBeginInvoke, params object[] args);
    }
}
