using System.Collections.Generic;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Device;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.ItemObjectSupport;

namespace WelroLio.Core.ItemObjectSupport
{
    /// <summary>
    /// Central factory for tree items; the overloads add a container type and a tooltip.
    /// </summary>
    public interface IItemObjectFactory
    {
        ContainerItem CreateContainerItem(string name);
        ContainerItem CreateContainerItem(string name, ContainerTypes containerType);
        ContainerItem CreateContainerItem(string name, ContainerTypes containerType, string toolTip);
        PaletteItem CreatePaletteItem(Palette palette);
        IList<PaletteItem> CreatePaletteItemList(IList<Palette> paletteList);

        // Do not inject BitmapImage unless it is from the same thread as the Zenvira Bridge UI thread or it will throw an exception!!
        ImagePaletteItem CreateImagePaletteItem(Palette palette, BitmapImage paletteImage, string imagePath);

        /// <summary>
        /// The simple item type decides which launch instructions apply.
        /// </summary>
        SimpleItem CreateSimpleItem(string name, SimpleItemTypes simpleItemType);
        /// <summary>
        /// Device palette items and device containers are both built from a palette together with
        /// its device info.
        /// </summary>
        DevicePaletteItem CreateDevicePaletteItem(Palette palette, IDeviceInfo deviceInfo);
        DeviceContainerItem CreateDeviceContainerItem(Palette palette, IDeviceInfo deviceInfo);
    }
}
