/*
 * Declares updating the next sync action of a device's files for a cache download.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public interface IOfflineCacheFileInfoMerger
    {
        void UpdateNextSyncActionForCacheDownload( string deviceId );
    }
}
