/*
 * Container node for a device: its name always comes from the device info and cannot be set, and
 * its Palette is the first palette item found in its subtree, or null when there is none.
 */
using WelroLio.Core.Device;

namespace WelroLio.Core.ItemObjects
{
    public class DeviceContainerItem : ContainerItem, IDeviceItem
    {
        public DeviceContainerItem(IDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public IDeviceInfo DeviceInfo { get; private set; }

        public override string Name
        {
            get
            {
                return DeviceInfo.DisplayName;
            }

            // Assigning Name always throws NotSupportedException.
            set { throw new System.NotSupportedException(); }
        }

        public string UnfilteredName
        {
            get { return Name; }
        }

        public ColorObjects.Palette Palette
        {
            get
            {
                var paletteItem = this.FindFirstPaletteItem();
                if (paletteItem == null)
                {
                    return null;
                }
                return (ColorObjects.Palette)paletteItem.Palette;
            }
        }
    }
}
