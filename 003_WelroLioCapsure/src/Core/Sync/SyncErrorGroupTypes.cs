/*
 * Names the sync operation that an error collection belongs to; NotSet is first, so it is the
 * default value.
 */
namespace WelroLio.Capsure.Core.Sync
{
    public enum SyncErrorGroupTypes
    {
        NotSet,
        FileInfoSync,
        FullSync,
        ExportMeasurements,
        FileUpload,
        OfflineCacheSync
    }
}
