/*
 * Uses a drop-box folder as a queue of import requests. AddToImportQueue writes the path to import
 * into a new, randomly named file in that folder. StartProcessingImportQueue first drains files
 * already in the folder and then watches for new ones. Each file is read, deleted, and its text is
 * raised through NewImportDetected via the dispatcher wrapper. Subscribers must register through
 * AddNewImportDetected, because the event is private.
 */
using System;
using System.IO;
using System.Threading;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Utility;
using StructureMap;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class ImportFileFolderWatcher : IImportFileFolderWatcher
    {
        readonly IFileUtility _fileUtility;
        readonly IDispatcherWrapper _dispatcherWrapper;
        readonly string _folderName;

        event Action<string> NewImportDetected;

        [DefaultConstructor]
        public ImportFileFolderWatcher(IAppFileUtility appFileUtility, IFileUtility fileUtility, IDispatcherWrapper dispatcherWrapper)
            : this(appFileUtility.GetSpecialAppFolder(SpecialAppFolder.FolderWatcherDropBox), fileUtility, dispatcherWrapper) {}

        public ImportFileFolderWatcher(string folderName, IFileUtility fileUtility, IDispatcherWrapper dispatcherWrapper)
        {
            _folderName = folderName;
            _fileUtility = fileUtility;
            _dispatcherWrapper = dispatcherWrapper;
        }

        public void AddNewImportDetected(Action<string> del)
        {
            NewImportDetected += del;
        }

        /// <summary>
        /// The queued file holds the path to import as its text, not as its name. The random file
        /// name keeps requests from overwriting one another.
        /// </summary>
        public static void AddToImportQueue(string fileName, string folderName)
        {
            var filePath = Path.Combine(folderName, Path.GetRandomFileName());
            File.WriteAllText(filePath, fileName);
        }

        public void StartProcessingImportQueue()
        {
            // Drains files that were queued before watching starts, so requests made while nothing
            // was listening are still handled.
            ConsumeInitialFiles();
            var fileSystemWatcher = new FileSystemWatcher(_folderName);
            fileSystemWatcher.Created += OnNewFileCreated;
            fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// FileSystemWatcher raises this on its own thread, which is why ConsumeFile hands the
        /// result to the dispatcher wrapper.
        /// </summary>
        void OnNewFileCreated(object sender, FileSystemEventArgs e)
        {
            ConsumeFile(e.FullPath);
        }

        void ConsumeInitialFiles()
        {
            var filePaths = Directory.GetFiles(_folderName);
            foreach (var filePath in filePaths)
                ConsumeFile(filePath);
        }

        void ConsumeFile(string fileName)
        {
            var filePath = ConsumeFileInformation(fileName);
            if (filePath != null)
                _dispatcherWrapper.SafeDispatch(NewImportDetected, true, filePath);
        }

        /// <summary>
        /// Tries up to 5 times, 20 ms apart, to read and then delete the file, and returns its
        /// text, which is the queued path. Any exception, from the read or from the delete, causes
        /// a retry. After 5 failures, or if the file is gone, it returns null and nothing is
        /// dispatched.
        /// </summary>
        string ConsumeFileInformation(string fileName)
        {
            if (_fileUtility.FileExists(fileName))
            {
                for (var i = 0; i < 5; i++)
                {
                    try
                    {
                        // Give OS some time to finish copy
                        var result = File.ReadAllText(fileName);
                        _fileUtility.DeleteFile(fileName);
                        return result;
                    }
                    catch
                    {
                        Thread.Sleep(20);
                    }
                }
            }

            return null;
        }
    }
}
