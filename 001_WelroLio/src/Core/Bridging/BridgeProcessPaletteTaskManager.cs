using System;
using System.Collections.Generic;
using System.Windows.Input;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.TaskProcessing;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// Runs one background bridging worker per palette and queues at most one rerun for a palette
    /// whose worker is busy.
    /// </summary>
    [InjectedSingleton]
    public class BridgeProcessPaletteTaskManager : IBridgeProcessPaletteTaskManager
    {
        private readonly Dictionary<Palette, IBridgeBackgroundWorker> _workers;
        private List<Palette> _queuedPalettesToProcess;
        private readonly object _lockObject = new object();

        public BridgeProcessPaletteTaskManager()
        {
            _workers = new Dictionary<Palette, IBridgeBackgroundWorker>();
        }

        public void SetAndBeginBridging(Palette palette, INamedBridgeItem bridgeToItem)
        {
            lock (_lockObject)
            {
                // Setting a new bridge target cancels any running job for the palette, so the old
                // target's result is discarded and a rerun is queued.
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
            // Palettes without a bridge target are ignored and keep their completion flag.
            if (!palette.HasBridgeToItem)
                return;

            // Marked incomplete before starting so callers never see a stale complete state while
            // work is pending.
            palette.IsBridgeInfoComplete = false;

            if (_workers.TryGetValue(palette, out var worker) && worker.IsRunning)
            {
                if (cancelCurrentTask)
                    worker.BeginCancel();

                // Duplicate requests while running collapse into a single queued rerun.
                if (!QueuedPalettesToProcess.Contains(palette))
                    QueuedPalettesToProcess.Add(palette);
            }
            else
            {
                if (worker == null)
                    worker = GetBackgroundWorker(palette);

                worker.BeginRun();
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
                worker = InjectionContainerHolder.GetInstanceWith<IBridgeBackgroundWorker, Palette>(palette);
                _workers.Add(palette, worker);
                // Subscribed once per worker, which is created once per palette and reused.
                worker.WorkComplete += OnBridgingPaletteComplete;
            }

            return worker;
        }

        private List<Palette> QueuedPalettesToProcess => _queuedPalettesToProcess ?? (_queuedPalettesToProcess = new List<Palette>());

        /// <summary>
        /// Runs again for a palette queued while its worker was busy; otherwise asks WPF to requery
        /// command states now that bridging finished.
        /// </summary>
        private void OnBridgingPaletteComplete(IBackgroundWorkerBase worker)
        {
            lock (_lockObject)
            {
                var bridgeWorker = (IBridgeBackgroundWorker) worker;
                var bridgedPalette = bridgeWorker.Palette;

                if (QueuedPalettesToProcess.Contains(bridgedPalette))
                {
                    QueuedPalettesToProcess.Remove(bridgedPalette);
                    
                    worker.BeginRun();
                }
                else
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
    }
}
