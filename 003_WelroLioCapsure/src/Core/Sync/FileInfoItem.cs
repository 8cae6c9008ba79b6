using WelroLio.Capsure.SyncWebService;

namespace WelroLio.Capsure.Core.Sync
{
    /// <summary>
    /// What the next sync does with a file.
    /// </summary>
    public enum FileSyncActions
    {
        None
    }

    /// <summary>
    /// Groups of sync actions; Any stands for every group.
    /// </summary>
    public enum FileSyncActionGroups
    {
        Any
    }

    public enum FileInfoSyncTypes
    {
        FullFileInfoSync
    }

    /// <summary>
    /// One sync file (online, in the local cache or on the device) with its next sync action.
    /// </summary>
    public class FileInfoItem
    {
        public FileInfoItem()
        {
        }

        /// <summary>
        /// A file the sync service lists.
        /// </summary>
        public FileInfoItem(FileInfo fileInfo)
        {
            DeviceFileId = fileInfo.FileID;
            Name = fileInfo.Name;
            FileType = fileInfo.FileType;
            SKU = fileInfo.SKU;
        }

        public string DeviceFileId { get; set; }
        public string Name { get; set; }
        public FileTypes FileType { get; set; }
        public string SKU { get; set; }
        public string LocalDataFilePath { get; set; }
        public FileSyncActions NextSyncAction { get; set; }
        public FileSyncActionGroups NextSyncActionGroup { get; set; }

        public string NextSyncActionVerb
        {
            get { return NextSyncAction.ToString(); }
        }
    }
}
