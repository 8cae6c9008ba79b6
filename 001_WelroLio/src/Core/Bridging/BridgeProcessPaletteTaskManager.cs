/*
 * Runs one background bridging worker per palette and holds at most one pending rerun for each
 * palette. Requests arrive through SetAndBeginBridging or QueueBridgingUpdateFor, both under a
 * shared lock. Only palettes bridged to a profile get a worker, and other palettes are marked
 * complete at once. A palette whose worker is still running is queued, and the worker may be
 * cancelled first. When the worker raises WorkComplete, the handler either reruns the queued
 * palette with its current conditions or, if nothing is queued, asks WPF to requery command
 * states.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.TaskProcessing;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeProcessPaletteTaskManager : IBridgeProcessPaletteTaskManager
    {
        /// <summary>
        /// Entries are only ever added, so each palette handed in keeps its worker here for the
        /// life of this singleton.
        /// </summary>
        private readonly Dictionary<Palette, IBridgeBackgroundWorker> _workers;
        /// <summary>
        /// Palettes whose worker was busy when an update came in; each appears at most once and is
        /// removed when its worker completes.
        /// </summary>
        private List<Palette> _queuedPalettesToProcess;
        /// <summary>
        /// Guards the worker map and the queue across callers and the worker completion callback.
        /// </summary>
        private readonly object _lockObject = new object();
        private readonly ISelectedDeltaEToleranceProvider _selectedDeltaEToleranceProvider;
        private readonly ICurrentDisplayIndexProvider _currentDisplayIndexProvider;

        public BridgeProcessPaletteTaskManager(ISelectedDeltaEToleranceProvider selectedDeltaEToleranceProvider, ICurrentDisplayIndexProvider currentDisplayIndexProvider)
        {
            _workers = new Dictionary<Palette, IBridgeBackgroundWorker>();
            _selectedDeltaEToleranceProvider = selectedDeltaEToleranceProvider;
            _currentDisplayIndexProvider = currentDisplayIndexProvider;
        }

        public void SetAndBeginBridging(Palette palette, INamedBridgeItem bridgeToItem)
        {
            lock (_lockObject)
            {
                // Setting a new bridge target cancels any running job for the palette, so the old
                // target's result is discarded and a rerun is queued.
                // A bridge palette keeps its own tolerance; others are bridged under the selected one.
                if (!palette.AreColorConditionsPermanent)
                    palette.SelectedTolerance = _selectedDeltaEToleranceProvider.SelectedTolerance;
                palette.SetBridgeToItem(bridgeToItem, true);
                QueueBridgingUpdateFor(palette, true);
            }
        }

        public void QueueBridgingUpdateFor(Palette palette)
        {
            lock (_lockObject)
            {
                QueueBridgingUpdateFor(palette, false);
            }
        }

        private void QueueBridgingUpdateFor(Palette palette, bool cancelCurrentTask)
        {
            if (!palette.HasBridgeToItem)
                return;

            // Only a profile has a bridge info generator; the colours of a palette target are
            // bridged on demand through their AutoBridgeColorValues.
            if (palette.BridgeToItem.BridgeToMode != BridgeToModes.Profile)
            {
                palette.IsBridgeInfoComplete = true;
                return;
            }

            palette.IsBridgeInfoComplete = false;

            // A busy worker is not doubled up: it is left to finish, or to stop when cancelling,
            // and the palette is queued so the completion handler reruns it with the latest
            // settings.
            if (_workers.TryGetValue(palette, out var worker) && worker.IsRunning)
            {
                if (cancelCurrentTask)
                    worker.BeginCancel();

                if (!QueuedPalettesToProcess.Contains(palette))
                    QueuedPalettesToProcess.Add(palette);
            }
            else
            {
                // TryGetValue leaves worker null when no entry exists; an existing idle worker is
                // reused as is.
                if (worker == null)
                    worker = GetBackgroundWorker(palette);

                ConfigureAndRun(worker, palette);
            }
        }

        private IBridgeBackgroundWorker GetBackgroundWorker(Palette palette)
        {
            IBridgeBackgroundWorker worker;
            
            if (_workers.ContainsKey(palette))
            {
                worker = _workers[palette];
            }
            else
            {
                // The container builds a worker bound to this palette, and the completion handler
                // is subscribed only here, once per worker.
                worker = InjectionContainerHolder.GetInstanceWith<IBridgeBackgroundWorker, Palette>(palette);
                _workers.Add(palette, worker);
                worker.WorkComplete += OnBridgingPaletteComplete;
            }

            return worker;
        }

        /// <summary>
        /// The worker bridges under the palette's own conditions, checking display values for the current display.
        /// </summary>
        private void ConfigureAndRun(IBridgeBackgroundWorker worker, Palette palette)
        {
            var bridgeConditions = palette.BridgeConditions;
            // The display index is read at each run, so a queued rerun picks up a display change
            // made while the previous run was busy.
            worker.Configure(bridgeConditions, new DisplayGamutConditionsSet(_currentDisplayIndexProvider.CurrentDisplayIndex, bridgeConditions.DeltaETolerance, bridgeConditions.LightingSpec));
            worker.BeginRun();
        }

        /// <summary>
        /// Created lazily on first access.
        /// </summary>
        private List<Palette> QueuedPalettesToProcess => _queuedPalettesToProcess ?? (_queuedPalettesToProcess = new List<Palette>());

        private void OnBridgingPaletteComplete(IBackgroundWorkerBase worker)
        {
            lock (_lockObject)
            {
                var bridgeWorker = (IBridgeBackgroundWorker) worker;
                var bridgedPalette = (Palette) bridgeWorker.Palette;

                // A queued palette is rerun on the same worker with its conditions read afresh,
                // and the command requery is skipped until that rerun finishes.
                if (QueuedPalettesToProcess.Contains(bridgedPalette))
                {
                    QueuedPalettesToProcess.Remove(bridgedPalette);
                    
                    ConfigureAndRun(bridgeWorker, bridgedPalette);
                }
                else
                {
                    // Runs only when no rerun is pending, so commands re-evaluate their CanExecute
                    // state once this palette's bridging has settled.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
    }
}
