/*
 * Loads the single plugin instance of a type that matches the given device wrapper.
 */
using XRite.DeviceServices;

namespace WelroLio.Core.Config
{
    public interface IDevicePluginLoader
    {
        T LoadSingleDevicePluginInstance<T>(IXRDeviceWrapper deviceWrapper);
    }
}
