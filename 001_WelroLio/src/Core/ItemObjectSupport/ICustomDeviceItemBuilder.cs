using WelroLio.Core.ColorObjects;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjectSupport
{
    /// <summary>
    /// Optional plug-in point for device items. A null result from either member means "use the
    /// default".
    /// </summary>
    public interface ICustomDeviceItemBuilder
    {
        string GetDeviceItemName(IDevice device);
        IDeviceItem CreateDeviceItem(Palette palette, IDeviceInfo deviceInfo);
    }
}
