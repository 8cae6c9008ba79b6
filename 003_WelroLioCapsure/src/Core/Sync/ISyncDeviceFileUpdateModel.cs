/*
 * Extends the base device file update model with three members: uploading one file to the active
 * device, the files last updated, and a reboot-in-progress flag that the command sender also
 * declares.
 */
using System;
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncDeviceFileUpdateModel : IBaseSyncDeviceFileUpdateModel
    {
        void UploadFileToActiveDevice( FileInfoItem fileInfo, Action updateEndAction );
        List<FileInfoItem> LastFilesUpdated { get; }
        bool IsProcessingDeviceReboot { get; }
    }
}
