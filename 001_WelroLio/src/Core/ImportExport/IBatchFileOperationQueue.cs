using System;
using System.Collections.Generic;

namespace WelroLio.Core.ImportExport
{
    public interface IBatchFileOperationQueue
    {
        /// <summary>
        /// Operations run in the order they were queued, so a directory must be queued before files
        /// are moved into it.
        /// </summary>
        IList<BatchFileOperation> BatchFileOperations { get; }
        int BatchFileOperationCount { get; }

        /// <summary>
        /// Add all the operations in the batchQueue onto this one.
        /// Helps us to group up operations so they can be 
        /// </summary>
        /// <param name="batchQueue"></param>
        void AddOperationsFromQueue(IBatchFileOperationQueue batchQueue);

        void AddCreateDirectory(string path);
        void AddCopyFile(string fromPath, string toPath);
        /// <summary>
        /// shouldDeleteIfMoveFails defaults to false, and remote callers rely on that default
        /// behaviour.
        /// </summary>
        void AddMoveFile(string fromPath, string toPath, bool shouldDeleteIfMoveFails = false); // ... Remote Digital Bridge sends MoveFile ops to queue without this delete-if-move-fails option; let's keep that biz logic intact.
        void AddDeleteFile(string path);
        /// <summary>
        /// The custom function returns false to report failure.
        /// </summary>
        void AddCustom(Func<bool> customOperation);

        /// <summary>
        /// Check to see if we've queued a create directory for the path specified
        /// </summary>
        /// <param name="dirPath">The path to check.</param>
        /// <returns></returns>
        bool HasCreateDirectory(string dirPath);

        /// <summary>
        /// Check if we've queued a file to move to the path specified
        /// </summary>
        /// <param name="filePath">The path to check.</param>
        /// <returns></returns>
        bool HasMoveFileQueuedTo(string filePath);

        /// <summary>
        /// Check if we've queued a file to move from the path specified
        /// </summary>
        /// <param name="filePath">The path to check.</param>
        /// <returns></returns>
        bool HasMoveFileQueuedFrom(string filePath);

        /// <summary>
        /// Check if we've queued a file to delete for the path.
        /// </summary>
        /// <param name="filePath">The path to check.</param>
        /// <returns></returns>
        bool HasDeleteFileQueuedFrom(string filePath);

        /// <summary>
        /// WasProcessed stops a queue from running twice.
        /// </summary>
        bool WasProcessed { get; set; }
    }
}
