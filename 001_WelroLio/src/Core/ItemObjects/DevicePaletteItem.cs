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
    
    public string UnfilteredName
    {
      // The false argument asks GetName for the name without its filter applied, matching the
      // property name.
      get { return Palette.GetName(false); }
    }
  }
}
