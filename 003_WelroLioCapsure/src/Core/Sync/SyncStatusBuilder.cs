using System;
using WelroLio.Capsure.Properties;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// Tells when the last successful sync was: never, today or yesterday at a time, or some days ago.
    /// </summary>
    [InjectedSingleton]
    public class SyncStatusBuilder : ISyncStatusBuilder
    {
        private readonly IDateTimeUtility _dateTimeUtility;

        public SyncStatusBuilder(IDateTimeUtility dateTimeUtility)
        {
            _dateTimeUtility = dateTimeUtility;
        }

        public string BuildStatus(DateTime lastSyncDateTime)
        {
            return BuildStatus(_dateTimeUtility.Now, lastSyncDateTime);
        }

        public string BuildStatus(DateTime comparisonTime, DateTime lastSyncDateTime)
        {
            if (lastSyncDateTime == DateTime.MinValue)
            {
                return Resources.SyncStatusBuilder_Never;
            }
            var daysAgo = (comparisonTime.Date - lastSyncDateTime.Date).Days;
            switch (daysAgo)
            {
                case 0:
                    return string.Format(Resources.SyncStatusBuilder_TodayAt, lastSyncDateTime.ToShortTimeString());
                case 1:
                    return string.Format(Resources.SyncStatusBuilder_YesterdayAt, lastSyncDateTime.ToShortTimeString());
                default:
                    return string.Format(Resources.SyncStatusBuilder_DaysAgo, daysAgo);
            }
        }
    }
}
