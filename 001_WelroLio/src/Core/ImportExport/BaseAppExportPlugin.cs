/*
 * Serves as the shared base for plugins that export a palette to an outside application.
 * Subclasses supply identity, availability, supported color spaces and the synchronous
 * ExportPalette. The base runs ExportPalette on a worker thread and reports its result through a
 * done action. It also builds export file names, and queues backup moves or deletes of conflicting
 * files into a batch queue that runs them later. It lazily builds one workflow option model per
 * plugin, and caches its default step options for later reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport.AppExport;
using WelroLio.Core.Utility;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;
using WelroLio.Properties;
using WelroLio.UI.ImportExport;

namespace WelroLio.Core.ImportExport
{
    public abstract class BaseAppExportPlugin : IAppExportPlugin
    {
        /// <summary>
        /// Joins the app-level abbreviation and the file name with an underscore, e.g. "ABC" and
        /// "Reds.ase" give "ABC_Reds.ase".
        /// </summary>
        private const string PrefixedFilenameFormat = "{0}_{1}";

        /// <summary>
        /// Filled with the name of the exported file's parent directory, e.g. "Swatches" gives
        /// "Swatches PCM Backup", which is created beside that directory.
        /// </summary>
        protected const string BackupDirFormat = "{0} PCM Backup";

        protected readonly IDelegateHelper _delegateHelper;

        protected readonly ILogger _logger;

        private readonly IAppLevelModel _appLevelModel;

        protected readonly IFilePathChecker _filePathChecker;

        protected readonly IFileUtility _fileUtility;

        protected readonly IExportBackupFileLogic _backupFileLogic;

        protected readonly IInjectionContainer _injectionContainer;

        private readonly IPaletteListModel _paletteListModel;

        public abstract string UniqueId { get; }

        public abstract string DisplayName { get; }

	    public abstract bool IsHiddenWhenUnavailable { get; }

        public abstract bool IsAvailable { get; }

        public abstract IList<ColorSpaces> SupportedColorSpaces { get; }

        public abstract bool IsTintExportSupported { get; }

        #region IAppExportPlugin Members

        public abstract bool? ExportPalette(IPalette palette, IPaletteExportSettings exportSettings, IAppPluginExportActivityItem activityItem, WorkflowRunState workflowRunState, string defaultFolderPath);

        public abstract bool SupportsCustomExportPaths { get; }

        public abstract void FindExportPaths(IPalette palette, string defaultFolderPath, out List<string> appNames, out List<string> paths, IPaletteExportSettings exportSettings, bool findFirstPathOnly);

        #endregion

        protected BaseAppExportPlugin(IDelegateHelper delegateHelper, ILogger logger, IAppLevelModel appLevelModel, IFilePathChecker filePathChecker, IFileUtility fileUtility, IExportBackupFileLogic backupFileLogic, IInjectionContainer injectionContainer)
        {
            _delegateHelper = delegateHelper;
            _logger = logger;
            _appLevelModel = appLevelModel;
            _filePathChecker = filePathChecker;
            _fileUtility = fileUtility;
            _backupFileLogic = backupFileLogic;
            _injectionContainer = injectionContainer;
            // Resolved once here, so the container must be able to supply it before any plugin is
            // constructed; IsAvailableForPalette depends on it.
            _paletteListModel = _injectionContainer.GetInstance<IPaletteListModel>();
        }

        public virtual string UniqueFileId 
        { 
            get { return UniqueId; }
        }


        public string DetailedDisplayName
        {
            get
            {
                var plugin = this;
                // An unavailable plugin keeps its display name but gets a resource suffix
                // appended.
                var pluginName = plugin.IsAvailable ? plugin.DisplayName : plugin.DisplayName + Resources.BaseAppExportPlugin_NotInstalledSuffix;
                return pluginName;
            }
        }

        public override string ToString()
        {
            var result =  this.DisplayName;
            return result;
        }

        /// <summary>
        /// Rules apply in order: spectral-only plugins are refused for palettes the list model
        /// reports as dependent or derived from one, and for generated bridge palettes; after that
        /// an unavailable plugin is allowed only when asked for a workflow. E.g. a Spectral-only
        /// plugin with a GeneratedBridge palette returns false even when isForWorkflow is true.
        /// </summary>
        public virtual bool IsAvailableForPalette(IPalette palette, bool isForWorkflow)
        {
            // Spectral-only means exactly one supported space and it is Spectral; a plugin
            // supporting Spectral plus another space does not count.
            var isSpectralOnly = this.SupportedColorSpaces.Count == 1 && this.SupportedColorSpaces[0] == ColorSpaces.Spectral;
            if (isSpectralOnly && this._paletteListModel.IsDependentOrDerivedFromDependent(palette))
            {
                return false;
            }
            if (palette.PaletteType == PaletteTypes.GeneratedBridge)
            {
                if (isSpectralOnly)
                {
                    return false;
                }
            }


            if (!IsAvailable)
            {
                return isForWorkflow;
            }

            return true;
        }

        public virtual bool ShouldUsePrefixForExportFileNames
        {
            get { return false; }
        }

        public virtual ColorSpaces DefaultColorSpace
        {
            get
            {
                var supportedColorSpaced = SupportedColorSpaces;
                // A single supported space is the default; zero or several give NotSet.
                if (supportedColorSpaced.Count == 1)
                {
                    return supportedColorSpaced[0];
                }
                else
                {
                    return ColorSpaces.NotSet;
                }
            }
        }

        public virtual Type AppPluginExportCommandItemType
        {
            // Null unless a subclass supplies a command item type.
            get { return null; }
        }

        /// <summary>
        /// Returns at once: BeginInvoke runs ExportPalette on a thread-pool thread, and the state
        /// object carries the same delegate instance so the callback can call EndInvoke on it,
        /// along with the caller's done action.
        /// </summary>
        public virtual void BeginExportPalette(IPalette palette, IPaletteExportSettings exportSettings, IAppPluginExportActivityItem activityItem, WorkflowRunState workflowRunState, string defaultFolderPath, Action<AppExportCompleteEventPayload> doneAction)
        {
            ExportPaletteDelegate exportPaletteDelegate = this.ExportPalette;
            var optionalCallback = new AsyncCallback(this.OnExportPaletteCompleted);
            var appExportAsyncUserObject = new AppExportAsyncUserObject(exportPaletteDelegate, doneAction);
            exportPaletteDelegate.BeginInvoke(palette, exportSettings, activityItem, workflowRunState, defaultFolderPath, optionalCallback, appExportAsyncUserObject);
        }

        /// <summary>
        /// Runs on the worker thread once ExportPalette finishes. A null result from ExportPalette
        /// is passed on unchanged, while an exception becomes false.
        /// </summary>
        private void OnExportPaletteCompleted(IAsyncResult ar)
        {
            AppExportAsyncUserObject userobj = (AppExportAsyncUserObject)ar.AsyncState;
            bool? succeeded;
            try
            {
                // EndInvoke rethrows any exception raised inside ExportPalette; it is logged here
                // and the export is reported to the done action as failed.
                succeeded = userobj.ExportDelegate.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Error ending invocation of delegate:{0}{1}", Environment.NewLine, ex);
                succeeded = false;
            }

            // The done action is handed to the delegate helper rather than called directly; the
            // payload carries the display name and the nullable result.
            _delegateHelper.Invoke(userobj.DoneAction, new AppExportCompleteEventPayload(this.DisplayName, succeeded));
        }

        protected string GetExportFileName(IPalette palette, string fileExtension, IPaletteExportSettings exportSettings)
        {
            // A null palette yields an empty name; a non-null palette needs non-null
            // exportSettings, and bridge exports also need BridgeToItem.
            if (palette == null)
            {
                return string.Empty;
            }
            string paletteFileName;
            if (exportSettings.ColorExportType == ColorExportTypes.Bridge)
            {
                // E.g. palette "Reds", bridge item "Coated", extension ".ase" give "Reds
                // (Coated).ase".
                paletteFileName = string.Format("{0} ({1})", palette.Name, palette.BridgeToItem.Name) + fileExtension;
            }
            else
            {
                paletteFileName = palette.Name + fileExtension;
            }

            // Prefix resulting file name with app level abbreviation if needed.
            if (this.ShouldUsePrefixForExportFileNames)
            {
                paletteFileName = string.Format(PrefixedFilenameFormat, _appLevelModel.AppLevelUrlAbbreviation, paletteFileName);
            }

            // Sanitizing comes after prefixing, so the abbreviation and the extension both pass
            // through both checker calls.
            paletteFileName = _filePathChecker.GetSafeFileName(paletteFileName);
            paletteFileName = _filePathChecker.GetNameWithSubstitutedSpecialChars(paletteFileName);

            return paletteFileName;
        }

        protected void BackUpPreviousFiles(IEnumerable<string> paths, IBatchFileOperationQueue batchQueue)
        {
            foreach (var path in paths)
            {
                BackUpPreviousFile(path, batchQueue);
            }
        }

        protected void BackUpPreviousFile(string path, IBatchFileOperationQueue batchQueue)
        {
            // Existence is judged together with the pending queue, so a file that an earlier
            // queued step will create is also treated as conflicting.
            if (!_backupFileLogic.FileExistsOrWillExist(path, batchQueue))
            {
                return;
            }

            var backupPath = GetFilePathInBackupDir(path, batchQueue);
            _logger.InfoFormat("Moving conflicting export file [{0}] to backup path [{1}]", path, backupPath);

            // Only queues the move; nothing on disk changes until the batch queue runs.
            batchQueue.AddMoveFile(path, backupPath, false);
        }

        protected void DeletePreviousFiles(IEnumerable<string> paths, IBatchFileOperationQueue batchQueue)
        {
            foreach (var path in paths)
            {
                DeletePreviousFile(path, batchQueue);
            }
        }

        protected void DeletePreviousFile(string path, IBatchFileOperationQueue batchQueue)
        {
            // Same existence rule as the backup case; a path that neither exists nor is queued to
            // exist is skipped silently.
            if (!_backupFileLogic.FileExistsOrWillExist(path, batchQueue))
            {
                return;
            }

            _logger.InfoFormat("Will delete conflicting export file [{0}]", path);

            batchQueue.AddDeleteFile(path);
        }

        /// <summary>
        /// E.g. C:\Exports\Swatches\Reds.ase gives directory "Swatches" under C:\Exports and a
        /// backup directory C:\Exports\Swatches PCM Backup. Its creation is queued unless it exists
        /// or is already queued, and the backup logic picks the final file path in it, also with
        /// the queue in view.
        /// </summary>
        private string GetFilePathInBackupDir(string path, IBatchFileOperationQueue batchQueue)
        {
            var dir = _fileUtility.GetParentFullPath(path);
            var dirName = _fileUtility.GetDirOrFileName(dir);
            var dirParentPath = _fileUtility.GetParentFullPath(dir);
            var backupDirName = string.Format(BackupDirFormat, dirName);

            var backupDirPath = _fileUtility.CombinePath(dirParentPath, backupDirName, false);
            _backupFileLogic.AddCreateDirectoriesUnlessExistsOrWillExist(backupDirPath, batchQueue);

            var fileName = _fileUtility.GetDirOrFileName(path);
            var backupPath = _backupFileLogic.GetFilePathInBackupDir(backupDirPath, fileName, batchQueue);

            return backupPath;
        }

        /// <summary>
        /// When a subclass returns false, DefaultWorkflowStepOptions returns null.
        /// </summary>
        public virtual bool SupportsWorkflowStepOptions
        {
            get { return true; }
        }

        protected virtual IAppExportWorkflowOptionModel WorkflowOptionModel
        {
            get
            {
                // The first read builds the model, which stores itself in the field, so later
                // reads reuse that same instance.
                return _paletteWorkflowOptionModel ?? GenerateWorkflowOptionModel();
            }
        }

        private IAppExportWorkflowOptionModel GenerateWorkflowOptionModel()
        {
            // The container builds the model with this plugin as its argument. The Spectral-only
            // test below is the same one IsAvailableForPalette uses, written with LINQ.
            _paletteWorkflowOptionModel = _injectionContainer.GetInstance<IPaletteWorkflowOptionModel, IAppExportPlugin>(this);
            var supportedColorSpaces = this.SupportedColorSpaces;
            if (supportedColorSpaces.Count() == 1 && supportedColorSpaces.First() == ColorSpaces.Spectral)
            {
                _paletteWorkflowOptionModel.RemoveColorSpaceOptions();
            }
            return _paletteWorkflowOptionModel;
        }

        private IPaletteWorkflowOptionModel _paletteWorkflowOptionModel;

        /// <summary>
        /// Cached list of step options. ResetDefaultWorkflowStepOptions clears only this cache, not
        /// the option model behind it.
        /// </summary>
        IList<WorkflowStepOption> _defaultWorkflowStepOptions;

        public IList<WorkflowStepOption> DefaultWorkflowStepOptions
        {
            get
            {
                if (!SupportsWorkflowStepOptions)
                {
                    return null;
                }
                // Fetched from the option model on first read and kept; after a reset the next
                // read fetches again.
                return _defaultWorkflowStepOptions ?? (_defaultWorkflowStepOptions = WorkflowOptionModel.WorkflowStepOptions);
            }
        }

        protected void ResetDefaultWorkflowStepOptions()
        {
            _defaultWorkflowStepOptions = null;
        }

        public bool BeginExportForWorkflowStep(WorkflowStep workflowStep, IPalette palette, WorkflowRunState workflowRunState, Action<AppExportCompleteEventPayload> doneAction)
        {
            // Passes this plugin to the option model, which drives the step and returns its own
            // success flag.
            return WorkflowOptionModel.BeginExportForWorkflowStep(this, workflowStep, palette, workflowRunState, doneAction);
        }

        /// <summary>
        /// Async state for BeginInvoke that pairs the export delegate with the caller's done
        /// action; both are set only in the constructor.
        /// </summary>
        private class AppExportAsyncUserObject
        {
            public AppExportAsyncUserObject(ExportPaletteDelegate exportDelegate, Action<AppExportCompleteEventPayload> doneAction)
            {
                ExportDelegate = exportDelegate;
                DoneAction = doneAction;
            }

            public ExportPaletteDelegate ExportDelegate { get; private set; }

            public Action<AppExportCompleteEventPayload> DoneAction { get; private set; }
        }
    }
}
