using WelroLio.Core.Config;
using System.Collections.Generic;

namespace WelroLio.Core.Device
{
    /// <summary>
    /// The standard-mode model is a fixed-mode view of the plugin interface below, which takes the
    /// activation mode as a parameter.
    /// </summary>
    public interface IDeviceAppLevelModel : IDeviceAppLevelModelBase
    {
        /// <summary>
        /// Returns all supported device names; signature of this method assumes standard activation mode (not Enterprise)
        /// </summary>
        /// <returns></returns>
        IList<string> GetSupportedDeviceNames();

        /// <summary>
        /// Returns whether the specified device is authorized to perfrom the specified device action;
        /// signature of this method assumes standard activation mode (not Enterprise)
        /// </summary>
        bool IsDeviceActionAllowed(IDevice device, DeviceActions requestedDeviceAction);
    }

    /// <summary>
    /// The base holds only the mode-independent flag, so both the standard and the plugin interface
    /// can share it.
    /// </summary>
    public interface IDeviceAppLevelModelBase
    {
        bool IsHandheldMeasurementAllowed { get; }
    }

    [AppLevelVerifiedPluginInterface(true)]
    public interface IDeviceAppLevelModelPlugin : IDeviceAppLevelModelBase
    {
        /// <summary>
        /// Returns all supported device names, taking the useStandardActivationMode into account.
        /// For useStandardActivationMode == true, returns all devices from the licence, for
        /// useStandardActivationMode == false, applies internal logic to filter only the ones that
        /// can be used in Enterprise mode (e.g. SpectroScan GO is excluded so that TCS device can
        /// be used instead).
        /// </summary>
        IList<string> GetSupportedDeviceNames(bool useStandardActivationMode);

        /// <summary>
        /// Passing false for useStandardActivationMode applies the Enterprise filtering described
        /// for the device list.
        /// </summary>
        bool IsDeviceActionAllowed(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode);
    }
}
