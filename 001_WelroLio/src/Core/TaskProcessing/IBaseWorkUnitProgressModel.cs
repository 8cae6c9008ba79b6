namespace WelroLio.Core.TaskProcessing
{
    /// <summary>
    /// This is an interface for a class that models and implements the progress of a repetitive task.
    /// The idea is to process a small part of the task in the application idle dispatcher periodically and it therefore does
    /// not block the UI thread and it provides responsiveness to the application, which is desirable for long operations.
    /// This is intended for tasks that run on the UI thread because it uses the application dispatcher.
    /// </summary>
    public interface IBaseWorkUnitProgressModel
    {
        /// <summary>
        /// Gets the zero-based index of the current work unit.
        /// </summary>
        int CurrentWorkUnitIndex { get; }

        /// <summary>
        /// Gets the total number of work units available to be processed.
        /// </summary>
        int TotalWorkUnits { get; }
    }
}
