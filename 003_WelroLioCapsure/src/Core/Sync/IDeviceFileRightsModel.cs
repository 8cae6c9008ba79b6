/*
 * Declares the authorized file id model keyed by device id. Unlike the string dictionary, it takes
 * FileInfoItem objects, offers both append and replace, and has a parameterless reset.
 */
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IDeviceFileRightsModel
    {
        List<string> GetAuthorizedFileIds( string deviceId );
        List<string> GetAllAuthorizedFileIds();
        void AddAuthorizedFileIds( string deviceId, IEnumerable<FileInfoItem> authorizedFiles );
        void ReplaceAuthorizedFileIds( string deviceId, IEnumerable<FileInfoItem> authorizedFiles );
        void ResetAuthorizedFileIds();
    }
}
