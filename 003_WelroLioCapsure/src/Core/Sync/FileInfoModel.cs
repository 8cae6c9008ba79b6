/*
 * Holds four per-device file lists (online, locally cached, on-device and sync-available), each in
 * its own FileInfoDictionary keyed by device id. Online entries arrive as web-service FileInfo
 * records and are converted to FileInfoItem when stored; the other three are stored as given. The
 * getters that filter by file type or by pending sync action read these lists lazily. Replacing
 * the cached or the sync-available list raises a matching event through the delegate helper.
 */
using System;
using System.Linq;
using WelroLio.Capsure.Core.Device;
using WelroLio.Capsure.SyncWebService;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Capsure.Core.Sync
{
    [InjectedSingleton]
    public class FileInfoModel : IFileInfoModel
    {
        /// <summary>
        /// Raised only by SetSyncAvailableFiles, after the new list is stored.
        /// </summary>
        public event Action SyncAvailableFilesUpdated;
        /// <summary>
        /// Raised only by SetLocalCachedFiles; SetOnlineFiles and SetDeviceFiles replace their
        /// lists without raising any event.
        /// </summary>
        public event Action LocalCachedFilesUpdated;

        private IDelegateHelper DelegateHelper { get; }

        public FileInfoModel(IDelegateHelper delegateHelper)
        {
            DelegateHelper = delegateHelper;
            // The dictionaries are assigned only here, so they must exist before any getter,
            // setter or Clear runs.
            InitDictionaries();
        }

        private void InitDictionaries()
        {
            // The converter drops online records whose FileID is null or empty and wraps the rest
            // in FileInfoItem; e.g. storing three records where one has FileID "" leaves two
            // items.
            OnlineFileDictionary = new FileInfoDictionary<FileInfo>(filesToConvert => filesToConvert
                .Where(fileToConvert => !string.IsNullOrEmpty(fileToConvert.FileID))
                .Select(fileToConvert => new FileInfoItem(fileToConvert)));

            // These three lists already hold FileInfoItem, so their converter passes entries
            // through unchanged.
            LocalCachedFileDictionary = new FileInfoDictionary<FileInfoItem>(filesToConvert => filesToConvert);
            DeviceFileDictionary = new FileInfoDictionary<FileInfoItem>(filesToConvert => filesToConvert);
            SyncAvailableFileDictionary = new FileInfoDictionary<FileInfoItem>(filesToConvert => filesToConvert);
        }

        /// <summary>
        /// Empties the given device's entries in all four lists at once and raises neither event.
        /// </summary>
        public void Clear(string deviceId)
        {
            OnlineFileDictionary.Clear(deviceId);
            LocalCachedFileDictionary.Clear(deviceId);
            DeviceFileDictionary.Clear(deviceId);
            SyncAvailableFileDictionary.Clear(deviceId);
        }

        private IFileInfoDictionary<FileInfo> OnlineFileDictionary { get; set; }

        public System.Collections.Generic.List<FileInfoItem> GetOnlineFiles(string deviceId)
        {
            return OnlineFileDictionary[deviceId];
        }

        public void SetOnlineFiles(string deviceId, System.Collections.Generic.IEnumerable<SyncWebService.FileInfo> files)
        {
            OnlineFileDictionary.SetFiles(deviceId, files);
        }

        private IFileInfoDictionary<FileInfoItem> LocalCachedFileDictionary { get; set; }

        public System.Collections.Generic.List<FileInfoItem> GetLocalCachedFiles(string deviceId)
        {
            return LocalCachedFileDictionary[deviceId];
        }

        /// <summary>
        /// The type filter is deferred LINQ: it runs when the caller enumerates the result, not
        /// when this method returns.
        /// </summary>
        public System.Collections.Generic.IEnumerable<FileInfoItem> GetLocalCachedFiles(string deviceId, FileTypes fileType)
        {
            var files = GetLocalCachedFiles(deviceId);
            var foundFiles = files.Where(file => file.FileType == fileType);
            return foundFiles;
        }

        public void SetLocalCachedFiles(string deviceId, System.Collections.Generic.IEnumerable<FileInfoItem> files)
        {
            LocalCachedFileDictionary.SetFiles(deviceId, files);
            // The event goes to the delegate helper only after the new list is stored, so handlers
            // that read the list back see the update.
            DelegateHelper.BeginInvoke(LocalCachedFilesUpdated);
        }

        private IFileInfoDictionary<FileInfoItem> DeviceFileDictionary { get; set; }

        public System.Collections.Generic.List<FileInfoItem> GetDeviceFiles(string deviceId)
        {
            return DeviceFileDictionary[deviceId];
        }

        public System.Collections.Generic.IEnumerable<FileInfoItem> GetDeviceFiles(string deviceId, FileTypes fileType)
        {
            var files = GetDeviceFiles(deviceId);
            var foundFiles = files.Where(file => file.FileType == fileType);
            return foundFiles;
        }

        public void SetDeviceFiles(string deviceId, System.Collections.Generic.IEnumerable<FileInfoItem> files)
        {
            DeviceFileDictionary.SetFiles(deviceId, files);
        }

        private IFileInfoDictionary<FileInfoItem> SyncAvailableFileDictionary { get; set; }

        public System.Collections.Generic.IEnumerable<FileInfoItem> GetSyncAvailableFiles(string deviceId)
        {
            var foundFiles = this.SyncAvailableFileDictionary[deviceId];
            return foundFiles;
        }

        public System.Collections.Generic.IEnumerable<FileInfoItem> GetSyncAvailableFiles(string deviceId, FileTypes fileType)
        {
            var files = GetSyncAvailableFiles(deviceId);
            var foundFiles = files.Where(file => file.FileType == fileType);
            return foundFiles;
        }

        public void SetSyncAvailableFiles(string deviceId, System.Collections.Generic.IEnumerable<FileInfoItem> files)
        {
            this.SyncAvailableFileDictionary.SetFiles(deviceId, files);
            DelegateHelper.BeginInvoke(this.SyncAvailableFilesUpdated);
        }

        /// <summary>
        /// Keeps items whose NextSyncAction is not None and, unless the group is Any, whose
        /// NextSyncActionGroup equals the requested one. With group Any, an item whose action is
        /// None is dropped and every other item is kept.
        /// </summary>
        public System.Collections.Generic.IEnumerable<FileInfoItem> GetSyncFilesToBeUpdatedOnDevice(string deviceId, FileSyncActionGroups nextSyncActionGroup)
        {
            var syncAvailableFiles = GetSyncAvailableFiles(deviceId);
            var filesToBeUpdatedOnDevice = syncAvailableFiles.Where(syncAvailableFile => syncAvailableFile.NextSyncAction != FileSyncActions.None && (nextSyncActionGroup == FileSyncActionGroups.Any || syncAvailableFile.NextSyncActionGroup == nextSyncActionGroup));
            return filesToBeUpdatedOnDevice;
        }

        /// <summary>
        /// Layers the type filter on the Any-group query, so it returns every pending item of that
        /// type whatever its action group.
        /// </summary>
        public System.Collections.Generic.IEnumerable<FileInfoItem> GetSyncFilesToBeUpdatedOnDevice(string deviceId, FileTypes fileType)
        {
            var syncFilesToBeUpdatedOnDevice = GetSyncFilesToBeUpdatedOnDevice(deviceId, FileSyncActionGroups.Any);
            syncFilesToBeUpdatedOnDevice = syncFilesToBeUpdatedOnDevice.Where(file => file.FileType == fileType);
            return syncFilesToBeUpdatedOnDevice;
        }

        /// <summary>
        /// The id is matched against both DeviceFileId and SKU. The first item in list order that
        /// matches either one wins, and FirstOrDefault yields the default value when none match.
        /// </summary>
        public FileInfoItem GetSyncAvailableFileByDeviceFileId(string deviceId, string deviceFileId)
        {
            var syncAvailableFiles = GetSyncAvailableFiles(deviceId);
            var foundFile = syncAvailableFiles.FirstOrDefault(eachFileInfo => eachFileInfo.DeviceFileId == deviceFileId || eachFileInfo.SKU == deviceFileId);
            return foundFile;
        }

        /// <summary>
        /// Uses exact, case-sensitive string equality on the path, with no normalisation of
        /// separators or case.
        /// </summary>
        public FileInfoItem GetSyncAvailableFileByLocalDataPath(string deviceId, string localDataFilePath)
        {
            var syncAvailableFiles = GetSyncAvailableFiles(deviceId);
            var foundFile = syncAvailableFiles.FirstOrDefault(eachFileInfo => eachFileInfo.LocalDataFilePath == localDataFilePath);
            return foundFile;
        }
    }
}
