/*
 * Names a device item for a device, and creates an IDeviceItem from a palette and device info. The
 * attribute names DeviceItemFactory.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;

namespace WelroLio.Core.ItemObjectSupport
{
    [InjectByDefaultUsing(typeof(DeviceItemFactory))]
    public interface IDeviceItemBuilder
    {
        string GetDeviceItemName(IDevice device);
        IDeviceItem CreateDeviceItem(Palette palette, IDeviceInfo deviceInfo);
    }
}
