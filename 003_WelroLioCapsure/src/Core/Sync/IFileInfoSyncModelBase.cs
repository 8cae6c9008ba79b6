/*
 * Base for file-info sync models: starts a sync of a given FileInfoSyncTypes kind with an end
 * callback, and refreshes per-device cached-file state.
 */
using System;

namespace WelroLio.Capsure.Core.Sync
{
    public interface IFileInfoSyncModelBase : IBaseSyncModel
    {
        void BeginSync( FileInfoSyncTypes fileInfoSyncType, Action syncEndAction );
        void UpdateLocalCachedFilesList( string deviceId );
        void UpdateNextSyncActionBasedOnLocalCache( string deviceId );
    }
}
