/*
 * Builds item-tree objects by resolving them from InjectionContainerHolder and then filling in
 * properties, not by calling constructors directly. The container overloads chain: the
 * three-argument form calls the two-argument form, which calls the name-only form, and each adds
 * one property. Palette-based items receive their palette, plus an image or device info, as
 * constructor arguments through GetInstanceWith. The device container wraps a fresh palette item
 * built by CreatePaletteItem.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.ItemObjectSupport
{
    [InjectedSingleton]
    public class ItemObjectFactory : IItemObjectFactory
    {
        public ContainerItem CreateContainerItem(string name)
        {
            var container = InjectionContainerHolder.GetInstance<ContainerItem>();
            container.Name = name;
            return container;
        }

        public ContainerItem CreateContainerItem(string name, ContainerTypes containerType)
        {
            var container = CreateContainerItem(name);
            container.ContainerType = containerType;
            return container;
        }

        public ContainerItem CreateContainerItem(string name, ContainerTypes containerType, string toolTip)
        {
            var container = CreateContainerItem(name, containerType);
            container.ToolTip = toolTip;
            return container;
        }

        public PaletteItem CreatePaletteItem(Palette palette)
        {
            var item = InjectionContainerHolder.GetInstanceWith<PaletteItem, Palette>(palette);
            return item;
        }

        /// <summary>
        /// Produces one item per palette in input order; an empty input list gives an empty result
        /// list.
        /// </summary>
        public IList<PaletteItem> CreatePaletteItemList(IList<Palette> paletteList)
        {
            IList<PaletteItem> itemList = new List<PaletteItem>();
            foreach (var palette in paletteList)
            {
                itemList.Add(CreatePaletteItem(palette));
            }
            return itemList;
        }

        public ImagePaletteItem CreateImagePaletteItem(Palette palette, System.Windows.Media.Imaging.BitmapImage paletteImage,
                                                       string imagePath)
        {
            // Only the palette and bitmap go to the constructor; ImagePath is set afterwards, and
            // it is the value ImagePaletteItem serializes in place of the bitmap.
            var item = InjectionContainerHolder.GetInstanceWith<ImagePaletteItem, Palette, System.Windows.Media.Imaging.BitmapImage>(palette, paletteImage);
            item.ImagePath = imagePath;
            return item;
        }

        public SimpleItem CreateSimpleItem(string name, SimpleItemTypes simpleItemType)
        {
            var si = InjectionContainerHolder.GetInstance<SimpleItem>();
            si.Name = name;
            si.SimpleItemType = simpleItemType;
            return si;
        }

        #region Smart Palette Items

        public DevicePaletteItem CreateDevicePaletteItem(Palette palette, IDeviceInfo deviceInfo)
        {
            // The palette and device info are both passed as constructor arguments, unlike the
            // device container below.
            var item = InjectionContainerHolder.GetInstanceWith<DevicePaletteItem, Palette, IDeviceInfo>(palette, deviceInfo);
            return item;
        }

        public DeviceContainerItem CreateDeviceContainerItem(Palette palette, IDeviceInfo deviceInfo)
        {
            // The palette is not passed here. The container gets only the device info, is typed
            // Device, and then holds a single palette item built from the palette.
            var container = InjectionContainerHolder.GetInstanceWith<DeviceContainerItem, IDeviceInfo>(deviceInfo);

            container.ContainerType = ContainerTypes.Device;
            var item = CreatePaletteItem(palette);
            container.Items.Add(item);

            return container;
        }

        #endregion Smart Palette Items
    }
}
