/*
 * Palette item that also carries device info, and serves its palette to IDeviceItem users by
 * casting the base Palette property.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Device;

namespace WelroLio.Core.ItemObjects
{
  public class DevicePaletteItem : PaletteItem, IDeviceItem
  {
    public DevicePaletteItem(Palette palette, IDeviceInfo deviceInfo)
      : base(palette)
    {
      DeviceInfo = deviceInfo;
    }   
    
    public IDeviceInfo DeviceInfo { get; private set; }

    Palette IDeviceItem.Palette
    {
      // The explicit cast throws InvalidCastException if the stored palette is some other type.
      get { return (Palette)Palette; }
    }
    
    public string UnfilteredName
    {
      // The palette's own name, without the bridge name the item shows.
      get { return Palette.Name; }
    }
  }
}
