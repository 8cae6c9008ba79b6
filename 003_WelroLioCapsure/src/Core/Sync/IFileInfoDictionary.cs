/*
 * Declares a per-device list of FileInfoItem filled by converting values of type T, and read
 * through a device id indexer.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoDictionary<T>
    {
        List<FileInfoItem> this[ string deviceId ] { get; }
        void SetFiles( string deviceId, IEnumerable<T> valuesToConvertFrom );
        void Clear( string deviceId );
    }
}
