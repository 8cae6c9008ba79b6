/*
 * Base for the app-level model of device plugins: subclasses must list the supported device names,
 * while handheld measurement and every device action are allowed unless overridden.
 */
using System.Collections.Generic;

namespace WelroLio.Core.Device
{
    public abstract class DeviceAppLevelModelPluginBase : IDeviceAppLevelModelPlugin, IDeviceAppLevelModelBase
    {
        public abstract IList<string> GetSupportedDeviceNames(bool useStandardActivationMode);

        public virtual bool IsHandheldMeasurementAllowed
        {
            get { return true; }
        }

        public virtual bool IsDeviceActionAllowed(IDevice device, DeviceActions requestedDeviceAction, bool useStandardActivationMode)
        {
            return true;
        }
    }
}
