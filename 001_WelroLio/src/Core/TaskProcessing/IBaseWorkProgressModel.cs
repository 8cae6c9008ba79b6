using System;

namespace WelroLio.Core.TaskProcessing
{
    /// <summary>
    /// This is an interface for a class is an interface for a task that performs a longer operation.
    /// The idea is to process a small part of the task in the application idle dispatcher periodically and it therefore does
    /// not block the UI thread and it provides responsiveness to the application, which is desirable for long operations.
    /// This is intended for tasks that run on the UI thread because it uses the application dispatcher.
    /// </summary>
    public interface IBaseWorkProgressModel
    {
        /// <summary>
        /// Run on the UI thread.
        /// </summary>
        void StartWork();

        /// <summary>
        /// Gets the work message, or description, of the work to be performed.
        /// </summary>
        string WorkMessage { get; }

        /// <summary>
        /// Processes the next unit of work and not blocks the UI thread for longer than some reasonable amount of time.
        /// Run on the UI thread.
        /// </summary>
        /// <returns>True if more work is to be processed, i.e. there is more work available; otherwise, false.</returns>
        bool ProcessNextWorkUnit();

        /// <summary>
        /// Gets a flag indicating if ProcessNextWorkUnit will be called on the UI thread.
        /// </summary>
        bool ProcessWorkOnUIThread();

        /// <summary>
        /// Raised with a readable error text when work fails; the base class raises it
        /// asynchronously through DelegateHelper.BeginInvoke.
        /// </summary>
        event Action<string> WorkErrorMessage;
    }
}
