using System;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Interface for model that watches for age (in days since create date) of
    /// display profile at given index.
    /// </summary>
    public interface IDisplayProfileAgeWatcher
    {
        /// <summary>
        /// Event that should be raised when a monitored profile's out of date value changes.
        /// </summary>
        event Action IsProfileOutOfDateChanged;

        /// <summary>
        /// Start to watch for display profile with given index and age tolerance.
        /// </summary>
        /// <param name="numberOfDaysTolerance">Number of days after which profile will be treated as out of date.</param>
        void StartWatchingDisplayProfile(int numberOfDaysTolerance = 30);

        /// <summary>
        /// True when the watched profile is older than the tolerance passed to
        /// StartWatchingDisplayProfile.
        /// </summary>
        bool IsProfileOutOfDate { get; }

        /// <summary>
        /// Index of the display whose profile was checked last.
        /// </summary>
        int ProfileIndexChecked { get; }

        /// <summary>
        /// Age in days of the profile that was checked; for example, with a tolerance of 30, an age
        /// of 31 counts as out of date.
        /// </summary>
        int AgeInDays { get; }
        
    }
}
