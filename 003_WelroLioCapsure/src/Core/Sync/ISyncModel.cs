/*
 * Top-level sync model: starts either a file-info sync with export or a full sync. It reports the
 * last result, the last device id, and whether a disconnection is expected.
 */
using System;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncModel : IFileDownloadingSyncModel
    {
        void BeginFileInfoSyncAndExport( Action syncEndAction );
        void BeginFullSync( Action syncEndAction );
        SyncResults LastFileInfoSyncResult { get; }
        string LastSyncDeviceId { get; }
        bool IsExpectingDeviceDisconnection { get; }
    }
}
