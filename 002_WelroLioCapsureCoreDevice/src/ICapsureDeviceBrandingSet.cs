using WelroLio.Core.Device;

namespace WelroLio.Capsure.Core.Device
{
    /// <summary>
    /// The Capsure branding set; the device plug-in loader resolves it as the plug-in's IDeviceBrandingSet.
    /// </summary>
    public interface ICapsureDeviceBrandingSet : IDeviceBrandingSet
    {
        bool SupportsModeSelection { get; }
    }
}
