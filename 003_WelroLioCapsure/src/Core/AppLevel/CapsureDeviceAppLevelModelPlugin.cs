using System.Collections.Generic;
using WelroLio.Core.Device;

namespace WelroLio.Capsure.Core.AppLevel
{
    /// <summary>
    /// The app level supports the Capsure device (the device plug-in's PluginDeviceName), in either activation mode;
    /// every device action stays allowed (the base class).
    /// </summary>
    public class CapsureDeviceAppLevelModelPlugin : DeviceAppLevelModelPluginBase, ICapsureDeviceAppLevelModelPlugin
    {
        public override IList<string> GetSupportedDeviceNames(bool useStandardActivationMode)
        {
            return new List<string> { "Capsure" };
        }
    }
}
