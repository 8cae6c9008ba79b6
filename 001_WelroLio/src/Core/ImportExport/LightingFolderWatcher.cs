/*
 * Watches the illuminant folder and its subfolders for files with the lighting extension, and
 * forwards each create, change, delete and rename to the lighting file handler. The constructor
 * resolves the folder and creates it. StartWatchingLightingFiles must then be called once to start
 * the watcher and to feed the files already present to the handler as new lightings. Every path
 * passes an exact, case-insensitive extension check before its handler method is dispatched
 * through the delegate helper's BeginInvoke. Disposing detaches the event handlers and disposes
 * the watcher.
 */
namespace WelroLio.Core.ImportExport
{
  using System;
  using System.IO;

  using Config;

  using Utility;
  using WelroLio.Core.Config;

    [InjectedSingleton]
    public class LightingFolderWatcher : DisposableBase, ILightingFolderWatcher
    {
        #region Constants and Fields

        private const string IlluminantFileExtension = ".cxf";

        private readonly IDelegateHelper _delegateHelper;

        private readonly ILogger _logger;

        private readonly ILightingFileHandler _lightingFileHandler;

        private readonly IFileFilterUtility _fileFilterUtility;

        private string _folderPath;

        private FileSystemWatcher _fileSystemWatcher;

        #endregion

        #region Constructors and Destructors

        public LightingFolderWatcher(IAppFileUtility appFileUtility, IDelegateHelper delegateHelper, ILogger logger,
            ILightingFileHandler lightingFileHandler, IFileFilterUtility fileFilterUtility, IBatchFileProcessor batchFileProcessor)
        {
            _delegateHelper = delegateHelper;
            _logger = logger;
            _lightingFileHandler = lightingFileHandler;
            _fileFilterUtility = fileFilterUtility;

            SetFolderPath(appFileUtility, batchFileProcessor);
        }

        #endregion

        #region Private Methods

        private void SetFolderPath(IAppFileUtility appFileUtility, IBatchFileProcessor batchFileProcessor)
        {
            // The directory is created if missing because the FileSystemWatcher constructor
            // rejects a folder that does not exist.
            _folderPath = appFileUtility.GetSpecialAppFolder(SpecialAppFolder.IlluminantFolderWatcher, "AlraLio", true);
            batchFileProcessor.EnsureDirectoryExists(_folderPath);
        }

        #endregion

        #region ILightingFolderWatcher Members

        protected override void OnDispose()
        {
            // Null when StartWatchingLightingFiles was never called; handlers are detached before
            // disposal so the watcher stops calling into this object.
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.Changed -= OnFileSystemWatcherChanged;
                _fileSystemWatcher.Deleted -= OnFileSystemWatcherDeleted;
                _fileSystemWatcher.Created -= OnFileSystemWatcherCreated;
                _fileSystemWatcher.Renamed -= OnFileSystemWatcherRenamed;

                _fileSystemWatcher.Dispose();
            }
        }

        public void StartWatchingLightingFiles()
        {
            _logger.Info("Starting to watch for lighting files on disk");
            var fileWildcard = _fileFilterUtility.GetExtensionWildcard(IlluminantFileExtension);
            // The watcher is enabled before the scan so files created during the scan are not
            // missed. A file seen by both reaches HandleNewLighting twice and is skipped there the
            // second time.
            CreateFileWatcher(fileWildcard);
            ProcessExistingFiles(fileWildcard);
        }

        private void CreateFileWatcher(string fileWildcard)
        {
            // IncludeSubdirectories brings in events from nested folders, matching the
            // AllDirectories scan below.
            _fileSystemWatcher = new FileSystemWatcher(_folderPath) {Filter = fileWildcard, IncludeSubdirectories = true};

            _fileSystemWatcher.Changed += OnFileSystemWatcherChanged;
            _fileSystemWatcher.Deleted += OnFileSystemWatcherDeleted;
            _fileSystemWatcher.Created += OnFileSystemWatcherCreated;
            _fileSystemWatcher.Renamed += OnFileSystemWatcherRenamed;

            _fileSystemWatcher.EnableRaisingEvents = true;
        }

        private void ProcessExistingFiles(string fileWildcard)
        {
            var existingFiles = Directory.GetFiles(_folderPath, fileWildcard, SearchOption.AllDirectories);
            foreach (var filePath in existingFiles)
            {
                ConsumeFile(filePath, _lightingFileHandler.HandleNewLighting);
            }
        }

        private void ConsumeFile(string filePath, Action<string> del)
        {
            // The wildcard is not relied on alone: only paths whose extension equals the lighting
            // extension, ignoring case, are dispatched.
            if (!IsFilePathValidToProcess(filePath))
            {
                return;
            }

            _delegateHelper.BeginInvoke(del, filePath);
        }

        private static bool IsFilePathValidToProcess(string filePath)
        {
            var fileExtension = Path.GetExtension(filePath);
            return (fileExtension != null) && fileExtension.Equals(IlluminantFileExtension, StringComparison.InvariantCultureIgnoreCase);
        }

        private void OnFileSystemWatcherCreated(object sender, FileSystemEventArgs e)
        {
            _logger.Debug("Listener Created File: " + e.FullPath + " " + e.ChangeType);
            ConsumeFile(e.FullPath, _lightingFileHandler.HandleNewLighting);
        }

        private void OnFileSystemWatcherDeleted(object sender, FileSystemEventArgs e)
        {
            _logger.Debug("Listener Deleted File: " + e.FullPath + " " + e.ChangeType);
            ConsumeFile(e.FullPath, _lightingFileHandler.HandleLightingDeleted);
        }

        private void OnFileSystemWatcherChanged(object sender, FileSystemEventArgs e)
        {
            _logger.Debug("Listener Changed File: " + e.FullPath + " " + e.ChangeType);
            ConsumeFile(e.FullPath, _lightingFileHandler.HandleLightingModified);
        }

        private void OnFileSystemWatcherRenamed(object sender, RenamedEventArgs e)
        {
            _logger.Debug("Listener Rename File: " + e.FullPath + " " + e.OldFullPath);
            
            // check to see if our file became valid
            if (IsFilePathValidToProcess(e.FullPath) || IsFilePathValidToProcess(e.OldFullPath))
            {
                // A rename is handled as a delete of the old path plus a create of the new one,
                // each still filtered by extension. Example: a.tmp renamed to a.cxf only registers
                // a.cxf, a.cxf renamed to a.bak only removes a.cxf, and a.cxf renamed to b.cxf
                // does both.
                ConsumeFile(e.OldFullPath, _lightingFileHandler.HandleLightingDeleted);
                ConsumeFile(e.FullPath, _lightingFileHandler.HandleNewLighting);
            }
        }

        #endregion
    }
}
