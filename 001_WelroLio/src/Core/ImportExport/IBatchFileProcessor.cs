namespace WelroLio.Core.ImportExport
{
    public interface IBatchFileProcessor
    {
        /// <summary>
        /// Elevation is needed when any queued path cannot be written without admin rights.
        /// </summary>
        bool DoesBatchQueueRequireElevation(IBatchFileOperationQueue batchQueue);
        bool DoBatchOperations(IBatchFileOperationQueue batchQueue);

        /// <summary>
        /// Given a path, make sure the the path exists and create it if it doesn't.
        /// </summary>
        /// <param name="path">The path to make sure exists.</param>
        void EnsureDirectoryExists(string path);

        /// <summary>
        /// startingResult is returned unchanged when the directive says not to run the queue.
        /// </summary>
        bool UseRunBatchDirective(RunBatchDirective runBatchDirective, IBatchFileOperationQueue batchQueue, bool startingResult);
    }
}
