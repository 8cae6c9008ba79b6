/*
 * Declares loading cached FileInfoItem entries authorized either for one device id or across all
 * devices.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IDeviceFileLocalCacheModel
    {
        IEnumerable<FileInfoItem> LoadLocalCachedFilesAuthorizedFor( string deviceId );
        IEnumerable<FileInfoItem> LoadAllAuthorizedLocalCacheFiles();
    }
}
