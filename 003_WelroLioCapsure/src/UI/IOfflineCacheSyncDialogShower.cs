/*
 * Declares getting a cache archive file path to save to or to open from.
 */
namespace WelroLio.Capsure.UI
{
    public interface IOfflineCacheSyncDialogShower
    {
        string GetSaveCacheArchiveFilePath();
        string GetOpenCacheArchiveFilePath();
    }
}
