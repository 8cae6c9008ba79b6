/*
 * Gets a name string for an IDevice, and creates an IDeviceItem inside a given ContainerItem from
 * a palette and a device.
 */
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Command
{
    public interface IDeviceItemCommandHandlerLogic
    {
        string GetDeviceItemName(IDevice device);
        IDeviceItem CreateDeviceItemInContainer(ContainerItem whereToCreateItem, Palette palette, IDevice device);
    }
}
