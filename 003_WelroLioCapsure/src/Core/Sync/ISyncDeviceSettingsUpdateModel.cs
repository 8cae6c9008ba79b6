/*
 * Declares applying settings to a device from a set of FileInfoItems, with an end callback.
 */
using System;
using System.Collections.Generic;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncDeviceSettingsUpdateModel
    {
        void BeginApplySettings( string deviceId, IEnumerable<FileInfoItem> fileInfos, Action updateEndAction );
    }
}
