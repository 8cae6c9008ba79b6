namespace WelroLio.Core.ImportExport.AppExport
{
    using System.Collections.Generic;

    using WelroLio.UI.ImportExport;

    /// <summary>
    /// Encapsulation of the current running state of a workflow.
    /// </summary>
    public class WorkflowRunState
    {
        private IBatchFileOperationQueue _batchQueue;

        /// <summary>
        /// A queue of batch file operations encountered while a workflow is running.
        /// </summary>
        /// <remarks>Lazy Loaded.</remarks>
        public IBatchFileOperationQueue BatchQueue
        {
            get
            {
                // Built on first access, so reading this property is never null but creates the
                // queue.
                return _batchQueue ?? (_batchQueue = new BatchFileOperationQueue());
            }
        }

        /// <summary>
        /// True if the workflow has batches of records to export, otherwise false.
        /// </summary>
        public bool HasBatchFileOperations
        {
            get
            {
                // Reads the field rather than the property so checking does not create the queue.
                return _batchQueue != null && _batchQueue.BatchFileOperationCount > 0;
            }
            
        }


        private IList<IAppPluginExportActivityItem> _waitingActivityItems;
        /// <summary>
        /// A list of activity items that are waiting for data to be added to them
        /// before they are made visible to the user.
        /// </summary>
        /// <remarks>Lazy loaded.</remarks>
        public IList<IAppPluginExportActivityItem> WaitingActivityItems
        {
            // Created on first access like the batch queue.
            get { return _waitingActivityItems ?? (_waitingActivityItems = new List<IAppPluginExportActivityItem>()); }
        }

        /// <summary>
        /// True if the workflow has waiting activity items, otherwise false.
        /// </summary>
        public bool HasWaitingActivityItems
        {
            get
            {
                // Uses the field so an unused run state stays without a list.
                return _waitingActivityItems != null && _waitingActivityItems.Count > 0;
            }           
        }
    }
}
