/*
 * Registers callbacks for newly detected import files and starts processing the import queue.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public interface IImportFileFolderWatcher
    {
        void AddNewImportDetected(Action<string> del);
        void StartProcessingImportQueue();
    }
}
