using System;

namespace WelroLio.Capsure.Core.Device
{
    /// <summary>
    /// Cleans a device (removes the sync files from it).
    /// </summary>
    public interface IDeviceCleanModel
    {
        void CleanDevice(string deviceId, Action endAction);
        /// <summary>
        /// Null until a clean request has ended.
        /// </summary>
        bool? WasDeviceCleanedByLastRequest { get; }
    }
}
