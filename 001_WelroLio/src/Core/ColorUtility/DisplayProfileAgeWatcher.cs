/*
 * Keeps the out-of-date state of the current display's profile current and raises
 * IsProfileOutOfDateChanged when that state or the checked display changes. The constructor
 * subscribes to app focus changes, current-display changes and profile file changes. Each of these
 * leads to CheckCurrentProfile, which forces a fresh age check for the current display through
 * IDisplayProfileAgeChecker and updates the public properties under a lock.
 * StartWatchingDisplayProfile may run only once; it sets the tolerance on the shared checker,
 * checks at once, then starts the profile file watcher. While the profile is current, each check
 * also schedules a one-shot timer that rechecks a minute later, so a profile that ages past the
 * tolerance is noticed without any outside event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;


namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class DisplayProfileAgeWatcher : IDisplayProfileAgeWatcher
    {
        #region Private Consts
        /// <summary>
        /// Delay of the one-shot recheck timer in milliseconds, one minute.
        /// </summary>
        private const int TimerFirePeriodMs = 60000;
        #endregion

        #region Events
        public event Action IsProfileOutOfDateChanged;
        #endregion

        #region Private Fields
        private readonly IDisplayInfoModel _displayInfoModel;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IDisplayProfileWatcher _displayProfileWatcher;
        private readonly ILogger _logger;
        private readonly IDisplayProfileAgeChecker _displayProfileAgeChecker;
        private readonly IEventAggregatorWrapper _eventAggregator;
        #endregion

        #region Private Fields - Other
        private readonly object _lockObject = new object();
        private bool _isConfigured;
        #endregion

        #region Constructors
        public DisplayProfileAgeWatcher(IDisplayInfoModel displayInfoModel, IDelegateHelper delegateHelper, IDisplayProfileWatcher displayProfileWatcher, ILogger logger, IDisplayProfileAgeChecker displayProfileAgeChecker, IEventAggregatorWrapper eventAggregator)
        {
            _displayInfoModel = displayInfoModel;
            _delegateHelper = delegateHelper;
            _displayProfileWatcher = displayProfileWatcher;
            _logger = logger;
            _displayProfileAgeChecker = displayProfileAgeChecker;
            _eventAggregator = eventAggregator;
            // Subscriptions start at construction, so focus and display-index events already
            // trigger checks before StartWatchingDisplayProfile is called.
            RegisterListeners();
        }
        #endregion

        #region Listeners
        private void RegisterListeners()
        {
            _eventAggregator.Subscribe<AppFocusChangedEventPayload>(OnAppFocusChangedEventPayload);
            _displayInfoModel.CurrentDisplayIndexChanged += OnCurrentDisplayIndexChanged;
            _displayProfileWatcher.DisplayProfileAtIndexChanged += OnDisplayProfileAtIndexChanged;
        }

        private void OnAppFocusChangedEventPayload(AppFocusChangedEventPayload e)
        {
            CheckCurrentProfile();
        }

        private void OnCurrentDisplayIndexChanged()
        {
            CheckCurrentProfile();
        }

        private void OnDisplayProfileAtIndexChanged(int displayIndex)
        {
            // File changes count only after configuration and only for the display last checked;
            // another display's profile is rechecked when that display becomes current.
            if (!_isConfigured || displayIndex != ProfileIndexChecked)
            {
                return;
            }

            CheckCurrentProfile();
        }
        #endregion

        #region Public
        public void StartWatchingDisplayProfile(int numberOfDaysTolerance = DisplayProfileAgeChecker.DefaultNumberOfDaysTolerance)
        {
            if (_isConfigured)
            {
                // A second call throws ApplicationException, so the tolerance cannot be replaced
                // once set.
                throw new ApplicationException("Should not attempt to configure with another tolerance.");
            }
            _isConfigured = true;

            // The tolerance is stored on the injected checker and is used by every later age
            // computation that checker makes.
            _displayProfileAgeChecker.NumberOfDaysTolerance = numberOfDaysTolerance;

            _logger.DebugFormat("Starting to watching display profile with a tolerance of {0} days", _displayProfileAgeChecker.NumberOfDaysTolerance);

            CheckCurrentProfile();
            _displayProfileWatcher.StartWatchingDisplayProfiles();
        }
        #endregion

        #region Implementation Details
        private void CheckCurrentProfile()
        {
            int profileIndexChecked;
            bool wasProfileOutOfDate;
            int currentDisplayIndex;
            ProfileAgeInfo profileAgeInfo;

            lock (_lockObject)
            {
                // Snapshot of the previous state, compared after the update to decide whether to
                // notify.
                profileIndexChecked = ProfileIndexChecked;
                wasProfileOutOfDate = IsProfileOutOfDate;

                currentDisplayIndex = _displayInfoModel.CurrentDisplayIndex;
                // Passing true makes the checker reread the profile instead of returning its
                // day-long cached entry.
                profileAgeInfo = _displayProfileAgeChecker.GetProfileAgeInfo(currentDisplayIndex, true);

                AgeInDays = profileAgeInfo.AgeInDays;
                IsProfileOutOfDate = profileAgeInfo.IsProfileOutOfDate;
                ProfileIndexChecked = currentDisplayIndex;

                // Notifies when either the display or the flag changed; e.g. moving from display 0
                // to display 1 notifies even if both profiles are current.
                if (profileIndexChecked != ProfileIndexChecked || wasProfileOutOfDate != IsProfileOutOfDate)
                {
                    _delegateHelper.BeginInvoke(IsProfileOutOfDateChanged);
                }

                // No timer is scheduled once the profile is out of date; it stays that way until
                // an event triggers another check.
                if (!IsProfileOutOfDate)
                {
                    CreateTimerToCheckProfile();
                }
            }
        }

        #region Timers
        private List<Timer> _timers;
        /// <summary>
        /// The list holds each timer so it stays reachable until it fires.
        /// </summary>
        public List<Timer> Timers
        {
            get { return _timers ?? (_timers = new List<Timer>()); }
        }

        private void CreateTimerToCheckProfile()
        {
            // Due time 60000 ms with period -1 (Timeout.Infinite) makes the timer fire once and
            // not repeat.
            Timers.Add(new Timer(OnTimerFired, null, DisplayProfileAgeWatcher.TimerFirePeriodMs, -1));
        }

        private void OnTimerFired(object state)
        {
            // Drops the references to fired timers before the recheck may add a new one.
            Timers.Clear();
            CheckCurrentProfile();
        }
        #endregion
        #endregion

        #region IDisplayProfileAgeWatcher Interface Implementation
        public bool IsProfileOutOfDate { get; private set; }
        public int ProfileIndexChecked { get; private set; }
        public int AgeInDays { get; private set; }
        #endregion
    }
}
