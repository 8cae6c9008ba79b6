/*
 * Runs at most MaxConcurrentWorkers palette tasks at once, with at most one worker per palette.
 * Requests wait in first-in order; each StartTaskFor call and each finished worker tries to start
 * one waiting request whose palette has no registered worker. Workers come from the injection
 * container with the palette as argument and report back through WorkComplete, which frees their
 * slot. The worker table and the request list are read and changed only under _lockObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ColorUtility;

namespace WelroLio.Core.TaskProcessing
{
    public abstract class PaletteTaskManagerBase<TWorker> : IPaletteTaskManagerBase
        where TWorker : IPaletteBackgroundWorkerBase
    {
        private class QueuedPaletteRequest
        {
            public QueuedPaletteRequest(IPalette palette, Action<TWorker> configureAction)
            {
                Palette = palette;
                ConfigureAction = configureAction;
            }

            public IPalette Palette { get; private set; }
            public Action<TWorker> ConfigureAction { get; private set; }
        }

        #region member fields
        private readonly IInjectionContainer _injectionContainer;
        /// <summary>
        /// Keeps each started worker until its WorkComplete fires, cancelled ones included, so a
        /// palette's newer request waits until the old worker finishes.
        /// </summary>
        private readonly Dictionary<IPalette, TWorker> _taskWorkers;
        private readonly List<QueuedPaletteRequest> _queuedRequests;
        #endregion

        protected readonly object _lockObject = new object();

        #region construction
        protected PaletteTaskManagerBase(IInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            _taskWorkers = new Dictionary<IPalette, TWorker>();
            _queuedRequests = new List<QueuedPaletteRequest>();
            MaxConcurrentWorkers = 5;
        }
        #endregion

        protected int MaxConcurrentWorkers { get; set; }
        protected bool ShouldCancelOnNewRequests { get; set; }

        /// <summary>
        /// Returns true only if a new request was queued. If the palette already has a queued
        /// request, that earlier request and its configure action are kept.
        /// </summary>
        protected bool StartTaskFor(IPalette palette, Action<TWorker> configureAction)
        {
            bool result = false;
            lock (_lockObject)
            {
                if (ShouldCancelOnNewRequests)
                {
                    CancelTaskFor(palette);
                }
                var match = _queuedRequests.FirstOrDefault(x => x.Palette == palette);
                if (match == null)
                {
                    _queuedRequests.Add(new QueuedPaletteRequest(palette, configureAction));
                    result = true;
                }
                // Starts at most one waiting request; that may be an earlier eligible one, or none
                // if all slots are busy.
                DequeueAndStartNextTask();
            }
            return result;
        }

        private void DequeueAndStartNextTask()
        {
            QueuedPaletteRequest request;
            TWorker worker;
            IPalette palette;
            lock (_lockObject)
            {
                if (_taskWorkers.Count >= MaxConcurrentWorkers)
                {
                    return;
                }
                // Requests whose palette still has a worker are skipped and stay queued in order
                // until that worker completes.
                request = _queuedRequests.FirstOrDefault(x => !_taskWorkers.ContainsKey(x.Palette));
                if (request == null) return;
                _queuedRequests.Remove(request);
                palette = request.Palette;
                worker = _injectionContainer.GetInstance<TWorker, IPalette>(palette);
                _taskWorkers.Add(palette, worker);
            }
            worker.WorkComplete += OnWorkComplete;
            // The configure action runs before BeginRun, so the staged settings are in place when
            // the worker's PrepareForRun reads them.
            request.ConfigureAction.Invoke(worker);
            worker.BeginRun();
            OnWorkUnitStarted();
        }

        protected virtual void OnWorkUnitStarted()
        {
        }

        /// <summary>
        /// Only signals a running worker; it stays registered until it completes, and queued
        /// requests are left untouched.
        /// </summary>
        public void CancelTaskFor(IPalette palette)
        {
            TWorker worker;
            lock (_lockObject)
            {
                if (!_taskWorkers.TryGetValue(palette, out worker))
                {
                    return;
                }
                if (worker.IsRunning)
                {
                    worker.BeginCancel();
                }
            }
        }

        /// <summary>
        /// The slot is freed before the next request is tried, so a waiting request for the same
        /// palette can start straight away.
        /// </summary>
        private void OnWorkComplete(IBackgroundWorkerBase sender)
        {
            TWorker worker = (TWorker) sender;
            worker.WorkComplete -= OnWorkComplete;
            lock (_lockObject)
            {
                _taskWorkers.Remove(worker.Palette);
            }
            OnWorkUnitCompleted(worker);
            DequeueAndStartNextTask();
        }

        protected virtual void OnWorkUnitCompleted(TWorker taskWorker)
        {
        }

        public bool HasRunningTaskFor(IPalette palette)
        {
            TWorker worker;
            lock (_lockObject)
            {
                return _taskWorkers.TryGetValue(palette, out worker) && worker.IsRunning;
            }
        }

        /// <summary>
        /// Removes all queued requests for the palette and reports through the out flag whether any
        /// existed. Returns true only when no worker is registered; otherwise it asks that worker
        /// to cancel and returns false, because the worker stays registered until it completes.
        /// </summary>
        protected bool RemoveInactiveTaskWorkers(IPalette palette, out bool wasQueuedWorkerRemoved)
        {
            TWorker worker;
            lock (_lockObject)
            {
                wasQueuedWorkerRemoved = _queuedRequests.RemoveAll(x => x.Palette == palette) > 0;
                if (_taskWorkers.TryGetValue(palette, out worker))
                {
                    CancelTaskFor(palette);
                    return false;
                }
                return true;
            }
        }
    }
}
