/*
 * Declares downloading images for a device's colors, given as an IColorList, with an end callback.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Capsure.Core.Sync
{
    public interface ISyncDeviceImageDownloadModel
    {
        void BeginDownloadImages( string deviceId, IColorList colors, Action downloadEndAction );
    }
}
