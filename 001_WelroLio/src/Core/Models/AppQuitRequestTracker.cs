/*
 * Tracks a request to quit the application and holds off the real shutdown while any work unit
 * keeps it open. Callers bracket work with SuspendQuit and ResumeQuit, which move a shared counter
 * under one lock. RequestQuit notifies listeners, hides the application and marks the request.
 * Shutdown happens on whichever call, RequestQuit or the last ResumeQuit, finds the request marked
 * and the counter at zero.
 */
using System;

using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class AppQuitRequestTracker : IAppQuitRequestTracker
    {
        private readonly IDelegateHelper _delegateHelper;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IApplicationWrapper _appWrapper;
        private readonly ILogger _logger;
        /// <summary>
        /// Number of SuspendQuit calls not yet matched by ResumeQuit; it never goes below zero
        /// because ResumeQuit throws instead.
        /// </summary>
        private int _quitDelayCounter;

        public event Action AppQuitRequested;

        private readonly Object _syncRoot = new Object();

        public AppQuitRequestTracker(IDelegateHelper delegateHelper, IEventAggregatorWrapper eventAggregator,
            IApplicationWrapper appWrapper, ILogger logger)
        {
            _delegateHelper = delegateHelper;
            _eventAggregator = eventAggregator;
            _appWrapper = appWrapper;
            _logger = logger;
        }

        public void RequestQuit()
        {
            lock (_syncRoot)
            {
                _delegateHelper.Invoke(AppQuitRequested);
                _eventAggregator.Publish<AppQuitRequestedEventPayload>();
                _appWrapper.HideCurrentApplication();
                // The flag is set only after listeners are told and the application is hidden, so
                // the shutdown check runs last. Example: after two SuspendQuit calls the
                // application hides here but keeps running until the second ResumeQuit brings the
                // counter to zero.
                WasQuitRequested = true;
                QuitApplicationIfRequestedAndPossible();
            }
        }

        public void BeginRequestQuit()
        {
            // Hands RequestQuit to the delegate helper's BeginInvoke rather than calling it
            // directly.
            _delegateHelper.BeginInvoke((Action)RequestQuit);
        }

        private void QuitApplicationIfRequestedAndPossible()
        {
            if (WasQuitRequested && _quitDelayCounter == 0)
            {
                _appWrapper.ShutDownCurrentApplication();
            }
        }

        public void SuspendQuit(string debugSource)
        {
            lock (_syncRoot)
            {
                _quitDelayCounter++;
                _logger.InfoFormat("Quitting suspended by {0} work unit(s) ({1})", _quitDelayCounter, debugSource);
            }
        }

        public void ResumeQuit(string debugSource)
        {
            lock (_syncRoot)
            {
                // An unmatched ResumeQuit throws and leaves the counter at zero.
                if (_quitDelayCounter == 0)
                {
                    throw new ApplicationException(string.Format(
                        "Cannot decrement delay counter past 0 for request [{0}].", debugSource));
                }

                _quitDelayCounter--;
                _logger.InfoFormat("{0} work units remain until quitting is allowed (done {1})", 
                    _quitDelayCounter, debugSource);
                // Lets the last finishing work unit complete a quit that was requested while it
                // ran.
                QuitApplicationIfRequestedAndPossible();
            }
        }

        public bool WasQuitRequested { get; private set; }

        public bool IsQuitPossible
        {
            get
            {
                lock (_syncRoot)
                {
                    return _quitDelayCounter == 0;
                }
            }
        }
    }
}
