/*
 * Declares the steps that build one device's sync-available file list. These cover computing the
 * list, applying selection from options and manual fan deck settings, and updating next sync
 * actions from the local cache. It also covers marking a file to download to the cache and
 * updating state for a deleted file.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoMerger
    {
        List<FileInfoItem> GetSyncAvailableFilesForDevice( string deviceId );
        void SetIsSelectedForDeviceSyncFromOptions( string deviceId );
        void SetManualSyncFanDeckOptions( string deviceId );
        void UpdateNextSyncActionBasedOnLocalCache( string deviceId );
        void UpdateStateForDeletedFile( FileInfoItem fileInfo );
        void SetFileToDownloadToCache( FileInfoItem fileInfo );
        void UpdateSyncAvailableDeviceFileIds( string deviceId );
    }
}
