/*
 * Declares building a status string from the last sync time, optionally measured against a given
 * comparison time.
 */
using System;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncStatusBuilder
    {
        string BuildStatus( DateTime lastSyncDateTime );
        string BuildStatus( DateTime comparisonTime, DateTime lastSyncDateTime );
    }
}
