namespace WelroLio.Core.TaskProcessing
{
    /// <summary>
    /// This is a class that models and implements the progress of a repetitive task.
    /// The idea is to process a small part of the task in the application idle dispatcher periodically and it therefore does
    /// not block the UI thread and it provides responsiveness to the application, which is desirable for long operations.
    /// This is intended for tasks that run on the UI thread because it uses the application dispatcher.
    /// </summary>
    public abstract class BaseWorkUnitProgressModel : BaseWorkProgressModel, IBaseWorkUnitProgressModel
    {
        #region Current Work Unit Index

        /// <summary>
        /// Nothing here keeps the index below TotalWorkUnits or non-negative; subclasses are
        /// responsible for keeping the two consistent. For example, index 4 of 10 means the fifth
        /// unit.
        /// </summary>
        private int _currentWorkUnitIndex;

        /// <summary>
        /// Gets the zero-based index of the current work unit.
        /// </summary>
        public int CurrentWorkUnitIndex
        {
            get
            {
                return _currentWorkUnitIndex;
            }
        }

        protected void SetCurrentWorkUnitIndex(int currentWorkUnitIndex)
        {
            _currentWorkUnitIndex = currentWorkUnitIndex;
        }

        #endregion

        #region Total Work Units

        private int _totalWorkUnits;

        /// <summary>
        /// Gets the total number of work units available to be processed.
        /// </summary>
        public int TotalWorkUnits
        {
            get
            {
                return _totalWorkUnits;
            }
        }

        /// <summary>
        /// A total of zero is not treated specially here, so progress consumers that divide by it
        /// must guard against zero themselves.
        /// </summary>
        protected void SetTotalWorkUnits(int totalWorkUnits)
        {
            _totalWorkUnits = totalWorkUnits;
        }

        #endregion
    }
}
