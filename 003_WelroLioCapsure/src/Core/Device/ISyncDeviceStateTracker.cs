using System.ComponentModel;

namespace WelroLio.Capsure.Core.Device
{
    /// <summary>
    /// The device the sync screen works with; PropertyChanged names "HasActiveDevice" when it changes.
    /// </summary>
    public interface ISyncDeviceStateTracker : INotifyPropertyChanged
    {
        bool HasActiveDeviceId { get; }
        string ActiveDeviceId { get; }
        bool IsActiveDeviceCalibrating { get; }
        /// <summary>The per-device key the sync service session opens with (the device's licence string).</summary>
        string ActiveDeviceSecurityKey { get; }
    }
}
