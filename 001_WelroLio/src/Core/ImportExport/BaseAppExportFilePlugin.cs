/*
 * Works out where an application export plugin writes palette files, and runs the export. It reads
 * a per-user export-paths config, which is copied from a resource embedded in the plugin assembly
 * when missing. It expands the {pf} and {lang} wildcards in that config, keeps only folders that
 * exist, and adds dynamic and custom paths. The export then queues backup or delete,
 * directory-creation and write operations on a BatchFileOperationQueue. The queue runs at once, or
 * is handed to a workflow to run later. Availability, supported color spaces and the path search
 * all read the same lazily loaded ExportPathsConfig.
 */
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.Utility;
using WelroLio.Properties;
using WelroLio.UI.ImportExport;
using WelroLio.UI.Models;
using WelroLio.UI.Views;

namespace WelroLio.Core.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Provides methods for an application Export plugin that operates on files.
    /// </summary>
    public abstract class BaseAppExportFilePlugin : BaseAppExportPlugin, IAppExportFilePlugin
    {
        /// <summary>
        /// Filled with UniqueFileId, so an id of "X" gives "ExportPaths_X.config" under the user's
        /// ExportConfig folder.
        /// </summary>
        private const string ExportPathsConfigFilenameFormat = "ExportPaths_{0}.config";
        /// <summary>
        /// Filled with the plugin assembly's simple name and UniqueFileId to address the embedded
        /// default config that seeds a missing user config.
        /// </summary>
        private const string DefaultExportPathsConfigResourcePathFormat = @"{0}.Resources.DefaultExportPaths_{1}.config";
        private const string ExportConfigSubDir = "ExportConfig";

        /// <summary>
        /// Recognized only as a prefix of a configured folder path, where it stands for both the
        /// 64-bit and x86 Program Files folders.
        /// </summary>
        public const string ProgramFilesWildcard = "{pf}";
        /// <summary>
        /// Replaced only inside paths that began with {pf}; other configured paths keep it
        /// literally.
        /// </summary>
        public const string LanguageWildcard = "{lang}";

        private readonly IResourceWriter _resourceWriter;
        private readonly IAppExportPluginPathConfigSerializer _pathConfigSerializer;

        protected readonly IBatchFileImporterExporter _batchFileImporterExporter;
        protected readonly IAppFileUtility _appFileUtility;
        protected readonly ICultureUtility _cultureUtility;
        protected readonly IActivityItemActionGenerator _activityItemActionGenerator;

        private readonly ICustomAppPathProvider _customAppPathProvider;

        protected readonly string _programFilesPath;
        protected readonly string _programFiles86Path;

        /// <summary>
        /// Backing field for ExportPathsConfig; null until the config is first read.
        /// </summary>
        private AppExportPluginPathConfig _exportPathsConfig;

        protected abstract Assembly GetPluginAssembly();

        protected BaseAppExportFilePlugin(IDelegateHelper delegateHelper, ILogger logger, IAppLevelModel appLevelModel,
            IFilePathChecker filePathChecker, IFileUtility fileUtility, IResourceWriter resourceWriter,
            IAppExportPluginPathConfigSerializer pathConfigSerializer, IBatchFileImporterExporter batchFileImporterExporter,
            IAppFileUtility appFileUtility, IExportBackupFileLogic backupFileLogic, IInjectionContainer injectionContainer)
            : base(delegateHelper, logger, appLevelModel, filePathChecker, fileUtility, backupFileLogic, injectionContainer)
        {
            _resourceWriter = resourceWriter;
            _pathConfigSerializer = pathConfigSerializer;
            _batchFileImporterExporter = batchFileImporterExporter;
            _appFileUtility = appFileUtility;
            // These collaborators come from the injection container instead of constructor
            // parameters, so the container must be able to resolve them when the plugin is built.
            _activityItemActionGenerator = _injectionContainer.GetInstance<IActivityItemActionGenerator>();
            _customAppPathProvider = _injectionContainer.GetInstance<ICustomAppPathProvider>();

            IRegistryUtility registryUtility = _injectionContainer.GetInstance<IRegistryUtility>();
            // Both Program Files paths are read once, here, and reused for every later wildcard
            // expansion.
            _programFilesPath = registryUtility.ProgramFilesFilePath;
            _programFiles86Path = registryUtility.ProgramFilesX86FilePath;

            // Backups of existing files are on by default; subclasses can clear this to have
            // existing files deleted instead.
            ShouldBackUpPreviousFiles = true;
            _cultureUtility = _injectionContainer.GetInstance<ICultureUtility>();
        }

        #region IAppExportPlugin Members

        public override bool IsHiddenWhenUnavailable
        {
            get { return false; }
        }

        /// <summary>
        /// Each read reloads the config from disk and searches the file system again, so this is
        /// not a cheap cached flag.
        /// </summary>
        public override bool IsAvailable
        {
            get { return DetermineIsPluginAvailable(); }
        }

        private bool DetermineIsPluginAvailable()
        {
            // Loading the config first is required because DoAnyExportPathsExist reads
            // ExportPathsConfig through FindExportPaths.
            SetExportPathsConfig(false);

            return DoAnyExportPathsExist();
        }

        /// <summary>
        /// The isRetry flag limits recovery to one attempt. The first unusable read deletes the
        /// file, and the recursive call gets the path again, which rewrites the embedded default
        /// before reading it.
        /// </summary>
        protected virtual void SetExportPathsConfig(bool isRetry)
        {
            string exportPathsConfigFullPath = GetExportPathsConfigFullPath();
            ExportPathsConfig = _pathConfigSerializer.ReadConfiguration(exportPathsConfigFullPath);

            // If resulting FileExtensionPathSets is null, then likely the config file was corrupt/invalid.  
            // Delete it and try again.  
            //
            if ((ExportPathsConfig.FileExtensionPathSets == null) && !isRetry)
            {
                _fileUtility.DeleteFile(exportPathsConfigFullPath, false);
                SetExportPathsConfig(true);
            }
        }

        private string GetExportPathsConfigFullPath()
        {
            // The user file always lives under the user AppData root, so each user keeps an
            // editable copy separate from the defaults shipped in the assembly.
            string pluginFileName = string.Format(ExportPathsConfigFilenameFormat, UniqueFileId);
            string parentPath = _fileUtility.CombinePath(
                _appFileUtility.GetSpecialAppFolder(SpecialAppFolder.AppDataRootUser), ExportConfigSubDir);
            string exportPathsConfigFullPath = _fileUtility.CombinePath(parentPath, pluginFileName, false);

            // Only a missing file triggers the copy, so edits to an existing user config are never
            // overwritten here.
            if (!_fileUtility.FileExists(exportPathsConfigFullPath))
            {
                Assembly pluginAssembly = GetPluginAssembly();
                string pluginResourcePath = string.Format(DefaultExportPathsConfigResourcePathFormat,
                                                          pluginAssembly.GetName().Name, UniqueFileId);
                _resourceWriter.WriteEmbeddedResourceToDisk(pluginResourcePath, exportPathsConfigFullPath,
                                                            pluginAssembly);
            }

            return exportPathsConfigFullPath;
        }

        protected AppExportPluginPathConfig ExportPathsConfig
        {
            get
            {
                // The first read loads the config through DetermineIsPluginAvailable. It is
                // assigned before the nested path search reads this property again, so that nested
                // read returns the field and does not recurse.
                if (_exportPathsConfig == null)
                {
                    DetermineIsPluginAvailable();
                }
                return _exportPathsConfig;
            }
            set { _exportPathsConfig = value; }
        }

        #endregion

        /// <summary>
        /// Determines if this plugin "is available", meaning if any of the export paths from its
        ///  export paths config (ExportPaths_*.config in the user's ExportConfig folder) currently exist on disk.
        ///  If that config file does not exist yet, the default one embedded in the plugin assembly is written out first.
        /// </summary>
        private bool DoAnyExportPathsExist()
        {
            List<string> appNames;
            List<string> paths;

            // Passing findFirstPathOnly as true stops at the first existing folder, because a
            // single hit is enough to prove availability.
            FindExportPaths(null, null, out appNames, out paths, null, true);

            return paths.Count > 0;
        }

        private IEnumerable<string> GetWildcardProcessedPaths(string folderPath)
        {
            string processedPath;

            // Paths without the {pf} prefix are resolved to a full path on the application's drive
            // and skip {lang} replacement.
            if (!folderPath.StartsWith(ProgramFilesWildcard))
            {
                processedPath = _fileUtility.GetFullPathOnSameDriveAsApp(folderPath);
                return new[] { processedPath };
            }

            // For "{pf}\Vendor\App", the remainder "\Vendor\App" is combined with each Program
            // Files root.
            string remainingFolder = folderPath.Substring(ProgramFilesWildcard.Length);
            string pfFolder = _fileUtility.CombinePath(_programFilesPath, remainingFolder, false);

            // When both roots are the same path, only one candidate is returned, so the same
            // folder is not checked or listed twice.
            if (_programFilesPath == _programFiles86Path)
            {
                return ProcessLocaleWildcard(new[] { pfFolder });
            }

            string pf86Folder = _fileUtility.CombinePath(_programFiles86Path, remainingFolder, false);

            return ProcessLocaleWildcard(new[] { pfFolder, pf86Folder });
        }

        private string[] ProcessLocaleWildcard(string[] folders)
        {
            // Only the first abbreviation is used, with hyphens turned into underscores: "en-US"
            // would give "en_US". With no abbreviations, the {lang} tokens are left in place.
            IList<string> cultureAbbreviations = _cultureUtility.GetCultureAbbreviations(_cultureUtility.CurrentThreadCulture);

            if (cultureAbbreviations.Count == 0)
            {
                return folders;
            }

            string cultureId = cultureAbbreviations[0].Replace('-', '_');

            for (int count = 0; count < folders.Count(); count++)
            {
                // The array is changed in place and then returned.
                folders[count] = folders[count].Replace(LanguageWildcard, cultureId);
            }

            return folders;
        }

        #region IAppExportFilePlugin Members

        public override IList<ColorSpaces> SupportedColorSpaces
        {
            get
            {
                // The config's default file extension decides the color spaces, whatever extension
                // a particular export later chooses.
                return _batchFileImporterExporter.GetSupportedColorSpaces(ExportPathsConfig.DefaultFileExtension);
            }
        }

        public override bool IsTintExportSupported
        {
            get { return false; }
        }

        public override ColorSpaces DefaultColorSpace
        {
            get
            {
                // A color space set on the base class takes priority. After that Lab is preferred
                // over sRgb, and the last fallback takes the first supported entry, so that list
                // must not be empty when this fallback is reached.
                if (base.DefaultColorSpace != ColorSpaces.NotSet)
                    return base.DefaultColorSpace;

                var colorSpaces = SupportedColorSpaces;
                if (colorSpaces.Contains(ColorSpaces.Lab))
                    return ColorSpaces.Lab;

                if (colorSpaces.Contains(ColorSpaces.sRgb))
                    return ColorSpaces.sRgb;
                
                return SupportedColorSpaces[0];
            }
        }

        public override bool SupportsCustomExportPaths
        {
            get
            {
                return true;
            }
        }

        protected bool ShouldBackUpPreviousFiles { get; set; }

        /// <summary>
        /// Exports the specified palette.
        /// </summary>
        /// <returns>Whether the export succeeded, or null if the user cancelled the export</returns>
        public override bool? ExportPalette(IPalette palette, IPaletteExportSettings exportSettings,
                                            IAppPluginExportActivityItem activityItem,
                                            WorkflowRunState workflowRunState, string defaultFolderPath)
        {
            List<string> appNames;
            List<string> paths;

            // With a non-empty defaultFolderPath this yields one workflow path. Otherwise it
            // yields every configured, dynamic and custom path that exists.
            FindExportPaths(palette, defaultFolderPath, out appNames, out paths, exportSettings, false);

            // Nullable result: true is success, false is failure, and null means the prepare hook
            // declined, which is treated as a user cancel. Each later stage runs only while this
            // is still true.
            bool? success = true;

            if (paths.Count == 0)
            {
                _logger.ErrorFormat(
                    "Although plugin {0} was enabled, no valid export paths were found during the actual export",
                    DisplayName);
                success = false;
            }

            var batchQueue = new BatchFileOperationQueue();

            if (success == true)
            {
                // An empty defaultFolderPath means the export goes to application folders, not a
                // workflow folder. Only then can files be backed up or the prepare hook run.
                bool isUsingConfiguredPaths = string.IsNullOrEmpty(defaultFolderPath);

                if (isUsingConfiguredPaths && ShouldBackUpPreviousFiles)
                {
                    BackUpPreviousFiles(paths, batchQueue);
                }
                else
                {
                    // Workflow exports, and plugins that turn backups off, get delete operations
                    // queued for existing target files instead.
                    DeletePreviousFiles(paths, batchQueue);
                }

                // Directory creation is queued after the backup or delete operations and before
                // the write operations that ExportPaletteFiles adds.
                CheckParentPathsExist(paths, batchQueue);

                if (isUsingConfiguredPaths && !PrepareForExportPaletteToPaths(palette, paths, batchQueue, activityItem))
                {
                    success = null;
                }
            }

            if (success == true)
            {
                // The settings hook may swap in a different settings object through ref, and every
                // later step uses that object.
                CheckPaletteExportSettings(palette, ref exportSettings);
                CheckRequiredTintDataIsLoaded(palette, exportSettings, activityItem);

                // A failed color-file-data load stops the export with false before any file
                // operation runs.
                success = CheckForRequiredColorFileData(palette, exportSettings, activityItem);

                if (success == true)
                {
                    activityItem.SetMessageToExportingPalette();

                    // Outside a workflow the queue runs inside ExportPaletteFiles. Inside a
                    // workflow it is only filled, and WasProcessed stays false.
                    RunBatchDirective runDirective = GetRunBatchDirective(workflowRunState);

                    LogExportPaletteFilesStarting(palette, paths);

                    success = _batchFileImporterExporter.ExportPaletteFiles(
                        palette, paths, exportSettings, batchQueue, runDirective, FileExportOptionId);

                    LogExportPaletteFilesResult(palette, appNames, success, batchQueue.WasProcessed);

                    // Tints and color file data are unloaded whatever the export result, so memory
                    // loaded for this export is released.
                    UnloadRequiredTintsAndColorFileData(palette, exportSettings);

                    if (success == true)
                    {
                        _activityItemActionGenerator.SetLaunchActionToShowPath(activityItem, paths);
                    }
                }
            }

            // This runs on every path, including early failure or cancel, so the activity item
            // always ends up completed or left waiting.
            UpdateActivityItemStatus(activityItem, workflowRunState, success, batchQueue);

            return success;
        }

        protected static RunBatchDirective GetRunBatchDirective(WorkflowRunState workflowRunState)
        {
            // A null workflow state means a stand-alone export whose queue runs right away. Within
            // a workflow, running is left to the workflow's own batch queue.
            var runDirective = workflowRunState == null ? RunBatchDirective.RunImmediately : RunBatchDirective.DoNotRun;
            return runDirective;
        }

        protected void UpdateActivityItemStatus(IAppPluginExportActivityItem activityItem,
            WorkflowRunState workflowRunState, bool? success, BatchFileOperationQueue batchQueue)
        {
            // A successful but unprocessed queue means a workflow export. Its operations are moved
            // to the workflow queue, and the item waits with an indeterminate progress bar, so
            // workflowRunState must be non-null in that case.
            if (success == true && batchQueue != null && !batchQueue.WasProcessed)
            {
                activityItem.IsProgressIndeterminate = true;
                activityItem.Message = Resources.BaseAppExportFilePlugin_WaitingForWorkflowStatus;

                workflowRunState.BatchQueue.AddOperationsFromQueue(batchQueue);
                workflowRunState.WaitingActivityItems.Add(activityItem);
            }
            else
            {
                activityItem.CompleteBasedOnResult(success);
            }
        }

        protected void CheckRequiredTintDataIsLoaded(IPalette palette, IPaletteExportSettings exportSettings,
                                                     IAppPluginExportActivityItem activityItem)
        {
            // Loading happens only when tints are requested and the palette has not already
            // finished loading solids and tints.
            if (exportSettings.ShouldExportTints && (palette.ColorsLoadedStatus != ColorLoadOperationStatuses.CompletedSolidsAndTints))
            {
                activityItem.Message = string.Format(Resources.BaseAppExportFilePlugin_LoadingColorFileDataMessage, palette);

                _batchFileImporterExporter.LoadColorData(palette, true);
            }
        }

        private bool CheckForRequiredColorFileData(IPalette palette, IPaletteExportSettings exportSettings,
                                                   IAppPluginExportActivityItem activityItem)
        {
            // Returns the load result when data is needed and not yet loaded. Otherwise it returns
            // true, so a palette that is already loaded passes without work.
            if (exportSettings.RequiresLoadedColorFileData && (palette.ColorFileDataLoadStatus != OperationStatuses.Completed))
            {
                activityItem.Message = string.Format(Resources.BaseAppExportFilePlugin_LoadingColorFileDataMessage, palette);

                return _batchFileImporterExporter.LoadColorFileData(palette);
            }

            return true;
        }

        protected static void UnloadRequiredTintsAndColorFileData(IPalette palette, IPaletteExportSettings exportSettings)
        {
            // Tint colors are unloaded whenever tints were exported, even if they were loaded
            // before this export began.
            if (exportSettings.ShouldExportTints)
            {
                palette.UnloadColors(true);
            }

            if (exportSettings.RequiresLoadedColorFileData && palette.HasColorFileData)
            {
                palette.UnloadColorFileData();
            }
        }

        #endregion

        protected string FileExportOptionId { get; set; }

        protected virtual void CheckPaletteExportSettings(IPalette palette, ref IPaletteExportSettings exportSettings)
        {
        }

        public override void FindExportPaths(IPalette palette, string defaultFolderPath, out List<string> appNames,
                                             out List<string> paths, IPaletteExportSettings exportSettings,
                                             bool findFirstPathOnly)
        {
            // Subclasses can pick another extension per palette or setting. The extension of the
            // resulting file name later selects the config path set.
            string fileExtensionToExport = GetFileExtensionToExport(palette, ExportPathsConfig.DefaultFileExtension, exportSettings);
            string exportFileName = GetExportFileName(palette, fileExtensionToExport, exportSettings);
            appNames = new List<string>();
            paths = new List<string>();

            // Check if the default folder was provided by the caller.
            //
            if (!string.IsNullOrEmpty(defaultFolderPath))
            {
                paths.Add(_fileUtility.CombinePath(defaultFolderPath, exportFileName, false));
                appNames.Add("Workflow");
                return;
            }

            FindConfigPathsToExportTo(exportFileName, appNames, paths, findFirstPathOnly);

            // In first-path-only mode each later source is asked only while nothing has been
            // found. In full mode every source adds its paths.
            if (!findFirstPathOnly || paths.Count <= 0)
            {
                FindDynamicPathsToExportTo(exportFileName, appNames, paths);
            }

            if (!findFirstPathOnly || paths.Count <= 0)
            {
                // The custom provider receives only the path list, so paths it adds have no
                // matching app name.
                _customAppPathProvider.GetCustomPaths(this, exportFileName, paths);
            }

            // Only the app names are sorted; paths keep discovery order, so the two lists do not
            // line up index by index.
            appNames.Sort();
        }

        protected virtual string GetFileExtensionToExport(IPalette palette, string defaultFileExtension,
            IPaletteExportSettings exportSettings)
        {
            return defaultFileExtension;
        }

        private void CheckParentPathsExist(IEnumerable<string> paths, IBatchFileOperationQueue batchQueue)
        {
            foreach (string filePath in paths)
            {
                // One create-directories operation is queued per target's parent. It is skipped
                // when the folder exists or an earlier queued operation will create it.
                string parentPath = _fileUtility.GetParentFullPath(filePath);
                _backupFileLogic.AddCreateDirectoriesUnlessExistsOrWillExist(parentPath, batchQueue);
            }
        }

        protected virtual bool PrepareForExportPaletteToPaths(IPalette palette, IList<string> paths,
            IBatchFileOperationQueue batchQueue, IAppPluginExportActivityItem activityItem)
        {
            // Not doing anything by default.
            return true;
        }

        private void LogExportPaletteFilesStarting(IPalette palette, IEnumerable<string> paths)
        {
            if (_logger.IsInfoEnabled)
            {
                _logger.InfoFormat("Exporting palette [{0}] to paths:{1}{2}",
                                   palette, Environment.NewLine, paths.ToIndentedLineSeparatedList());
            }
        }

        private void LogExportPaletteFilesResult(IPalette palette, IEnumerable<string> appNames, bool? exportResult, bool wasBatchProcessed)
        {
            if (_logger.IsInfoEnabled)
            {
                // An unprocessed batch means the files were only queued for a workflow, so the log
                // line reads "Queuing exporting … succeeded" instead of "Exporting … succeeded".
                string actionPrefix = wasBatchProcessed ? "Exporting" : "Queuing exporting";
                string resultMessage;

                if (!exportResult.HasValue)
                {
                    resultMessage = "was cancelled";
                }
                else
                {
                    resultMessage = exportResult == true ? "succeeded" : "failed";
                }

                _logger.InfoFormat("{0} palette [{1}] {2} to applications: {3}",
                                   actionPrefix, palette, resultMessage, appNames.ToCsvList());
            }
        }

        private void FindConfigPathsToExportTo(string exportFileName, ICollection<string> appNames,
                                               ICollection<string> paths, bool findFirstPathOnly)
        {
            if (ExportPathsConfig.FileExtensionPathSets.Length == 0)
            {
                return;
            }

            // The path set is chosen by the export file's extension. If no set has that extension,
            // the set for the config's default extension is used, and the file name keeps its own
            // extension.
            string fileExtension = _fileUtility.GetExtension(exportFileName);

            FileExtensionPathSet matchingPathSet = ExportPathsConfig.FileExtensionPathSets.FirstOrDefault(x => (x.FileExtension == fileExtension));

            if (matchingPathSet == null)
            {
                matchingPathSet = ExportPathsConfig.FileExtensionPathSets.FirstOrDefault(
                    x => (x.FileExtension == ExportPathsConfig.DefaultFileExtension));
            }

            if (matchingPathSet == null)
            {
                _logger.ErrorFormat("Unable to find any path set to use for export file name [{0}] in plug-in {1}", exportFileName, UniqueId);
                return;
            }

            // Path sets and their folders are tried in config order. A folder counts only if its
            // expanded path exists as a directory, and app names and file paths are added without
            // duplicates.
            foreach (AppExportPluginPathSet pathSet in matchingPathSet.PathSetsToCheck)
            {
                foreach (string folderPath in pathSet.PathsToCheck)
                {
                    IEnumerable<string> wildcardProcessedPaths = GetWildcardProcessedPaths(folderPath);

                    foreach (string processedPath in wildcardProcessedPaths)
                    {
                        if (!_fileUtility.DirectoryExists(processedPath))
                        {
                            continue;
                        }

                        string appName = pathSet.AppName;

                        if (!appNames.Contains(appName))
                        {
                            appNames.Add(appName);
                        }

                        string filePath = _fileUtility.CombinePath(processedPath, exportFileName, false);

                        if (!paths.Contains(filePath))
                        {
                            paths.Add(filePath);
                        }

                        // In first-path-only mode the search ends at the first existing folder, so
                        // at most one path is added.
                        if (findFirstPathOnly)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to add paths found at run time, usually through AddAppNameAndPath.
        /// </summary>
        protected virtual void FindDynamicPathsToExportTo(string exportFileName, ICollection<string> appNames, ICollection<string> paths)
        {
            // By default we don't dynamically find any paths.
        }

        /// <summary>
        /// Ignores a path that is already listed, and files every dynamic path under the plugin's
        /// DisplayName.
        /// </summary>
        protected void AddAppNameAndPath(ICollection<string> appNames, ICollection<string> paths, string filePath)
        {
            if (paths.Contains(filePath))
            {
                return;
            }

            string appName = DisplayName;

            if (!appNames.Contains(appName))
            {
                appNames.Add(appName);
            }

            paths.Add(filePath);
        }

        /// <summary>
        /// This member and the two below return null by default; subclasses override them to supply
        /// values.
        /// </summary>
        public virtual string AppExeName
        {
            get { return null; }
        }

        public virtual string[] GetSubDirsToFind(string fileExtension)
        {
            return null;
        }

        public virtual string[] SubDirsToIgnore
        {
            get { return null; }
        }
    }
}
