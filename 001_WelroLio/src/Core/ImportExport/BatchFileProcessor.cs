/*
 * Runs a batch queue's file operations, either through direct file utility calls or through a
 * generated Windows batch file executed out of process. Operations are first checked for paths
 * whose access requires elevation. If none do, the operations run in process in order, and an
 * access-denied error hands the failing operation and everything after it to the out-of-process
 * path. The batch script gives each command its own exit code on failure, and a failed run keeps a
 * copy of the script in the temp folder. It also deletes the sources of moves flagged to delete on
 * failure. UseRunBatchDirective lets callers run a queue now, only when no elevation is needed, or
 * not at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport {
    /// <summary>
    /// This class provides utilities for batching operations.
    /// </summary>
    [InjectedSingleton]
    public class BatchFileProcessor : IBatchFileProcessor {
        private const string LastOutOfProcessBatchFile = "last_failed_cmd.tmp";
        /// <summary>
        /// Appended after every command. "if errorlevel 1" is true for any error level of 1 or
        /// more, and {0} receives a per-operation exit code starting at 2.
        /// </summary>
        private const string ErrorCheckStatement = "if errorlevel 1 exit {0}";
        //underlying processes continue even if this batch file exits, so just jump to the end; these extra statements ensure
        //that the batch file isn't considered successful because an error code was explicitly set to zero
        private const string BatchFileEnd = "goto :end\r\n" +
                                            ":error\r\n" +
                                            "exit 1\r\n" +
                                            ":end";

        private readonly IFileUtility _fileUtility;
        private readonly IUserAccessUtility _userAccessUtility;
        private readonly IProcessUtility _processUtility;
        private readonly ILogger _logger;

        public BatchFileProcessor(IFileUtility fileUtility, IUserAccessUtility userAccessUtility, IProcessUtility processUtility, ILogger logger) {
            _fileUtility = fileUtility;
            _userAccessUtility = userAccessUtility;
            _processUtility = processUtility;
            _logger = logger;
        }

        public bool DoBatchOperations(IBatchFileOperationQueue batchQueue) {
            // A single operation needing elevation sends the whole queue out of process. An empty
            // queue needs none and runs in process with nothing to do.
            if (!DoOperationsRequireElevation(batchQueue.BatchFileOperations)) {
                _logger.Debug("User is not an admin, but all batch calls are considered safe, so will process using built-in calls");
                return ProcessBatchOperationsUsingBuiltInCalls(batchQueue);
            }

            return ProcessBatchOperationsOutOfProcess(batchQueue);
        }

        /// <summary>
        /// When called from the in-process fallback, batchOperations holds only the remaining tail
        /// of the queue; otherwise the whole queue is used.
        /// </summary>
        private bool ProcessBatchOperationsOutOfProcess(IBatchFileOperationQueue batchQueue, IList<BatchFileOperation> batchOperations = null) {
            batchOperations = batchOperations ?? batchQueue.BatchFileOperations;
            var batchFileText = BuildBatchFileText(batchOperations);
            _logger.DebugFormat("Running {0} out of process batch operation(s) for non-admin user", batchOperations.Count);
            var success = ExecCommandOutOfProcess(batchFileText);
            if (success) {
                // WasProcessed is set on the full queue even when only a remainder ran here,
                // because the earlier operations already succeeded in process.
                batchQueue.WasProcessed = true;
                _logger.Debug("Running out of process batch operations finished successfully");
                return true;
            }

            // The script's failure is not traced to a single command, so every flagged move in
            // this list has its source deleted, including moves that may already have run.
            var filesToDelete = batchOperations.Where(batchOperation => batchOperation.OperationType == BatchFileOperationTypes.Move && batchOperation.ShouldDeleteIfMoveFails).ToList();
            if (filesToDelete.Count == 0) {
                _logger.Debug("Out of process execution failed, and no files are flagged to be deleted instead of moved");
                return false;
            }

            _logger.DebugFormat("Out of process execution failed, so {0} file(s) will be deleted instead of moved", filesToDelete.Count);
            filesToDelete.ForEach(x => _fileUtility.DeleteFile(x.SourcePath));

            return false;
        }

        private bool ExecCommandOutOfProcess(string batchFileText) {
            var tempFilePath = WriteCommandToTempBatchFile(batchFileText);
            var success = _processUtility.ExecFileOutOfProcess(tempFilePath);
            if (!success) {
                //save the last failed batch file in temp for app support
                var lastFailedBatchFilePath = _fileUtility.CombinePath(_fileUtility.GetTempFolderPath(), LastOutOfProcessBatchFile);
                // The copy is made before the temp script is deleted below, so the failed script
                // remains in the temp folder under the fixed name.
                _fileUtility.CopyFile(tempFilePath, lastFailedBatchFilePath, true);
                _logger.DebugFormat("Last failed batch file copied to [{0}] for app support", lastFailedBatchFilePath);
            }

            // The temp script is deleted whether the run succeeded or failed.
            _fileUtility.DeleteFile(tempFilePath);
            return success;
        }

        private string WriteCommandToTempBatchFile(string batchFileText) {
            var tempFilePath = _fileUtility.GetTempFilePath(fileExtension: ".bat");
            _fileUtility.WriteStringToFile(batchFileText, tempFilePath);
            return tempFilePath;
        }

        private static string BuildBatchFileText(IEnumerable<BatchFileOperation> batchOperations) {
            StringBuilder scriptText = new StringBuilder();
            // Exit codes start at 2 because 1 is the code used under the :error label. This makes
            // each failing command identifiable: with three operations, exit code 2, 3 or 4 points
            // to the first, second or third command.
            int errorLevel = 2;
            foreach (BatchFileOperation eachOperation in batchOperations) {
                scriptText.AppendLine(BuildCommandLine(eachOperation));
                scriptText.AppendLine(string.Format(ErrorCheckStatement, errorLevel));
                errorLevel++;
            }

            //underlying processes continue even if this batch file exits, so just jump to the end; these extra statements ensure
            //that the batch file isn't considered successful because an error code was explicitly set to zero
            scriptText.Append(BatchFileEnd);
            // For example, a move followed by a delete gives: move "a" "b", if errorlevel 1 exit
            // 2, del /f/q "c", if errorlevel 1 exit 3, followed by the goto/:error/:end tail.
            return scriptText.ToString();
        }

        public bool DoesBatchQueueRequireElevation(IBatchFileOperationQueue batchQueue) {
            // Lets callers check a queue before deciding whether to run it; UseRunBatchDirective
            // relies on this.
            return DoOperationsRequireElevation(batchQueue.BatchFileOperations);
        }

        /// <summary>
        /// Returns true at the first operation needing elevation; an empty sequence returns false.
        /// </summary>
        private bool DoOperationsRequireElevation(IEnumerable<BatchFileOperation> batchOperations) {
            foreach (var eachBatchOperation in batchOperations) {
                var sourceDir = eachBatchOperation.SourcePath;

                switch (eachBatchOperation.OperationType) {
                    case BatchFileOperationTypes.CreateDirectory:
                    case BatchFileOperationTypes.Copy:
                    case BatchFileOperationTypes.Move:
                        // Checks the parent directory of the target. If that parent does not
                        // exist, the operation is passed over without any access check, including
                        // the source read check.
                        var destDir = _fileUtility.GetParentFullPath(eachBatchOperation.TargetPath);
                        if (_fileUtility.DirectoryExists(destDir)) {
                            if (_userAccessUtility.RequiresElevation(destDir, GenericAccessRights.GenericWrite)) {
                                return true;
                            }

                            if (eachBatchOperation.OperationType == BatchFileOperationTypes.Copy || eachBatchOperation.OperationType == BatchFileOperationTypes.Move) {
                                // Despite its name, sourceDir holds the source file path itself,
                                // and that path is checked for read access.
                                if (_userAccessUtility.RequiresElevation(sourceDir, GenericAccessRights.GenericRead)) {
                                    return true;
                                }
                            }
                        }
                        break;
                    case BatchFileOperationTypes.Delete:
                        // Delete needs write access on the file being removed, which is the source
                        // path.
                        if (_userAccessUtility.RequiresElevation(sourceDir, GenericAccessRights.GenericWrite)) {
                            return true;
                        }
                        break;
                    case BatchFileOperationTypes.Custom:
                        // Custom actions run in process and touch no path checked here.
                        break;
                    default:
                        // An unknown operation type lands here and throws.
                        throw new ArgumentOutOfRangeException();
                }
            }

            return false;
        }

        /// <summary>
        /// There is no Custom case, so a Custom operation that reaches an out-of-process run throws
        /// ArgumentOutOfRangeException when the script is built.
        /// </summary>
        private static string BuildCommandLine(BatchFileOperation batchOperation) {
            var sourcePath = EscapeForBatchFile(batchOperation.SourcePath);
            var targetPath = EscapeForBatchFile(batchOperation.TargetPath);

            string commandLine;
            switch (batchOperation.OperationType) {
                case BatchFileOperationTypes.CreateDirectory:
                    // The "if not exist" guard keeps mkdir from failing on an existing directory,
                    // which would set an error level and make the script exit.
                    commandLine = string.Format("if not exist \"{0}\" mkdir \"{0}\"", targetPath);
                    break;
                case BatchFileOperationTypes.Copy:
                    commandLine = string.Format("copy \"{0}\" \"{1}\"", sourcePath, targetPath);
                    break;
                case BatchFileOperationTypes.Move:
                    commandLine = string.Format("move \"{0}\" \"{1}\"", sourcePath, targetPath);
                    break;
                case BatchFileOperationTypes.Delete:
                    // /f deletes read-only files and /q suppresses the confirmation prompt, which
                    // would otherwise wait for input in an unattended script.
                    commandLine = string.Format("del /f/q \"{0}\"", sourcePath);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return commandLine;
        }

        //percent signs would be expanded as variables inside a batch file, even within quotes
        private static string EscapeForBatchFile(string path) {
            // For example, C:\50%\pal.ase becomes C:\50%%\pal.ase. A null stays null, which
            // string.Format then renders as empty text.
            return path == null ? null : path.Replace("%", "%%");
        }

        private bool ProcessBatchOperationsUsingBuiltInCalls(IBatchFileOperationQueue batchQueue) {
            IList<BatchFileOperation> batchOperations = batchQueue.BatchFileOperations;
            _logger.DebugFormat("Running {0} batch operation(s) using built-in calls", batchOperations.Count);
            // Operations run in list order and are not rolled back: if the third fails, the first
            // two stay done.
            for (int index = 0; index < batchOperations.Count; index++) {
                BatchFileOperation batchOperation = batchOperations[index];
                try {
                    switch (batchOperation.OperationType) {
                        case BatchFileOperationTypes.CreateDirectory:
                            _fileUtility.CreateDirectory(batchOperation.TargetPath);
                            break;
                        case BatchFileOperationTypes.Copy:
                            _fileUtility.CopyFile(batchOperation.SourcePath, batchOperation.TargetPath);
                            break;
                        case BatchFileOperationTypes.Move:
                            _fileUtility.MoveFile(batchOperation.SourcePath, batchOperation.TargetPath);
                            break;
                        case BatchFileOperationTypes.Delete:
                            _fileUtility.DeleteFile(batchOperation.SourcePath);
                            break;
                        case BatchFileOperationTypes.Custom:
                            if (!batchOperation.CustomAction.Invoke()) {
                                // A Custom action returning false ends the run with false and
                                // leaves WasProcessed unset.
                                return false; //if the operation fails, stop here
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (UnauthorizedAccessException e) {
                    // The copy starts at index, so the failing operation is retried out of process
                    // together with everything after it.
                    var operationsRemaining = new List<BatchFileOperation>();
                    for (int remainingIndex = index; remainingIndex < batchOperations.Count; remainingIndex++) {
                        operationsRemaining.Add(batchOperations[remainingIndex]);
                    }

                    _logger.InfoFormat("Although user is admin, the following operation failed. Will try again using " +
                                       "out of process execution for the remaining {0} operation(s):{1}\t{2}: \"{3}\"",
                                       operationsRemaining.Count, Environment.NewLine, batchOperation, e.Message);
                    // The out-of-process result becomes this method's result, and its failure
                    // cleanup considers only the remaining operations.
                    return ProcessBatchOperationsOutOfProcess(batchQueue, operationsRemaining);
                }
                catch (Exception e) {
                    _logger.ErrorFormat("Error running batch operation [{0}]:{1}{2}", batchOperation, Environment.NewLine, e);
                    // Any other exception ends the run with false, and later operations are not
                    // attempted.
                    return false; //if the operation fails, stop here
                }
            }

            batchQueue.WasProcessed = true;
            _logger.Debug("Running batch operations finished successfully");
            return true;
        }

        public void EnsureDirectoryExists(string path) {
            if (_fileUtility.DirectoryExists(path)) {
                return;
            }

            var queue = new BatchFileOperationQueue();
            queue.AddCreateDirectory(path);
            // The creation runs at once, using the normal elevation choice; its boolean result is
            // not passed back to the caller.
            DoBatchOperations(queue);
        }

        public bool UseRunBatchDirective(RunBatchDirective runBatchDirective, IBatchFileOperationQueue batchQueue, bool startingResult) {
            bool result = startingResult;
            // Any directive other than DoNotRun starts as run-now, and RunIfNoElevationRequired
            // then narrows that to queues needing no elevation.
            bool shouldRunBatchNow = runBatchDirective != RunBatchDirective.DoNotRun;
            if (runBatchDirective == RunBatchDirective.RunIfNoElevationRequired) {
                shouldRunBatchNow = !DoesBatchQueueRequireElevation(batchQueue);
            }

            if (shouldRunBatchNow) {
                // &= always evaluates DoBatchOperations, so the queue runs even when
                // startingResult is false, and the result stays false. For example, startingResult
                // false plus a successful run gives false.
                result &= DoBatchOperations(batchQueue);
            }

            return result;
        }
    }
}
