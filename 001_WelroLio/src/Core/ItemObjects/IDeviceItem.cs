/*
 * An item tied to a device, exposing its device info, its palette and an unfiltered name.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjects
{
    public interface IDeviceItem : IItem
    {
        IDeviceInfo DeviceInfo { get; }
        Palette Palette { get; }
        string UnfilteredName { get; }
    }
}
