using System;
using System.Reflection;
using System.IO;
using log4net;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    /// <summary>
    /// An object to watch the illuminant drop folder for changes
    /// </summary>
    [InjectedSingleton]
    public class IlluminantFolderWatcher : DisposableBase, IIlluminantFolderWatcher, IDisposable
    {
        /// <summary>
        /// Occurs when a new illuminant is detected
        /// </summary>
        public event Action<String> NewIlluminantDetected;
        /// <summary>
        /// Occurs when a delete illuminant is detected
        /// </summary>
        public event Action<String> DeleteIlluminantDetected;
        /// <summary>
        /// Occurs when an illuminant file has been modified
        /// </summary>
        public event Action<String> ModifyIlluminantDetected;
        /// <summary>
        /// Occurs when the title of an illuminant has changed 
        /// as a result of a rename
        /// </summary>
        public event Action<String, String> RenameIlluminantDetected;
       
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        private const String IlluminantFileExtension = ".cxf";

        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly String _folderPath;
        private FileSystemWatcher _fileSystemWatcher;

        /// <summary>
        /// Initializes the state of the Illminant Folder Wacther
        /// </summary>
        /// <param name="fileUtility">The file helper object</param>
        /// <param name="appFileUtility">The file utility object for the application</param>
        /// <param name="dispatcherWrapper">The dispatcher that is used to invoke window messages</param>
        public IlluminantFolderWatcher(IFileUtility fileUtility, IAppFileUtility appFileUtility, IDispatcherWrapper dispatcherWrapper)
        {
            _dispatcherWrapper = dispatcherWrapper;
            // The folder is created up front, because FileSystemWatcher throws if its path does
            // not exist.
            _folderPath = appFileUtility.GetSpecialAppFolder(SpecialAppFolder.IlluminantFolderWatcher);
            fileUtility.EnsureDirectoryExists(_folderPath);
        }

        /// <summary>
        /// Releases any underlying objects that were allocated 
        /// </summary>
        protected override void OnDispose()
        {
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.Changed -= OnFileSystemWatcherChanged;
                _fileSystemWatcher.Deleted -= OnFileSystemWatcherDeleted;
                _fileSystemWatcher.Created -= OnFileSystemWatcherCreated;
                _fileSystemWatcher.Renamed -= OnFileSystemWatcherRenamed;
                _fileSystemWatcher.Dispose();
            }
        }

        /// <summary>
        /// Starts the stages for the folder watcher to process 
        /// illuminant information
        /// </summary>
        public void StartProcessingIlluminantQueue()
        {
            // Watching starts before the existing files are listed, so a file dropped in between
            // is not missed. It may be reported twice.
            InitializeData();
            ConsumeInitialFiles();
        }

        /// <summary>
        /// Initializes the data that is used to specify how files and folders are watched
        /// </summary>
        private void InitializeData()
        {
            _fileSystemWatcher = new FileSystemWatcher(_folderPath)
                                    { Filter = "*" + IlluminantFileExtension }; // "*.cxf"
            _fileSystemWatcher.Changed += OnFileSystemWatcherChanged;
            _fileSystemWatcher.Deleted += OnFileSystemWatcherDeleted;
            _fileSystemWatcher.Created += OnFileSystemWatcherCreated;
            _fileSystemWatcher.Renamed += OnFileSystemWatcherRenamed;
            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Manages the initial set of files 
        /// </summary>
        private void ConsumeInitialFiles()
        {
            String[] fileEntries = Directory.GetFiles(_folderPath);
            foreach (String filePath in fileEntries)
            {
                ConsumeFile(filePath, NewIlluminantDetected);
            }
        }

        /// <summary>
        /// Processes the Full Path defined in the FileSystemEventArgs.  The callback
        /// method of the file system watcher is asynchronous and precautions must be
        /// taken to manage the fileName in the event of a crash
        /// </summary>
        /// <param name="fileName">
        /// The path to the file being manipulated
        /// </param>
        /// <param name="del">
        /// The delegate to execute
        /// </param>
        private void ConsumeFile(String fileName, Action<String> del)
        {
            bool fileConsumed = ConsumeFileInformation(fileName);
            if (!fileConsumed)
            {
                return;
            }

            // Watcher callbacks run on pool threads, so subscribers are invoked through the
            // dispatcher.
            _dispatcherWrapper.SafeDispatch(del, true, fileName);
        }

        /// <summary>
        /// Manages the objects that deal with the params that are
        /// passed into the change event.
        /// </summary>
        /// <param name="fileName">Name of the monitored file</param>
        /// <returns>Returns true if file was consumed, otherwise false</returns>
        private static bool ConsumeFileInformation(String fileName)
        {
            String extension = Path.GetExtension(fileName);
            if (extension == null)
            {
                return false;
            }

            // This is an ordinal, case-sensitive comparison, so "A.CXF" is rejected even though
            // the watcher filter may report it.
            if (extension.CompareTo(IlluminantFileExtension) == 0)
            {
                return true;
            }

            if (IsLogDebugEnabled)
            {
                Log.Debug(("Could not process illuminant file: " + fileName));
            }
            return false;
        }

        /// <summary>
        /// Manages the pass off to the event delegates that are
        /// successfully processed.
        /// </summary>
        /// <param name="sender">The iluminant folder watcher object</param>
        /// <param name="e">The iluminant folder watcher event arguments</param>
        void OnFileSystemWatcherCreated(object sender, FileSystemEventArgs e)
        {
            if (IsLogDebugEnabled)
            {
                Log.Debug(("Listener Created File: " + e.FullPath + ((char)32) + e.ChangeType));
            }
            ConsumeFile(e.FullPath, NewIlluminantDetected);
        }

        /// <summary>
        /// Manages the pass off to the event delegates that are
        /// successfully processed.
        /// </summary>
        /// <param name="sender">Parent object</param>
        /// <param name="e">The file state event args</param>
        void OnFileSystemWatcherDeleted(object sender, FileSystemEventArgs e)
        {
            if (IsLogDebugEnabled)
            {
                Log.Debug(("Listener Deleted File: " + e.FullPath + ((char)32) + e.ChangeType));
            }
            ConsumeFile(e.FullPath, DeleteIlluminantDetected);
        }

        /// <summary>
        /// Manages the pass off to the event delegates that are
        /// successfully processed.
        /// </summary>
        /// <param name="sender">The parenting state object</param>
        /// <param name="e">The file state event arguments</param>
        void OnFileSystemWatcherChanged(object sender, FileSystemEventArgs e)
        {
            if (IsLogDebugEnabled)
            {
                Log.Debug(("Listener Changed File: " + e.FullPath + ((char)32) + e.ChangeType));
            }
            ConsumeFile(e.FullPath, ModifyIlluminantDetected);
        }

        /// <summary>
        /// Manages the pass off to the event delegates that are
        /// successfully processed.  Both a new file and an 
        /// existing illuminants file}s state must be managed.
        /// (1) The name of the original file is found in the 
        /// e.OldFullPath.
        /// (2) New file name is presented as the e.FullPath.
        /// </summary>
        /// <param name="sender">The parenting state of the model object</param>
        /// <param name="e">The rename event arguments</param>
        void OnFileSystemWatcherRenamed(object sender, RenamedEventArgs e)
        {
            if (IsLogDebugEnabled)
            {
                Log.Debug("Listener Rename File: " + e.FullPath + ((char)32) + e.OldFullPath);
            }
            // A rename is reported only when both the old and the new names carry the illuminant
            // extension. Renaming to or from another extension raises no event.
            if (ConsumeFileInformation(e.FullPath) && ConsumeFileInformation(e.OldFullPath))
            {
                _dispatcherWrapper.SafeDispatch(RenameIlluminantDetected, true, e.FullPath, e.OldFullPath);
            }
        }
    }
}
