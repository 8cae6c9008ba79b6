using XRite.DeviceServices;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Interface for object that processes scanned assemblies and controls whether a
    /// specific assembly is applicable for device plugin loading or not.
    /// </summary>
    public interface IDevicePluginAssemblyProcessor : IPluginAssemblyProcessor
    {
        /// <summary>
        /// Device wrapper used when processing assemblies.
        /// </summary>
        IXRDeviceWrapper DeviceWrapper { get; set; }
    }
}
