using System;
using System.Windows.Threading;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// Provides a mechanism for dispatching methods to the UI thread.
    /// </summary>
    /// <remarks>
    /// <para>This is intended to be used when you need to change UI elements in
    /// response to an event or notification that occurs on a non-UI
    /// thread.</para>
    /// <para>This interface wraps access to the Dispatcher. Instead of directly
    /// using the <see cref="Dispatcher"/> or <see cref="DispatcherObject"/>, use this interface. 
    /// The interface can then be mocked and unit tested. The mocked version can simply call the method
    /// without needing the dispatcher.</para>
    /// <para>
    /// Optionally, users of this interface can also specify a target Dispatcher to dispatch to
    /// (vs. just dispatching to the main Application Dispatcher).</para>
    /// </remarks>
    public interface IDispatcherWrapper
    {
        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// </summary>
        /// <param name="method">The method to dispatch.</param>
        /// <exception cref="ArgumentException">method is null.</exception>
        void SafeDispatch(Action method);

        /// <summary>
        /// Safely dispatches the specified method to the specified dispatcher
        /// (vs. the main application dispatcher).
        /// </summary>
        /// <param name="dispatcher">The dispatcher to dispatch on. Supplying null
        /// is equivalent to using the method overload with no Dispatcher param.</param>
        /// <param name="method">The method to dispatch.</param>
        /// <exception cref="ArgumentException">method is null.</exception>
        void SafeDispatch(Dispatcher dispatcher, Action method);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// A single argument is passed to the method delegate.
        /// </summary>
        /// <typeparam name="T">Type of the single argument passed to the method.</typeparam>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="arg">The argument to pass to the method delegate.</param>
        /// <exception cref="ArgumentException">method is null.</exception>
        void SafeDispatch<T>(Action<T> method, T arg);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// Two arguments are passed to the method delegate.
        /// </summary>
        /// <typeparam name="T1">Type of the first argument passed to the method.</typeparam>
        /// <typeparam name="T2">Type of the second argument passed to the method.</typeparam>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="arg1">The first argument to pass to the method delegate.</param>
        /// <param name="arg2">The second argument to pass to the method delegate.</param>
        /// <exception cref="ArgumentException">method is null.</exception>
        void SafeDispatch<T1, T2>(Action<T1, T2> method, T1 arg1, T2 arg2);

        /// <summary>
        /// Safely dispatches the specified method to a new thread
        /// (if already on the main application dispatcher) or execute
        /// immediately if already on a non-main-app thread.
        /// No arguments are passed to the method delegate.
        /// </summary>
        /// <param name="method">The method to dispatch.</param>
        /// <exception cref="ArgumentException">method is null.</exception>
        void SafeDispatchAtRuntime(Action method);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// The result of the dispatched method is returned.
        /// No arguments are passed to the method delegate.
        /// </summary>
        /// <typeparam name="TResult">Type of result that the method returns.</typeparam>
        /// <param name="method">The method to dispatch.</param>
        /// <returns>The result of the dispatched method.</returns>
        /// <exception cref="ArgumentException">method is null.</exception>
        TResult SafeDispatch<TResult>(Func<TResult> method);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// The result of the dispatched method is returned.
        /// A single argument is passed to the method delegate.
        /// </summary>
        /// <typeparam name="TResult">Type of result that the method returns.</typeparam>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="arg">The argument to pass to the method delegate.</param>
        /// <returns>The result of the dispatched method.</returns>
        /// <exception cref="ArgumentException">method is null.</exception>
        TResult SafeDispatch<T, TResult>(Func<T, TResult> method, T arg);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// The result of the dispatched method is returned.
        /// Two arguments are passed to the method delegate.
        /// </summary>
        /// <typeparam name="T1">Type of the first argument passed to the method.</typeparam>
        /// <typeparam name="T2">Type of the second argument passed to the method.</typeparam>
        /// <typeparam name="TResult">Type of result that the method returns.</typeparam>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="arg1">The first argument to pass to the method delegate.</param>
        /// <param name="arg2">The second argument to pass to the method delegate.</param>
        /// <returns>The result of the dispatched method.</returns>
        /// <exception cref="ArgumentException">method is null.</exception>
        TResult SafeDispatch<T1, T2, TResult>(Func<T1, T2, TResult> method, T1 arg1, T2 arg2);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// </summary>
        /// <remarks>This method uses a synchronous Invoke() call to execute the
        /// method at the specified priority. The method is normally dispatched
        /// at Normal priority.</remarks>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method. Can be null. </param>
        /// <exception cref="ArgumentException">method is null.</exception>
        object SafeDispatch(Delegate method, params object[] args);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// </summary>
        /// <remarks>This method uses a synchronous Invoke() call to execute the
        /// method at the specified priority. The method is normally dispatched
        /// at Normal priority.</remarks>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="useBeginInvoke">If true, asynchronously dispatches the method 
        /// using BeginInvoke. If false, uses a synchronously Invoke call.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method. Can be null. </param>
        /// <exception cref="ArgumentException">method is null.</exception>
        object SafeDispatch(Delegate method, bool useBeginInvoke, params object[] args);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// </summary>
        /// <remarks>This method is always interpreted as 
        /// <paramref name="dispatcherPriority"/> property to specify the Priority at which to invoke the method. The method is normally dispatched
        /// at Normal priority.</remarks>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method. Can be null. </param>
        /// <exception cref="ArgumentException">method is null.</exception>
        object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, params object[] args);

        /// <summary>
        /// Safely dispatches the specified method to the main application dispatcher.
        /// </summary>
        /// <param name="method">The method to dispatch.</param>
        /// <param name="useBeginInvoke">If true, asynchronously dispatches the method 
        /// using BeginInvoke. If false, uses a synchronously Invoke call.</param>
        /// <param name="args">An array of objects to pass as arguments to the given method. Can be null. </param>
        object SafeDispatch(Delegate method, DispatcherPriority dispatcherPriority, bool useBeginInvoke, params object[] args);

        /// <summary>
        /// If not already on the main thread, this method will 
        /// dispatch a method to be run immediately on the main thread.
        /// </summary>
        void BeginRunOnMainThread(Action method);

        /// <summary>
        /// If on the main thread, this method will 
        /// dispatch a asychronously to a new thread anything except
        /// the main thread.
        /// </summary>
        void BeginRunOnNonMainThread(Action method);
    }
}
