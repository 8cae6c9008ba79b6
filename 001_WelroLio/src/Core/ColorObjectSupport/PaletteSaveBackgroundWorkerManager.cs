/*
 * Listens for save, save-new, save-bridge, delete and move-file events and turns each into a
 * background worker task for a palette. It sets the base class's MaxConcurrentWorkers to 5. Every
 * task that actually starts is paired with a quit suspension on the app quit tracker, and the
 * completion handler resumes quit using the worker's label. Delete requests that arrive while a
 * task for the palette is still running are deferred: the palette is parked in a list, and its
 * file is deleted when that worker completes. Starting tasks, completing them and managing the
 * deferred list all happen under the base class's _lockObject.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Bridging;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class PaletteSaveBackgroundWorkerManager : PaletteTaskManagerBase<IPaletteSaveBackgroundWorker>, IPaletteSaveBackgroundWorkerManager
    {
        private const string ActiveSaveDebugSource = "saving palette";
        private const string DelayedSaveDebugSource = "waiting to save palette";
        private const string MoveFileDebugSource = "moving palette file";

        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IAppQuitRequestTracker _appQuitRequestTracker;
        private readonly IPaletteListModel _paletteListModel;
        private readonly IBridgePaletteGenerator _bridgePaletteGenerator;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IFileUtility _fileUtility;
        private readonly ILogger _logger;
        private readonly IPaletteSaveCompletedWatcher _paletteSaveCompletedWatcher;

        /// <summary>
        /// Palettes whose file deletion waits for a running task. The list is created on first use
        /// through PalettesToDeleteAfterSave.
        /// </summary>
        private List<IPalette> _palettesToDeleteAfterSave;

        public PaletteSaveBackgroundWorkerManager(IInjectionContainer injectionContainer, IEventAggregatorWrapper eventAggregator,
            IAppQuitRequestTracker appQuitRequestTracker, IPaletteListModel paletteListModel, IBridgePaletteGenerator bridgePaletteGenerator, 
            IDelegateHelper delegateHelper, IFileUtility fileUtility, ILogger logger, IPaletteSaveCompletedWatcher paletteSaveCompletedWatcher)
            : base(injectionContainer)
        {
            _eventAggregator = eventAggregator;
            _appQuitRequestTracker = appQuitRequestTracker;
            _paletteListModel = paletteListModel;
            _bridgePaletteGenerator = bridgePaletteGenerator;
            _delegateHelper = delegateHelper;
            _fileUtility = fileUtility;
            _logger = logger;
            _paletteSaveCompletedWatcher = paletteSaveCompletedWatcher;
            
            MaxConcurrentWorkers = 5;
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<PaletteSaveRequestedEventPayload>(OnPaletteSaveRequested);
            _eventAggregator.Subscribe<PaletteSaveNewRequestedInContextEventPayload>(OnPaletteSaveNewRequestedInContext);
            _eventAggregator.Subscribe<PaletteSaveBridgeRequestedInContextEventPayload>(OnPaletteSaveBridgeRequestedInContext);
            _eventAggregator.Subscribe<PaletteDeleteRequestedEventPayload>(OnPaletteDeleteRequested);
            _eventAggregator.Subscribe<PaletteMoveFileRequestedEventPayload>(OnPaletteMoveFileRequested);
        }

        private void OnPaletteSaveRequested(PaletteSaveRequestedEventPayload e)
        {
            var palette = e.Palette;
            SavePalette(palette);
        }

        private void SavePalette(IPalette palette, Action<IPaletteSaveBackgroundWorker> configureAction = null)
        {
            // The default configuration makes the palette its own event source, uses the
            // active-save label and does not move the file.
            configureAction = configureAction ?? (worker => worker.Configure(palette, ActiveSaveDebugSource, false));
            bool taskAdded;
            lock (_lockObject)
            {
                // A false result is logged as the palette already being queued, and no suspension
                // is added. This keeps suspensions matched to tasks that will complete.
                taskAdded = StartTaskFor(palette, configureAction);
                if (!taskAdded)
                {
                    _logger.DebugFormat("Palette {0} is already queued for a save operation", palette);
                    return;
                }
                _logger.DebugFormat("Quitting suspended while palette {0} is being saved", palette);
                // Suspending inside the same lock that OnWorkUnitCompleted takes means the
                // matching resume cannot run before this suspension is recorded.
                _appQuitRequestTracker.SuspendQuit(DelayedSaveDebugSource);
            }
        }

        private void OnPaletteSaveNewRequestedInContext(PaletteSaveNewRequestedInContextEventPayload e)
        {
            SaveNewPaletteInContext(e.Palette, e.ModelContext, e.ShouldSelectResultingPalette);
        }

        private void SaveNewPaletteInContext(IPalette palette, IModelContext modelContext, bool shouldSelectResultingPalette, Action<IPaletteSaveBackgroundWorker> configureAction = null)
        {
            // The palette joins the list model before its save is queued. The completion watcher
            // is told to store the last path only when selection is requested and the palette is
            // not already selected.
            _paletteListModel.AddPalette(palette);
            if (shouldSelectResultingPalette && modelContext.SelectedPalette != palette)
            {
                modelContext.PaletteSelectionModel.SelectedPalette = palette;
                _paletteSaveCompletedWatcher.StoreLastPathWhenSaveIsCompleted(modelContext, palette);
            }
            // Publishes false for a generated bridge palette, which clears the bridge-saving
            // status set in OnPaletteSaveBridgeRequestedInContext, before the save itself is
            // queued.
            if (palette.PaletteType == PaletteTypes.GeneratedBridge)
                PublishSaveBridgeStatus(palette, false);
            SavePalette(palette, configureAction);
        }

        private void OnPaletteSaveBridgeRequestedInContext(PaletteSaveBridgeRequestedInContextEventPayload e)
        {
            // BeginInvoke lets the handler return before the bridge palette is generated. The
            // worker reports save status against the reference palette and gets a null label, so
            // completion resumes quit under the active-save label.
            _delegateHelper.BeginInvoke(() =>
            {
                var referencePalette = e.Palette;
                PublishSaveBridgeStatus(e.Palette, true);
                var bridgePalette = _bridgePaletteGenerator.CreateBridgePalette(referencePalette);
                SaveNewPaletteInContext(bridgePalette, e.ModelContext, e.ShouldSelectResultingPalette, 
                    worker => worker.Configure(referencePalette, null, false));
            });
        }

        private void PublishSaveBridgeStatus(IPalette palette, bool isSaving)
        {
            _eventAggregator.Publish(new PaletteSaveBridgeStatusChangedEventPayload(palette, isSaving));
        }

        private List<IPalette> PalettesToDeleteAfterSave
        {
            get { return _palettesToDeleteAfterSave ?? (_palettesToDeleteAfterSave = new List<IPalette>()); }
        }

        /// <summary>
        /// Under the lock, any delete deferred for this palette is carried out now that its worker
        /// has finished. Quit is then resumed with the worker's label, or with the active-save
        /// label when that label is null.
        /// </summary>
        protected override void OnWorkUnitCompleted(IPaletteSaveBackgroundWorker taskWorker)
        {
            IPalette palette;
            lock (_lockObject)
            {
                palette = taskWorker.Palette;
                if (PalettesToDeleteAfterSave.Contains(palette))
                {
                    PalettesToDeleteAfterSave.Remove(palette);
                    DeletePaletteFile(palette);
                }

                _appQuitRequestTracker.ResumeQuit(taskWorker.AppQuitDebugSource ?? ActiveSaveDebugSource);
            }
        }

        private void OnPaletteDeleteRequested(PaletteDeleteRequestedEventPayload e)
        {
            var palette = e.Palette;
            // Removed from the list model at once, before any file handling.
            _paletteListModel.RemovePalette(palette);
            lock (_lockObject)
            {
                bool shouldResumeQuitViaCancel;
                // If the base class reports that a suspension should be released for the removed
                // workers, quit is resumed under the delayed-save label. With no running task the
                // file is deleted now; otherwise deletion waits for OnWorkUnitCompleted.
                var noRunningTasks = RemoveInactiveTaskWorkers(palette, out shouldResumeQuitViaCancel);
                if (shouldResumeQuitViaCancel)
                    _appQuitRequestTracker.ResumeQuit(DelayedSaveDebugSource);
                if (noRunningTasks)
                    DeletePaletteFile(palette);
                else
                    PalettesToDeleteAfterSave.Add(palette);
            }
        }

        private void DeletePaletteFile(IPalette palette)
        {
            // Deletion failures are logged and not rethrown, so the delete handler and the
            // completion handler continue past a failed delete.
            try
            {
                _logger.InfoFormat("Deleting palette [{0}] from system and from [{1}]", palette, palette.LocalDataFilePath);
                _fileUtility.DeleteFile(palette.LocalDataFilePath);
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("Failed to delete file for palette:{0}{1}", Environment.NewLine, e);
            }
        }

        private void OnPaletteMoveFileRequested(PaletteMoveFileRequestedEventPayload e)
        {
            var palette = e.Palette;
            lock (_lockObject)
            {
                _logger.DebugFormat("Quitting suspended while palette {0} file is being moved", palette);
                // Quit is suspended before starting here, unlike in SavePalette, and resumed
                // immediately when no task starts, keeping the count balanced.
                _appQuitRequestTracker.SuspendQuit(MoveFileDebugSource);
                if (!StartTaskFor(palette, worker => worker.Configure(palette, MoveFileDebugSource, true)))
                    _appQuitRequestTracker.ResumeQuit(MoveFileDebugSource);
            }
        }
    }
}
