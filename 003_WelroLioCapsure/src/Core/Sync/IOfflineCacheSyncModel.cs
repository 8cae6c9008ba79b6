/*
 * Adds to download-progress sync one cache sync entry point, whose mode is chosen by isBackup.
 */
using System;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IOfflineCacheSyncModel : IFileDownloadingSyncModel
    {
        void BeginCacheSync( bool isBackup, Action syncEndAction );
    }
}
