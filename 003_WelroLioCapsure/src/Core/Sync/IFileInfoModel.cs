/*
 * Holds FileInfoItem lists per device id in four categories: online, local cached, device and sync
 * available. Each category has a setter and a getter, and each category except online also has a
 * getter filtered by FileTypes. Two events announce updates to the sync-available and local cached
 * categories. The online setter takes web-service FileInfo records rather than FileInfoItem, so an
 * implementation must convert them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelroLio.Capsure.SyncWebService;
using WelroLio.Core.Device;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoModel
    {
        // Events:
        event Action SyncAvailableFilesUpdated;
        event Action LocalCachedFilesUpdated;

        // Methods:
        // Online
        List<FileInfoItem> GetOnlineFiles( string deviceId );
        /// <summary>
        /// FileInfo is written out in full because System.IO, which is also imported here, defines
        /// its own FileInfo type, and the short name would be ambiguous.
        /// </summary>
        void SetOnlineFiles( string deviceId, IEnumerable<WelroLio.Capsure.SyncWebService.FileInfo> files );

        // Local Cached Files
        List<FileInfoItem> GetLocalCachedFiles( string deviceId );
        IEnumerable<FileInfoItem> GetLocalCachedFiles( string deviceId, FileTypes fileType );
        void SetLocalCachedFiles( string deviceId, IEnumerable<FileInfoItem> files );

        // Device Files
        List<FileInfoItem> GetDeviceFiles( string deviceId );
        IEnumerable<FileInfoItem> GetDeviceFiles( string deviceId, FileTypes fileType );
        void SetDeviceFiles( string deviceId, IEnumerable<FileInfoItem> files );

        // Sync Available Files
        IEnumerable<FileInfoItem> GetSyncAvailableFiles( string deviceId );
        IEnumerable<FileInfoItem> GetSyncAvailableFiles( string deviceId, FileTypes fileType );
        void SetSyncAvailableFiles( string deviceId, IEnumerable<FileInfoItem> files );

        // Sync: other
        IEnumerable<FileInfoItem> GetSyncFilesToBeUpdatedOnDevice( string deviceId, FileSyncActionGroups nextSyncActionGroup );
        IEnumerable<FileInfoItem> GetSyncFilesToBeUpdatedOnDevice( string deviceId, FileTypes fileType );
        /// <summary>
        /// These lookups find a single sync-available item by its device file id or by its local
        /// data file path.
        /// </summary>
        FileInfoItem GetSyncAvailableFileByDeviceFileId( string deviceId, string deviceFileId );
        FileInfoItem GetSyncAvailableFileByLocalDataPath( string deviceId, string localDataFilePath );
    }
}
