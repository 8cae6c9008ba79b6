/*
 * Declares a per-device store of authorized file id strings: read one device's list or every list,
 * append ids, or clear one device.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IDeviceFileRightsDictionary
    {
        List<string> GetAuthorizedFileIds( string deviceId );
        List<string> GetAllAuthorizedFileIds();
        void AddAuthorizedFileIds( string deviceId, IEnumerable<string> idsToAdd );
        void ClearFileIds( string deviceId );
    }
}
