/*
 * Creates device items for a palette and a device and places them into a container, reusing the
 * base class's add-and-expand step and its optional browse step.
 */
using System.Windows;
using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjectSupport;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Command
{
    [InjectedSingleton]
    public class DeviceItemCommandHandlerLogic : ItemCommandHandlerLogicBase, IDeviceItemCommandHandlerLogic
    {
        private readonly IDeviceItemBuilder _deviceItemBuilder;

        public DeviceItemCommandHandlerLogic(IDispatcherWrapper dispatcherWrapper, IOptionsModel optionsModel, IBrowsePaletteLauncher browsePaletteLauncher,
            IDeviceItemBuilder deviceItemBuilder)
            :base(dispatcherWrapper, optionsModel, browsePaletteLauncher)
        {
            _deviceItemBuilder = deviceItemBuilder;
        }

        public string GetDeviceItemName(IDevice device)
        {
            // Naming is delegated to the same builder that creates the item.
            return _deviceItemBuilder.GetDeviceItemName(device);
        }

        public IDeviceItem CreateDeviceItemInContainer(ContainerItem whereToCreateItem, Palette palette, IDevice device)
        {
            // The whole creation runs through the dispatcher wrapper, and the item built inside
            // the delegate is returned to the caller.
            return _dispatcherWrapper.SafeDispatch<IDeviceItem>(delegate
            {
                var innerDeviceItem = _deviceItemBuilder.CreateDeviceItem(palette, device);
                AddCreatedPaletteItem(whereToCreateItem, innerDeviceItem);
                // Sorting after the add puts the new item into name order among its siblings
                // before the palette is optionally browsed.
                whereToCreateItem.SortItemsByName();
                BrowsePalette(innerDeviceItem.Palette);
                return innerDeviceItem;
            });
        }
    }
}
