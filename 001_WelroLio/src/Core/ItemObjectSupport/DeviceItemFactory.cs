/*
 * Builds device item names and device items, letting an optional plugin answer first and falling
 * back to built-in behaviour. The plugin is looked up once in the constructor and may be null.
 * When the plugin is null or returns null, each method falls back to the default: the device's
 * DisplayName, or the item factory's device palette item.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjectSupport
{
    [InjectedSingleton]
    public class DeviceItemFactory : IDeviceItemBuilder
    {
        private readonly IItemObjectFactory _itemObjectFactory;
        private readonly ICustomDeviceItemBuilder _customDeviceItemBuilder;

        public DeviceItemFactory(IItemObjectFactory itemObjectFactory, IAppPluginLoader appPluginLoader)
        {
            _itemObjectFactory = itemObjectFactory;
            // Loaded once here; this plugin instance, or null when none is available, serves every
            // later call.
            _customDeviceItemBuilder = appPluginLoader.LoadSingleOptionalPluginInstance<ICustomDeviceItemBuilder>();
        }

        public string GetDeviceItemName(IDevice device)
        {
            string deviceItemName = null;
            if (_customDeviceItemBuilder != null)
            {
                deviceItemName = _customDeviceItemBuilder.GetDeviceItemName(device);
            }

            if (deviceItemName == null)
            {
                deviceItemName = device.DisplayName;
            }

            return deviceItemName;
        }

        public IDeviceItem CreateDeviceItem(Palette palette, IDeviceInfo deviceInfo)
        {
            IDeviceItem deviceItem = null;
            if (_customDeviceItemBuilder != null)
            {
                deviceItem = _customDeviceItemBuilder.CreateDeviceItem(palette, deviceInfo);
            }

            if (deviceItem == null)
            {
                deviceItem = _itemObjectFactory.CreateDevicePaletteItem(palette, deviceInfo);
            }

            return deviceItem;
        }
    }
}
