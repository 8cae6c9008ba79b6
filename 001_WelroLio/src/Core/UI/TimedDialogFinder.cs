/*
 * Polls for a window with a given title on a dispatcher timer, asking the process utility every 50
 * milliseconds to find it and make it topmost. The search stops on success or after three failed
 * ticks. On failure, the FailedToFindWindow event is raised asynchronously through the delegate
 * helper. The only search state is one title and one counter, so a new search replaces any running
 * one.
 */
using System;
using System.Reflection;
using System.Windows.Threading;
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.UI
{
    [InjectedSingleton]
    public class TimedDialogFinder : ITimedDialogFinder
    {
        private const int TimerInterval = 50;
        private const int MaxRetries = 3;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;
        private readonly IProcessUtility _processUtility;
        public event Action FailedToFindWindow;
        private readonly DispatcherTimer _timer;
        private string _windowTitle;
        private int _retryCounter;

        private IDelegateHelper DelegateHelper { get; }

        public TimedDialogFinder(IProcessUtility processUtility, IDelegateHelper delegateHelper)
        {
            _processUtility = processUtility;
            DelegateHelper = delegateHelper;
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(TimerInterval) };
            _timer.Tick += OnTimerTick;
        }

        public bool ShouldLogWindowList
        {
            get;
            set;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The counter rises only on misses, so with MaxRetries of 3 the third miss ends the
            // search, about 150 ms after Start, because a DispatcherTimer first ticks one interval
            // after starting.
            if (_processUtility.FindWindowAndMakeItTopMost(_windowTitle))
            {   // SUCCESS!!!
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Found requested window [{0}] after {1} attempts.", _windowTitle, _retryCounter);
                }
                StopSearchingForWindow();
            }
            else if (++_retryCounter == MaxRetries)
            {   // FAIL!!!
                if (IsLogDebugEnabled)
                {
                    Log.DebugFormat("Failed to find window [{0}] after {1} attempts.", _windowTitle, _retryCounter);
                }
                StopSearchingForWindow();
                DelegateHelper.BeginInvoke(FailedToFindWindow);
            }
        }

        public void BeginFindWindowAndMakeItTopMost(string windowTitle)
        {
            _windowTitle = windowTitle;
            // Resetting here lets a later call restart the search; calling again mid-search swaps
            // in the new title and restarts the count.
            _retryCounter = 0;
            _timer.Start();
        }

        private void StopSearchingForWindow()
        {
            _timer.Stop();
        }
    }
}
