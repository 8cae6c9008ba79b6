/*
 * Wraps a BackgroundWorker that is created on first use and reused for every run. BeginRun clears
 * the cancel flag, calls PrepareForRun on the caller's thread, then starts DoWork on a pool
 * thread, where subclasses poll CheckCancellation between steps. When the work ends, CompleteWork
 * runs, WorkComplete is raised through the delegate helper, and any exception DoWork threw is
 * logged.
 */
using System;
using System.ComponentModel;
using System.Threading;
using log4net;
using WelroLio.Core.Utility;

namespace WelroLio.Core.TaskProcessing
{
    public abstract class BackgroundWorkerBase : IBackgroundWorkerBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BackgroundWorkerBase));
        public event Action<IBackgroundWorkerBase> WorkComplete;
        #region member fields
        protected readonly IDelegateHelper _delegateHelper;
        #endregion
        protected BackgroundWorkerBase(IDelegateHelper delegateHelper)
        {
            _delegateHelper = delegateHelper;
        }
        public bool IsRunning { get { return Worker.IsBusy; } }
        /// <summary>
        /// Set by BeginCancel and cleared only by the next BeginRun, so it still describes the
        /// latest run after that run ends.
        /// </summary>
        public bool WasCancelled { get; private set; }

        public void BeginRun()
        {
            // Overlapping runs are rejected because one BackgroundWorker instance serves all runs.
            if (IsRunning) throw new ApplicationException("Cannot run again while a task is still running!");
            WasCancelled = false;
            PrepareForRun();
            Worker.RunWorkerAsync();
        }

        protected virtual void PrepareForRun()
        {
        }
        /// <summary>
        /// Does nothing when idle. Otherwise it only requests a stop, which takes effect when
        /// DoWork next calls CheckCancellation.
        /// </summary>
        public void BeginCancel()
        {
            if (IsRunning)
            {
                WasCancelled = true;
                Worker.CancelAsync();
            }
        }

        #region BackgroundWorker Implementation
        #region members
        private BackgroundWorker _worker;
        #endregion
        #region properties
        protected BackgroundWorker Worker
        {
            get
            {
                if (_worker == null)
                {
                    _worker = new BackgroundWorker
                        {
                            WorkerReportsProgress = true,
                            WorkerSupportsCancellation = true
                        };
                    _worker.DoWork += WorkerOnDoWork;
                    _worker.ProgressChanged += WorkerOnProgressChanged;
                    _worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
                }
                return _worker;
            }
        }
        #endregion
        #region event handling
        #region DoWork
        private void WorkerOnDoWork(object sender, DoWorkEventArgs e)
        {
            // Lowers the priority of the pool thread that runs the work.
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
            DoWork(e);
        }
        #endregion

        protected abstract void DoWork(DoWorkEventArgs e);

        /// <summary>
        /// Setting e.Cancel makes the BackgroundWorker report the finished run as cancelled.
        /// </summary>
        protected bool CheckCancellation(DoWorkEventArgs e)
        {
            if (Worker.CancellationPending)
            {
                e.Cancel = true;
                return true;
            }
            return false;
        }
        #region ProgressChanged
        private void WorkerOnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ReportProgressChanged(e.UserState);
        }
        #endregion

        protected virtual void ReportProgressChanged(object userState)
        {
        }
        #region RunWorkerCompleted
        /// <summary>
        /// An exception thrown in DoWork arrives here in e.Error; it is logged after listeners are
        /// notified rather than rethrown.
        /// </summary>
        private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CompleteWork();
            _delegateHelper.Invoke(WorkComplete, this);
            if (e.Error != null) Log.Error("The background task failed.", e.Error);
        }
        #endregion
        protected virtual void CompleteWork()
        {
        }
        #endregion
        #endregion
    }
}
