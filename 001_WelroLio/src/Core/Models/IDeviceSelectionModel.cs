using System;
using System.Collections.Generic;
using WelroLio.Core.Device;

namespace WelroLio.Core.Models
{
    /// <summary>
    /// Disposable, so device listeners end when it is disposed.
    /// </summary>
    public interface IDeviceSelectionModel : IDisposable
    {
        /// <summary>
        /// Raised when the list of attached devices changes.
        /// </summary>
        event Action DevicesUpdated;
        IList<IDevice> Devices { get; }
        bool HasDevices { get; }
        IDevice SelectedDevice { get; set; }
        bool HasSelectedDevice { get; }
        string SelectedDeviceName { get; }
        /// <summary>
        /// Saves the selected device name for later sessions.
        /// </summary>
        void StoreSelectedDeviceName();
        /// <summary>
        /// Only use this for GUI display - Does not need to be localized.
        /// </summary>
        string SelectedDeviceDisplayName { get; }
    }
}
