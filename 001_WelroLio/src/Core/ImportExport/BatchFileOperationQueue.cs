/*
 * Collects file operations (create directory, copy, move, delete and custom callbacks) in the
 * order they are added, for a batch processor to run later. The adders for path operations skip an
 * operation already present in the list. The query methods let callers ask whether a directory or
 * file will exist once the queue runs. WasProcessed records that a run completed successfully.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport {
    /// <summary>
    /// Provides a queue of batch operations that can be run out of process.
    /// </summary>
    public class BatchFileOperationQueue : IBatchFileOperationQueue {
        private List<BatchFileOperation> _batchFileOperations;

        public IList<BatchFileOperation> BatchFileOperations {
            // The list is created on first access, so a new queue never returns null and reports a
            // count of zero.
            get { return _batchFileOperations ?? (_batchFileOperations = new List<BatchFileOperation>()); }
        }

        public int BatchFileOperationCount {
            get { return BatchFileOperations.Count; }
        }

        #region Adders
        public void AddOperationsFromQueue(IBatchFileOperationQueue batchQueue) {
            // Appends the other queue's operations in their order, without the duplicate check the
            // single adders make.
            BatchFileOperations.AddRange(batchQueue.BatchFileOperations);
        }

        public void AddCreateDirectory(string path) {
            var operation = new BatchFileOperation(BatchFileOperationTypes.CreateDirectory, targetPath: path);
            // The duplicate check uses BatchFileOperation's equality, so two operations count as
            // the same only as far as that equality says they are.
            if (!BatchFileOperations.Contains(operation)) {
                BatchFileOperations.Add(operation);
            }
        }

        public void AddCopyFile(string fromPath, string toPath) {
            var operation = new BatchFileOperation(BatchFileOperationTypes.Copy, sourcePath: fromPath, targetPath: toPath);
            if (!BatchFileOperations.Contains(operation)) {
                BatchFileOperations.Add(operation);
            }
        }

        public void AddMoveFile(string fromPath, string toPath, bool shouldDeleteIfMoveFails = false) {
            var operation = new BatchFileOperation(BatchFileOperationTypes.Move, sourcePath: fromPath, targetPath: toPath, shouldDeleteIfMoveFails: shouldDeleteIfMoveFails);
            if (!BatchFileOperations.Contains(operation)) {
                BatchFileOperations.Add(operation);
            }
        }

        public void AddDeleteFile(string path) {
            var operation = new BatchFileOperation(BatchFileOperationTypes.Delete, sourcePath: path);
            if (!BatchFileOperations.Contains(operation)) {
                BatchFileOperations.Add(operation);
            }
        }

        /// <summary>
        /// Allow for anything else.
        /// </summary>
        /// <param name="customOperation"></param>
        public void AddCustom(Func<bool> customOperation) {
            // Custom operations are appended with no duplicate check.
            BatchFileOperations.Add(new BatchFileOperation(customOperation));
        }
        
        #endregion

        #region Query methods
        public bool HasCreateDirectory(string dirPath) {
            // Paths are compared with string ==, so a match needs exactly the same text. A
            // difference in letter case or a trailing separator counts as a different path.
            int count = BatchFileOperations.Where(eachOperation => eachOperation.OperationType == BatchFileOperationTypes.CreateDirectory && eachOperation.TargetPath == dirPath).Count();
            return count > 0;
        }

        public bool HasMoveFileQueuedTo(string filePath) {
            int count = BatchFileOperations.Where(eachOperation => eachOperation.OperationType == BatchFileOperationTypes.Move && eachOperation.TargetPath == filePath).Count();
            return count > 0;
        }

        public bool HasMoveFileQueuedFrom(string filePath) {
            int count = BatchFileOperations.Where(eachOperation => eachOperation.OperationType == BatchFileOperationTypes.Move && eachOperation.SourcePath == filePath).Count();
            return count > 0;
        }

        public bool HasDeleteFileQueuedFrom(string filePath) {
            int count = BatchFileOperations.Where(eachOperation => eachOperation.OperationType == BatchFileOperationTypes.Delete && eachOperation.SourcePath == filePath).Count();
            return count > 0;
        }
        #endregion

        /// <summary>
        /// The batch processor sets this to true after a run of the queue, or of its out-of-process
        /// remainder, succeeds.
        /// </summary>
        public bool WasProcessed { get; set; }
    }
}
